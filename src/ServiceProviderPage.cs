/*
 * Drives the service-provider page. On open it subscribes to web-request success events and asks
 * for the provider's info, choosing the request by whether the user has a facilitator id. A
 * successful info reply fills the model, stores the bare facilitator id and chains a request for
 * income totals. OpenList slides the merchant panel up and requests the first page of merchants.
 * Each merchant's click posts an open/close toggle and queues the item's index, so the reply can
 * flip the right flag. Replies are told apart only by matching UserData against the action names
 * this page posts, and any other reply is ignored.
 */
using GameFramework.Localization;
using System;
using UnityEngine;
using UnityGameFramework.Runtime;
using UnityEngine.Events;
using GameFramework.Resource;
using System.Collections.Generic;
using UnityEngine.UI;
using GameFramework.Network;
using ICSharpCode.SharpZipLib.Zip;
using Aliyun.OSS;
using UnityEngine.Networking;
using LitJson;
using DG.Tweening;
using GameFramework;
using GameFramework.Event;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Linq;

namespace StarForce
{
    public class ServiceProviderPage : UGuiFormPage<ServiceProviderPage,ServiceProviderPageModel>
    {
        #region Field
        /// <summary>
        /// Bare facilitator id taken from a successful selectServiceInfo reply, unlike the
        /// "ID:"-prefixed display text in the model; it stays empty until such a reply arrives, and
        /// the merchant list and toggle requests send it as it is.
        /// </summary>
        string facilitator_id = string.Empty;
        [SerializeField] UnityEngine.RectTransform m_List;
        [SerializeField] UnityEngine.RectTransform m_Mask;
        /// <summary>
        /// The list's resting place, where OpenList brings it back to.
        /// </summary>
        float m_ListY;
        #endregion Field
        #region Method
        #region Base
        protected override void OnInit(object userData)
        {
            base.OnInit(userData);
            // Read once at init, so the resting height is captured before OnOpen moves the list
            // away from it.
            m_ListY = m_List.localPosition.y;
        }
        protected override void OnOpen(object userData)
        {
            base.OnOpen(userData);
            // Puts the list one height below its resting place on each open; OpenList and CloseList
            // move it by the same height.
            m_List.localPosition = new Vector3(0, m_ListY - m_List.sizeDelta.y);
            // Toggles left waiting when the page last closed never get their replies here, since
            // the handler is unsubscribed, so their indexes are dropped to keep the queue aligned
            // with new replies.
            m_PendingToggles.Clear();

            // OnClose removes this subscription, so reopening the page does not register the
            // handler twice.
            GameEntry.Event.Subscribe(WebRequestSuccessEventArgs.EventId, OnWebRequestSuccess);
            SelectServiceInfo();
        }
        #endregion Base
        #region 获取后台数据
        /// <summary>
        /// #获取服务商信息
        /// </summary>
        private void SelectServiceInfo()
        {
            Dictionary<string, object> field = new Dictionary<string, object>();
            // With a facilitator id the provider's own info is requested; without one only the
            // promotion info is asked for, and that reply can do nothing but set IsNotServer.
            if (!string.IsNullOrEmpty(GameEntry.UserInfoData.Facilitatorid))
            {
                field.Add("facilitator_id", GameEntry.UserInfoData.Facilitatorid);
                WebUtility.Post(field, "selectServiceInfo");
            }
            else
            {
                WebUtility.Post(null, "selectPromoteServiceInfo");
            }

        }
        /// <summary>
        /// #获取收入信息
        /// </summary>
        private void SelectServiceTotalInfo(string facilitator_id)
        {
            Dictionary<string, object> field = new Dictionary<string, object>();
            // Unlike the first info request, this one and the later merchant requests also carry
            // WebUtility.Sign.
            field.Add("sign", WebUtility.Sign);
            field.Add("facilitator_id", facilitator_id);
            WebUtility.Post(field, "selectServiceTotalInfo");
        }
        /// <summary>
        /// # 获取商户列表
        /// </summary>
        private void SelectMyMerchantList(string facilitator_id)
        {
            Dictionary<string, object> field = new Dictionary<string, object>();
            field.Add("sign", WebUtility.Sign);
            // Only page 1 is requested, and its reply replaces the whole item list.
            field.Add("Page", 1);
            field.Add("facilitator_id", facilitator_id);
            WebUtility.Post(field, "selectMyMerchantList");
        }
        #endregion 获取后台数据
        #region Web
        /// <summary>
        /// Handles every web success event while the page is open; each branch parses the response
        /// bytes as JSON and checks code against Constant.request_success before touching the
        /// model.
        /// </summary>
        private void OnWebRequestSuccess(object sender, GameEventArgs e)
        {
            WebRequestSuccessEventArgs ne = (WebRequestSuccessEventArgs)e;
            //获取服务商信息
            if (ne.UserData.ToString() == "selectPromoteServiceInfo")
            {
                JObject jsonData = (JObject)JsonConvert.DeserializeObject(Utility.Converter.GetString(ne.GetWebResponseBytes()));
                if ((int)jsonData["code"] == Constant.request_success)
                {
                    // Any other state, or a failed code, leaves IsNotServer as it was.
                    if ((int)jsonData["data"]["state"] == 3)
                    {
                        //开通服务商
                        Model.IsNotServer = true;
                    }
                }
            }
            //获取服务商信息
            if (ne.UserData.ToString() == "selectServiceInfo")
            {
                JObject jsonData = (JObject)JsonConvert.DeserializeObject(Utility.Converter.GetString(ne.GetWebResponseBytes()));
                if ((int)jsonData["code"] == Constant.request_success)
                {
                    Model.IsNotServer = false;

                    Model.serviceNum = jsonData["data"]["serviceNum"].ToString();
                    Model.day_quota = jsonData["data"]["day_quota"].ToString();
                    Model.income = jsonData["data"]["income"].ToString();
                    Model.total = jsonData["data"]["total"].ToString();
                    // Divided by 10 before formatting: a rate of 38 becomes 3.8 and displays as
                    // "3.8%".
                    Model.rate = Utility.Text.Format("{0}%", (float)jsonData["data"]["rate"] / 10);
                    Model.facilitator_id = Utility.Text.Format("ID:{0}",jsonData["data"]["facilitator_id"]);
                    Model.quota = jsonData["data"]["quota"].ToString();
                    // Overrides the false set above: a serviceNum of "0" gives true and "12" gives
                    // false.
                    Model.IsNotServer = Model.serviceNum == "0";
                    Model.MerChantLength = Model.serviceNum;

                    // Kept bare so later requests send the plain id; the chained totals request
                    // starts only after this reply succeeds.
                    facilitator_id = jsonData["data"]["facilitator_id"].ToString();
                    SelectServiceTotalInfo(jsonData["data"]["facilitator_id"].ToString());
                }
                else
                {
                    // On failure the server's own message is shown, and the model keeps whatever
                    // it held before.
                    GameEntry.UI.OpenTipPage(jsonData["message"].ToString(), TipType.Failure);
                }
            }
            //收入信息
            if (ne.UserData.ToString() == "selectServiceTotalInfo")
            {
                JObject jsonData = (JObject)JsonConvert.DeserializeObject(Utility.Converter.GetString(ne.GetWebResponseBytes()));
                if ((int)jsonData["code"] == Constant.request_success)
                {
                    // Each amount is divided by 100 and prefixed with ￥: 12345 becomes 123.45 and
                    // displays as "￥123.45".
                    Model.available_amount = Utility.Text.Format("￥{0}", (float)jsonData["data"]["available_amount"] / 100);
                    Model.monthIncome = Utility.Text.Format("￥{0}", (float)jsonData["data"]["monthIncome"] / 100);
                    Model.todayIncome = Utility.Text.Format("￥{0}", (float)jsonData["data"]["todayIncome"] / 100 );
                    Model.totalIncome = Utility.Text.Format("￥{0}", (float)jsonData["data"]["totalIncome"] / 100);
                }
                else
                {
                    GameEntry.UI.OpenTipPage(jsonData["message"].ToString(), TipType.Failure);
                }
            }
            //商户列表
            if (ne.UserData.ToString() == "selectMyMerchantList")
            {
                JObject jsonData = (JObject)JsonConvert.DeserializeObject(Utility.Converter.GetString(ne.GetWebResponseBytes()));
                if ((int)jsonData["code"] == Constant.request_success)
                {
                    // After the clear, entry i of the reply goes into slot i of the collection
                    // through GetOrAddItem.
                    Model.SerMerchantItem.Clear();
                    for (int i = 0; i < jsonData["data"].Count(); i++)
                    {
                        SerMerchantItem merchantItem = Model.SerMerchantItem.GetOrAddItem(i);
                        merchantItem.Name = jsonData["data"][i]["name"].ToString();
                        merchantItem.Id = Utility.Text.Format("{0}", jsonData["data"][i]["merchant_code"].ToString());
                        merchantItem.Money = Utility.Text.Format("￥{0}",jsonData["data"][i]["amount"].ToString());
                        // Only "0" and "1" are recognised; any other value leaves FlagActive as
                        // the item already had it.
                        if (jsonData["data"][i]["merchant_open"].ToString() == "0")
                        {
                            merchantItem.FlagActive = false;
                        }
                        else if (jsonData["data"][i]["merchant_open"].ToString() == "1")
                        {
                            merchantItem.FlagActive = true;
                        }
                        // Removing before adding keeps one click handler if GetOrAddItem hands
                        // back an item already hooked, so a single click never posts twice.
                        merchantItem.OnItemClick -= serMerchantClick;
                        merchantItem.OnItemClick += serMerchantClick;
                    }
                }
            }
            // On a failed code the dequeued toggle is simply dropped: its flag is not changed and
            // no tip is shown.
            if (ne.UserData.ToString() == "serviceOpenMerchant")
            {
                JObject jsonData = (JObject)JsonConvert.DeserializeObject(Utility.Converter.GetString(ne.GetWebResponseBytes()));
                // Each reply, whatever its code, answers the oldest toggle still waiting since the
                // page opened.
                if (m_PendingToggles.TryDequeue(out int index) && (int)jsonData["code"] == Constant.request_success)
                {
                    // Flips the stored flag rather than reading the new state from the reply.
                    Model.SerMerchantItem.GetItem(index).FlagActive = !Model.SerMerchantItem.GetItem(index).FlagActive;
                    GameEntry.UI.OpenTipPage("操作成功", TipType.Success);
                }
            }
        }

