/*
 * Lists the user's opened merchant accounts of one merchant type and lets the user pick one.
 * OnOpen takes the type from an int argument and posts selectMyOpenList with it.
 * OnWebRequestSuccess then rebuilds the AccountItem collection from the reply, maps each server
 * state to a display state, and wires click selection only for state 4. Picking a row stores its
 * account number on the page, and the model's MerchantAccount reads that number when it opens an
 * edit form. An updateOpenBank or openCompany reply switches the type to 1 or 2 and requests the
 * list again. A MerchantSignin reply closes the page.
 */
using System.Collections.Generic;
using GameFramework;
using GameFramework.Event;
using GameFramework.Localization;
using GameFramework.ObjectPool;
using System.Linq;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using UnityGameFramework.Runtime;

namespace StarForce
{
	/// <summary>
	/// One row of the list. Merchant type, name and display state are Property values, while the
	/// account number is a plain field that is read when the row is picked.
	/// </summary>
	public class AccountItem : ItemContext
	{
        private readonly Property<int> _privateMerchantTypesProperty = new Property<int>();
        public Property<int> MerchantTypesProperty
        {
            get
            {
                return _privateMerchantTypesProperty;
            }
        }

        public int MerchantTypes
        {
            get
            {
                return _privateMerchantTypesProperty.GetValue();
            }
            set
            {
                _privateMerchantTypesProperty.SetValue(value);
            }
        }

        private readonly Property<string> _privateNameProperty = new Property<string>();
        public Property<string> NameProperty
        {
            get
            {
                return _privateNameProperty;
            }
        }

        public string Name
        {
            get
            {
                return _privateNameProperty.GetValue();
            }
            set
            {
                _privateNameProperty.SetValue(value);
            }
        }

        private readonly Property<int> _privateStateProperty = new Property<int>();
        public Property<int> StateProperty
        {
            get
            {
                return _privateStateProperty;
            }
        }

        public int State
        {
            get
            {
                return _privateStateProperty.GetValue();
            }
            set
            {
                _privateStateProperty.SetValue(value);
            }
        }
        private string account_no;

        public string AccountNo
        {
            get
            {
                return account_no;
            }
            set
            {
                account_no = value;
            }
        }

    }
	/// <summary>
	/// Type, State and the item collection are the values shown by the page. MerchantType is sent
	/// with every list request.
	/// </summary>
	public class SelectAccountPageModel : UGuiFormModel<SelectAccountPage, SelectAccountPageModel>
	{
        private readonly Property<int> _privateTypeProperty = new Property<int>();
        public Property<int> TypeProperty
        {
            get
            {
                return _privateTypeProperty;
            }
        }

        public int Type
        {
            get
            {
                return _privateTypeProperty.GetValue();
            }
            set
            {
                _privateTypeProperty.SetValue(value);
            }
        }

        private readonly Collection<AccountItem> _privateAccountItemCollection = new Collection<AccountItem>();
        public Collection<AccountItem> AccountItem
        {
            get
            {
                return _privateAccountItemCollection;
            }
        }

        private readonly Property<bool> _privateStateProperty = new Property<bool>();
        public Property<bool> StateProperty
        {
            get
            {
                return _privateStateProperty;
            }
        }
        public bool State
        {
            get
            {
                return _privateStateProperty.GetValue();
            }
            set
            {
                _privateStateProperty.SetValue(value);
            }
        }
        private readonly Property<int> _privateMerchantTypeProperty = new Property<int>();
        public Property<int> MerchantTypeProperty
        {
            get
            {
                return _privateMerchantTypeProperty;
            }
        }

        public int MerchantType
        {
            get
            {
                return _privateMerchantTypeProperty.GetValue();
            }
            set
            {
                _privateMerchantTypeProperty.SetValue(value);
            }
        }

        /// <summary>
        /// Opens the add-account form and passes the current merchant type as an int.
        /// </summary>
        public void AddMerchant()
        {
            GameEntry.UI.OpenUIForm(UIFormId.AddSettlementAccountPage, MerchantType);
        }

        /// <summary>
        /// Opens the person form for type 1 or the enterprise form for type 2, passing the page's
        /// AccountNo; any other type opens nothing. The number is null after Select() has run.
        /// </summary>
        public void MerchantAccount()
        { 
            if(MerchantType == 1)
            {
                GameEntry.UI.OpenUIForm(UIFormId.PersonMerchantAccountPage, Page.AccountNo);
            }
            if (MerchantType == 2)//企业
            {
                GameEntry.UI.OpenUIForm(UIFormId.EnterpriseMerchantAccountPage, Page.AccountNo);
            }
        }


        public void Select()
        {
            Page.Select();
        }

       
    }
	public class SelectAccountPage : UGuiFormPage<SelectAccountPage, SelectAccountPageModel>
	{
        /// <summary>
        /// Account number of the picked row. Select(ItemContext) sets it and Select() clears it.
        /// </summary>
        private string m_AccountNo;
        public string AccountNo
        {
            get
            {
                return m_AccountNo;
            }
            set
            {
                m_AccountNo = value;
            }

        }

        protected override void OnInit(object userData)
        {
            base.OnInit(userData);

        }
        protected override void OnOpen(object userData)
        {
            base.OnOpen(userData);
            // Without an int argument, the merchant type kept from the previous opening is sent.
            if(userData is int)
            {
                Model.MerchantType = (int)userData;
            }
            
            Model.Type = 1;
            Model.State = false;
           
            Dictionary<string, object> _formData = new Dictionary<string, object> { { "merchant_types", Model.MerchantType.ToString() } };
            WebUtility.Post(_formData, "selectMyOpenList");

            // Subscribed after the request is posted. The handler receives every successful web
            // request and filters by request name.
            GameEntry.Event.Subscribe(WebRequestSuccessEventArgs.EventId, OnWebRequestSuccess);
        }



