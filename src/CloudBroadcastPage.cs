/*
 * Lists merchants with their cloud-broadcast devices and opens the bind and pay pages from them.
 * On open the page requests findMerchantSoundList and listens both for web replies and for
 * RefreshEventArgs, which resends the same request. Each reply rebuilds BroadItemList with one
 * BroadItem per merchant, holding that merchant's order ids and one nested BindMsgItem per bound
 * device. BindMsgItem and BroadItem pack their ids into a BindItemData for BindPage, and the page
 * rebuilds layout whenever an item's size may have changed.
 */
using System.Collections.Generic;
using System.Linq;
using GameFramework.Event;
using GameFramework.Resource;
using static GameFramework.Utility;
using Text = GameFramework.Utility.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityGameFramework.Runtime;

namespace StarForce
{
    /// <summary>
    /// One bound device under a merchant; Change opens BindPage with that device's order, merchant
    /// and client ids.
    /// </summary>
    public class BindMsgItem : ItemContext
    {
        private readonly Property<string> _privatemerchant_codeProperty = new Property<string>();

        public Property<string> merchant_codeProperty => _privatemerchant_codeProperty;

        public string merchant_code
        {
            get { return _privatemerchant_codeProperty.GetValue(); }
            set { _privatemerchant_codeProperty.SetValue(value); }
        }

        private readonly Property<string> _privateorder_idProperty = new Property<string>();

        public Property<string> order_idProperty => _privateorder_idProperty;

        public string order_id
        {
            get { return _privateorder_idProperty.GetValue(); }
            set { _privateorder_idProperty.SetValue(value); }
        }

        private readonly Property<string> _privateclient_idProperty = new Property<string>();

        public Property<string> client_idProperty => _privateclient_idProperty;

        public string client_id
        {
            get { return _privateclient_idProperty.GetValue(); }
            set { _privateclient_idProperty.SetValue(value); }
        }

        public void Change()
        {
            BindItemData bindItemData = new BindItemData();
            bindItemData.order_id = order_id;
            bindItemData.merchant_code = merchant_code;
            bindItemData.client_id = client_id;
            GameEntry.UI.OpenUIForm(UIFormId.BindPage, bindItemData);
        }
    }

    /// <summary>
    /// Payload handed to BindPage; fields left unset stay empty strings rather than null.
    /// </summary>
    public class BindItemData
    {
        public string merchant_code = string.Empty;
        public string order_id = string.Empty;
        public string client_id = string.Empty;
    }

    /// <summary>
    /// One merchant row. NoActive and BindActive come from the reply's device and order lists, and
    /// BindMsgItemList holds the devices.
    /// </summary>
    public class BroadItem : ItemContext
    {
        private readonly Property<string> _privatemerchant_codeProperty = new Property<string>();

        public Property<string> merchant_codeProperty => _privatemerchant_codeProperty;

        public string merchant_code
        {
            get { return _privatemerchant_codeProperty.GetValue(); }
            set { _privatemerchant_codeProperty.SetValue(value); }
        }

        private readonly Property<string> _privateShopNameProperty = new Property<string>();

        public Property<string> ShopNameProperty => _privateShopNameProperty;

        public string ShopName
        {
            get { return _privateShopNameProperty.GetValue(); }
            set { _privateShopNameProperty.SetValue(value); }
        }

        /// <summary>
        /// True when the merchant has no bound device.
        /// </summary>
        private readonly Property<bool> _privateNoActiveProperty = new Property<bool>();

        public Property<bool> NoActiveProperty => _privateNoActiveProperty;

        public bool NoActive
        {
            get { return _privateNoActiveProperty.GetValue(); }
            set { _privateNoActiveProperty.SetValue(value); }
        }

        /// <summary>
        /// True when the merchant has at least one order.
        /// </summary>
        private readonly Property<bool> _privateBindActiveProperty = new Property<bool>();

        public Property<bool> BindActiveProperty => _privateBindActiveProperty;

        public bool BindActive
        {
            get { return _privateBindActiveProperty.GetValue(); }
            set { _privateBindActiveProperty.SetValue(value); }
        }

        private readonly Collection<BindMsgItem> _privateBindMsgItemListCollection = new Collection<BindMsgItem>();

        public Collection<BindMsgItem> BindMsgItemList => _privateBindMsgItemListCollection;


        /// <summary>
        /// Whether the device list is expanded; reset to false each time the list is rebuilt.
        /// </summary>
        private readonly Property<bool> _privateShowAllActiveProperty = new Property<bool>();