        /// <summary>
        /// Indexes of the items toggled whose replies have not come yet, oldest first.
        /// </summary>
        private Queue<int> m_PendingToggles = new Queue<int>();
        /// <summary>
        /// Queues the index before posting so the matching reply can find this item again; the
        /// request names the merchant by item.Id.
        /// </summary>
        private void serMerchantClick(ItemContext ItemObject)
        {
            SerMerchantItem item = (SerMerchantItem)ItemObject;
            m_PendingToggles.Enqueue(item.Index);

            Dictionary<string, object> field = new Dictionary<string, object>();
            field.Add("sign", WebUtility.Sign);
            field.Add("merchant_code", item.Id);
            field.Add("facilitator_id", facilitator_id);
            WebUtility.Post(field, "serviceOpenMerchant");
        }
        #endregion Web
        #region List
        /// <summary>
        /// Requests a fresh merchant list on every opening, then slides the panel up by its own
        /// height over 0.2 s. Moves are relative to the current y, so OpenList and CloseList must
        /// alternate for the list to come back to m_ListY; OnOpen also resets it below m_ListY.
        /// </summary>
        public void OpenList()
        {
            SelectMyMerchantList(facilitator_id);
            Model.MerChantListActive = true;
            m_List.DOLocalMoveY(m_List.localPosition.y + m_List.sizeDelta.y, 0.2f).SetEase(Ease.InQuart);
        }
        /// <summary>
        /// Slides down by the same height over 0.1 s and hides the panel only once the tween
        /// completes, so it stays visible while moving out.
        /// </summary>
        public void CloseList()
        {
            m_List.DOLocalMoveY(m_List.localPosition.y - m_List.sizeDelta.y, 0.1f).SetEase(Ease.InQuart).OnComplete(() => {
                Model.MerChantListActive = false;
            });
        }

        #endregion List
        #region Update
        protected override void OnUpdate(float elapseSeconds, float realElapseSeconds)
        {
            base.OnUpdate(elapseSeconds, realElapseSeconds);
            
        }
        #endregion Update
        #region Close
        protected override void OnClose(bool isShutdown, object userData)
        {
            base.OnClose(isShutdown, userData);
            // Pairs with the subscription in OnOpen; after this, late replies, including those for
            // pending toggles, are not handled.
            GameEntry.Event.Unsubscribe(WebRequestSuccessEventArgs.EventId, OnWebRequestSuccess);
        }
        #endregion Close

        #endregion Method
    }
}