        protected override void OnUpdate(float elapseSeconds, float realElapseSeconds)
        {
            base.OnUpdate(elapseSeconds, realElapseSeconds);
           
        }

        protected override void OnClose(bool isShutdown, object userData)
        {
            base.OnClose(isShutdown, userData);
            Model.Type = 0;
            GameEntry.Event.Unsubscribe(WebRequestSuccessEventArgs.EventId, OnWebRequestSuccess);
        }

        private void OnWebRequestSuccess(object sender, GameEventArgs e)
        {
            WebRequestSuccessEventArgs ne = (WebRequestSuccessEventArgs)e;
            if (ne.UserData.ToString() == "selectMyOpenList")
            {
                byte[] _Json = ne.GetWebResponseBytes();
                var ResultJson = (JObject)JsonConvert.DeserializeObject(Utility.Converter.GetString(_Json));
                if((int)ResultJson["code"] == Constant.request_success)
                {
                   
                    //已开通商家服务详情列表
                    if (ResultJson["data"].Count() > 0)
                    {
                        Model.AccountItem.Clear();
                        Model.Type = 1;
                        for(int i = 0;i < ResultJson["data"].Count();i++)
                        {
                            AccountItem _Item = new AccountItem();
                            _Item.Name = ResultJson["data"][i]["name"].ToString();
                            _Item.AccountNo = ResultJson["data"][i]["account_no"].ToString();
                            // merchant_types and state are parsed from their text form with
                            // int.Parse, so a non-numeric value throws a FormatException.
                            _Item.MerchantTypes = int.Parse(ResultJson["data"][i]["merchant_types"].ToString());
                            _Item.State = int.Parse(ResultJson["data"][i]["state"].ToString());
                            // Server state 4 becomes display state 0 and is the only state whose
                            // row gets the click handler. States below 4 are shifted up by one, so
                            // 0 becomes 1 and 3 becomes 4. States above 4 keep their value.
                            if (_Item.State == 4)
                            {
                                _Item.State = 0;
                                _Item.OnItemClick += Select;
                            }
                            else if(_Item.State <= 4)
                            {
                                _Item.State += 1;
                            }
                            Model.AccountItem.Add(_Item);
                        }
                    }
                    else
                    {
                        Model.AccountItem.Clear();
                        Model.Type = 1;
                    }
                   
                }
            }

            // A successful MerchantSignin reply closes this page.
            if (ne.UserData.ToString() == "MerchantSignin")
            {
                byte[] _Json = ne.GetWebResponseBytes();
                var ResultJson = (JObject)JsonConvert.DeserializeObject(Utility.Converter.GetString(_Json));
                if((int)ResultJson["code"] == Constant.request_success)
                {
                    Close();
                }
            }

            // A successful updateOpenBank reply switches to type 1 and requests the list again;
            // openCompany below does the same with type 2.
            if (ne.UserData.ToString() == "updateOpenBank")
            {
                byte[] _Json = ne.GetWebResponseBytes();
                var ResultJson = (JObject)JsonConvert.DeserializeObject(Utility.Converter.GetString(_Json));
                if ((int)ResultJson["code"] == Constant.request_success)
                {
                    Model.MerchantType = 1;
                    Dictionary<string, object> _formData = new Dictionary<string, object> { { "merchant_types", Model.MerchantType.ToString() } };
                    WebUtility.Post(_formData, "selectMyOpenList");
                }
            }

            if (ne.UserData.ToString() == "openCompany")
            {
                byte[] _Json = ne.GetWebResponseBytes();
                var ResultJson = (JObject)JsonConvert.DeserializeObject(Utility.Converter.GetString(_Json));
                if ((int)ResultJson["code"] == Constant.request_success)
                {
                    Model.MerchantType = 2;
                    Dictionary<string, object> _formData = new Dictionary<string, object> { { "merchant_types", Model.MerchantType.ToString() } };
                    WebUtility.Post(_formData, "selectMyOpenList");
                }
            }
        }

        /// <summary>
        /// Clears the row choice. Every row below state 2 goes back to 0, the stored account number
        /// is dropped, and the model gets State true and Type 2.
        /// </summary>
        public void Select()
        {
            if(Model.AccountItem.Items.Any())
            {
                foreach(var i in Model.AccountItem.Items)
                {
                    if(i.State < 2)
                    {
                        i.State = 0;
                    }
                }
            }
            m_AccountNo = null;
            Model.State = true;
            Model.Type = 2;
        }

        /// <summary>
        /// Click handler, attached only to rows whose server state was 4. It resets rows below 2 to
        /// 0, then marks the clicked row 1 and stores its account number; State is set to false
        /// here. For example, rows in states 0, 0, 2 become 0, 1, 2 when the second row is clicked.
        /// </summary>
        private void Select(ItemContext obj)
        {
            AccountItem item = obj as AccountItem;
            foreach (var i in Model.AccountItem.Items)
            {
                if (i.State < 2)
                {
                    i.State = 0;
                }
            }
            Model.State = false;
            m_AccountNo = item.AccountNo;
            item.State = 1;
            Model.Type = 2;
        }
    }
}