        public Property<bool> ShowAllActiveProperty => _privateShowAllActiveProperty;

        public bool ShowAllActive
        {
            get { return _privateShowAllActiveProperty.GetValue(); }
            set { _privateShowAllActiveProperty.SetValue(value); }
        }

        /// <summary>
        /// Number of orders; set only when BindActive is true.
        /// </summary>
        private readonly Property<int> _privateCountProperty = new Property<int>();

        public Property<int> CountProperty => _privateCountProperty;

        public int Count
        {
            get { return _privateCountProperty.GetValue(); }
            set { _privateCountProperty.SetValue(value); }
        }


        private readonly Property<string> _privateBindTxtProperty = new Property<string>();

        public Property<string> BindTxtProperty => _privateBindTxtProperty;

        public string BindTxt
        {
            get { return _privateBindTxtProperty.GetValue(); }
            set { _privateBindTxtProperty.SetValue(value); }
        }
        
        /// <summary>
        /// Order ids as text; filled only when the merchant has orders and left null otherwise.
        /// </summary>
        private List<string> m_List;
        public List<string> List
        {
            get
            {
                return m_List;
            }
            set
            {
                m_List = value;
            }
        }

        /// <summary>
        /// Flips the expanded state and then calls the inherited Click; the page attaches its
        /// layout-rebuild handler to this item's OnItemClick.
        /// </summary>
        public void ShowAll()
        {
            ShowAllActive = true;
            Click();
        }

        public void CloseAll()
        {
            ShowAllActive = false;
            Click();
        }

        /// <summary>
        /// Binds against the first order only. List is set only when BindActive is true, so this
        /// expects a merchant with orders; client_id is left empty.
        /// </summary>
        public void Bind()
        {
            BindItemData bindItemData = new BindItemData();
            bindItemData.order_id = List[0];
            bindItemData.merchant_code = merchant_code;
            GameEntry.UI.OpenUIForm(UIFormId.BindPage, bindItemData);
        }

        /// <summary>
        /// Opens the pay page for this merchant, unlike the model's OpenPay, which passes no
        /// merchant.
        /// </summary>
        public void PayToBind()
        {
            GameEntry.UI.OpenUIForm(UIFormId.CloudPayPage,merchant_code);
        }
    }

    public class CloudBroadcastPageModel : UGuiFormModel<CloudBroadcastPage, CloudBroadcastPageModel>
    {
        /// <summary>
        /// True when the reply lists no merchants.
        /// </summary>
        private readonly Property<bool> _privateNoActiveProperty = new Property<bool>();

        public Property<bool> NoActiveProperty => _privateNoActiveProperty;

        public bool NoActive
        {
            get { return _privateNoActiveProperty.GetValue(); }
            set { _privateNoActiveProperty.SetValue(value); }
        }

        /// <summary>
        /// Toggled by OpenTuiHuan and CloseTuiHuan, and reset to false on each opening.
        /// </summary>
        private readonly Property<bool> _privateTuiHuanActiveProperty = new Property<bool>();

        public Property<bool> TuiHuanActiveProperty => _privateTuiHuanActiveProperty;

        public bool TuiHuanActive
        {
            get { return _privateTuiHuanActiveProperty.GetValue(); }
            set { _privateTuiHuanActiveProperty.SetValue(value); }
        }


        private readonly Collection<BroadItem> _privateBroadItemListCollection = new Collection<BroadItem>();

        public Collection<BroadItem> BroadItemList => _privateBroadItemListCollection;
        
        public void OpenTuiHuan()
        {
            TuiHuanActive = true;
        }

        public void CloseTuiHuan()
        {
            TuiHuanActive = false;
        }

        public void OpenPay()
        {
            GameEntry.UI.OpenUIForm(UIFormId.CloudPayPage, null);
            
        }
    }

    public class CloudBroadcastPage : UGuiFormPage<CloudBroadcastPage, CloudBroadcastPageModel>
    {
        /// <summary>
        /// Outer layout that is rebuilt after the list or a row changes.
        /// </summary>
        [SerializeField] private RectTransform m_SizeFilter;

        
        protected override void OnOpen(object userData)
        {
            base.OnOpen(userData);
            Model.TuiHuanActive = false;
            // Request sent on each opening; later reloads come through RefreshEventArgs.
            GetCloudData();
            GameEntry.Event.Subscribe(WebRequestSuccessEventArgs.EventId, OnWebRequestSuccess);
            GameEntry.Event.Subscribe(RefreshEventArgs.EventId, OnRefresh);
        }

        protected override void OnClose(bool isShutdown, object userData)
        {
            base.OnClose(isShutdown, userData);
            // Both subscriptions made in OnOpen are removed here.
            GameEntry.Event.Unsubscribe(WebRequestSuccessEventArgs.EventId, OnWebRequestSuccess);
            GameEntry.Event.Unsubscribe(RefreshEventArgs.EventId, OnRefresh);
        }

        private void OnRefresh(object sender, GameEventArgs e)
        {
            GetCloudData();
        }

        private void OnWebRequestSuccess(object sender, GameEventArgs e)
        {
            WebRequestSuccessEventArgs ne = (WebRequestSuccessEventArgs) e;
            // Every reply this page hears is parsed before its request name is checked.
            JObject jsonObj = WebUtility.GetResponseJson(ne.GetWebResponseBytes());
            if (ne.UserData.ToString() == "findMerchantSoundList")
            {
                if ((int) jsonObj["code"] == Constant.request_success)
                {
                    // NoActive marks an empty merchant list, and the old rows are cleared before
                    // this reply's rows are added.
                    Model.NoActive = !jsonObj["data"].Any();
                    Model.BroadItemList.Clear();
                    for (int i = 0; i < jsonObj["data"].Count(); i++)
                    {
                        BroadItem broadItem = new BroadItem();
                        broadItem.ShopName = Text.Format("{0}", jsonObj["data"][i]["full_name"]);
                        broadItem.merchant_code = jsonObj["data"][i]["merchant_code"].ToString();
                        // A merchant with orders gets BindActive and one with no device entries
                        // gets NoActive; the two flags are set independently.
                        broadItem.BindActive = jsonObj["data"][i]["orderList"].Any();
                        broadItem.NoActive = !jsonObj["data"][i]["client_id_list"].Any();
                        if (broadItem.BindActive)
                        {
                            // Order ids are kept in reply order, so Bind uses the first one
                            // listed.
                            broadItem.Count = jsonObj["data"][i]["orderList"].Count();
                            broadItem.List = new List<string>();
                            for (int j = 0; j < broadItem.Count; j++)
                            {
                                broadItem.List.Add(jsonObj["data"][i]["orderList"][j].ToString());
                            }
                        }

                        if (!broadItem.NoActive)
                        {   
                            broadItem.BindMsgItemList.Clear();
                            // Reports the device count, e.g. three entries give "已添加3个云播报", and
                            // the device list starts collapsed.
                            broadItem.BindTxt = Text.Format("已添加{0}个云播报",
                                jsonObj["data"][i]["client_id_list"].Count());
                            broadItem.ShowAllActive = false;
                            for (int j = 0; j < jsonObj["data"][i]["client_id_list"].Count(); j++)
                            {
                                BindMsgItem bindMsgItem = new BindMsgItem();
                                bindMsgItem.client_id = jsonObj["data"][i]["client_id_list"][j]["client_id"].ToString();
                                bindMsgItem.order_id = jsonObj["data"][i]["client_id_list"][j]["order_id"].ToString();
                                bindMsgItem.merchant_code = jsonObj["data"][i]["client_id_list"][j]["merchant_code"].ToString();
                                broadItem.BindMsgItemList.Add(bindMsgItem);
                            }
                        }

                        // Hooks the layout rebuild in Click to this row.
                        broadItem.OnItemClick += Click;
                        Model.BroadItemList.Add(broadItem);
                    }
                   
                }
                // Runs for any findMerchantSoundList reply, whether or not it succeeded.
                LayoutRebuilder.ForceRebuildLayoutImmediate(m_SizeFilter);
            }    
        }

        private void Click(ItemContext obj)
        {
            // Rebuilds the clicked row first, found by name from its Index (index 2 gives
            // "ItemList/Viewport/Content/BroadcastShopItem_2"), and then the outer container so
            // that it picks up the row's new size.
            LayoutRebuilder.ForceRebuildLayoutImmediate((RectTransform)transform.Find("ItemList/Viewport/Content/BroadcastShopItem_" + obj.Index));
            LayoutRebuilder.ForceRebuildLayoutImmediate(m_SizeFilter);
        }

        private void GetCloudData()
        {
            WebUtility.Post(null, "findMerchantSoundList");
        }

        public void ConfirmBind()
        {
        }
    }
}
