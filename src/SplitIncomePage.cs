/*
 * Runs a merchant income screen with three views, chosen by Model.Type: settlement records with an
 * optional date range (1), available balance with withdrawal (2), and a paged list of single
 * orders (3). Every request goes out through WebUtility.Post with a string tag. Replies come back
 * through one global success event, and OnWebRequestSuccess sorts them by that tag and writes the
 * results into the bound model. Paging for the order list relies on state shared across the
 * handlers: m_Page, Model.Refresh (a request is in flight), Model.End (no more pages) and
 * m_RefreshSerialId (older replies are dropped).
 */
using GameFramework.Network;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Linq;
using GameFramework;
using GameFramework.Event;
using GameFramework.Resource;
using static GameFramework.Utility;
using UnityEngine;
using UnityEngine.UI;
using UnityGameFramework.Runtime;
using ZXing;

namespace StarForce
{
    public class SplitIncomePage : UGuiFormPage<SplitIncomePage, SplitIncomePageModel>
    {
        /// <summary>
        /// Taken from the open call's user data and sent with every request. If the form is
        /// reopened with null user data, the previous value is kept.
        /// </summary>
        private string merchant_code;
        /// <summary>
        /// Page number of the latest order-list request. Refreshes reset it to 1, and each
        /// next-page request adds one.
        /// </summary>
        private int m_Page;
        /// <summary>
        /// The serial id of the last page-1 request for single records; replies to requests sent
        /// before it are stale.
        /// </summary>
        private int m_RefreshSerialId;
        [SerializeField] private SuperScrollRect m_ScrollRect;
        /// <summary>
        /// Content rect that is rebuilt after rows are appended, so the scroll view measures the
        /// new height before the next scroll check.
        /// </summary>
        [SerializeField] private RectTransform m_RectTransform;

        private List<DownMessage> m_List = new List<DownMessage>();

        protected override void OnInit(object userData)
        {
            base.OnInit(userData);
            // When the scroll rect raises Action while the content is pulled down (anchored y
            // below 0), the order list is reloaded from page 1.
            m_ScrollRect.Action += () =>
            {
                if (m_ScrollRect.content.anchoredPosition.y < 0)
                {
                    RefreshSingle();
                }
            };
        }

        protected override void OnOpen(object userData)
        {
            base.OnOpen(userData);
            // The cast needs a string; any other non-null user data throws here.
            if (userData != null)
                merchant_code = (string)userData;
            m_ScrollRect.onValueChanged.AddListener(OnValueChange);
            // OnTypeChange is attached before Type is assigned, so the assignment of 2 can trigger
            // the balance request for the default view.
            Model.TypeProperty.OnValueChange += OnTypeChange;
            Model.Type = 2;
            Model.Null = false;
            // This handler sees every web success event in the app, not only this page's replies.
            // The tag checks inside it pick out the replies that belong here.
            GameEntry.Event.Subscribe(WebRequestSuccessEventArgs.EventId, OnWebRequestSuccess);
        }

        protected override void OnClose(bool isShutdown, object userData)
        {
            base.OnClose(isShutdown, userData);
            // Type is reset while OnTypeChange is still attached. The value 0 matches no branch,
            // so nothing is sent, and the next open's assignment of 2 is a real change again.
            Model.Type = 0;
            Model.TypeProperty.OnValueChange -= OnTypeChange;
            m_ScrollRect.onValueChanged.RemoveListener(OnValueChange);
            GameEntry.Event.Unsubscribe(WebRequestSuccessEventArgs.EventId, OnWebRequestSuccess);
        }

        /// <summary>
        /// Loads the next page when the list is dragged past its bottom (normalized y below 0).
        /// Refresh blocks a second request while one is pending, and End blocks requests after the
        /// last page. For example, with page 1 shown, an overscroll posts page 2 and sets Refresh
        /// until the reply clears it.
        /// </summary>
        private void OnValueChange(Vector2 normalizedPosition)
        {
            if (!Model.Refresh && !Model.End && normalizedPosition.y < 0)
            {
                m_Page++;
                var ds = new Dictionary<string, object>();
                ds.Add("page", m_Page);
                ds.Add("merchant_code", merchant_code);
                WebUtility.Post(ds, "singleBalance");
                Model.Refresh = true;
            }
        }

        /// <summary>
        /// Sends the request for the view just selected. Views 1 and 3 show a loading overlay,
        /// which the merchantSettlementInfo and singleBalance branches close when their replies
        /// arrive. View 2 fetches only the balance.
        /// </summary>
        private void OnTypeChange()
        {
            if (Model.Type == 1)
            {
                var ds = new Dictionary<string, object>();
                ds.Add("merchant_code", merchant_code);
                WebUtility.Post(ds, "merchantSettlementInfo");
                GameEntry.UI.OpenLoading();
            }

            if (Model.Type == 2)
            {
                var ds = new Dictionary<string, object>();
                ds.Add("merchant_code", merchant_code);
                WebUtility.Post(ds, "balance");
            }

            if (Model.Type == 3)
            {
                RefreshSingle();
                GameEntry.UI.OpenLoading();
            }
        }

        /// <summary>
        /// The tag checks are separate ifs, and each compares UserData to one tag. A reply whose
        /// tag matches none of them is ignored.
        /// </summary>
        private void OnWebRequestSuccess(object sender, GameEventArgs e)
        {
            WebRequestSuccessEventArgs ne = (WebRequestSuccessEventArgs)e;
            if (ne.UserData.ToString() == "balance")
            {
                var recData =
                    (JObject)JsonConvert.DeserializeObject(GameFramework.Utility.Converter.GetString(ne.GetWebResponseBytes()));
                if ((int)recData["code"] == Constant.request_success)
                {
                    // The amount arrives in cents and is shown with two decimals; for example,
                    // 12345 becomes "123.45".
                    Model.availableAmount = (((decimal)recData["data"]["available_amount"]) / 100).ToString("f2");
                }
            }
            if (ne.UserData.ToString() == "merchantSettlementInfo")
            {
                var recData =
                    (JObject)JsonConvert.DeserializeObject(Converter.GetString(ne.GetWebResponseBytes()));
                GameEntry.UI.CloseLoading();
                if ((int)recData["code"] == Constant.request_success)
                {
                    // The list is rebuilt from scratch. Null is set from whether data has any
                    // entries, so the view can show its empty state.
                    Model.T1SettlementItem.Clear();
                    Model.Null = !recData["data"].Any();
                    if (!Model.Null)
                    {
                        for (int i = 0; i < recData["data"].Count(); i++)
                        {
                            // Date keeps the first ten characters of dailyDate, the date part of a
                            // yyyy-MM-dd timestamp. netIncome is shown as sent, with no division
                            // by 100.
                            Model.T1SettlementItem.Add(new T1SettlementItem()
                            {
                                Name = recData["data"][i]["merchantName"].ToString(),
                                Date = recData["data"][i]["dailyDate"].ToString().Substring(0, 10),
                                Money = Utility.Text.Format("¥{0}", recData["data"][i]["netIncome"].ToString())
                            });
                        }
                    }
                }
                else
                {
                    // On failure the server's message is shown, and the previous list is left
                    // untouched.
                    GameEntry.UI.OpenTipPage(recData["message"].ToString(), TipType.Failure);
                }
            }

            if (ne.UserData.ToString() == "merchantWithdraw")
            {
                var recData =
                    (JObject)JsonConvert.DeserializeObject(Converter.GetString(ne.GetWebResponseBytes()));
                if ((int)recData["code"] == Constant.request_success)
                {
                    GameEntry.UI.OpenTipPage("提现成功", TipType.Success);
                    var ds = new Dictionary<string, object>();
                    ds.Add("merchant_code", merchant_code);
                    // After a successful withdrawal the balance is requested again, so
                    // availableAmount reflects the deduction.
                    WebUtility.Post(ds, "balance");
                }
                else
                {
                    // Clears the typed amount, so a failed withdrawal needs fresh input.
                    Model.InputAmount = null;
                    GameEntry.UI.OpenTipPage(recData["message"].ToString(), TipType.Failure);
                }
            }
            // Refresh requests store their serial id, but next-page requests do not. A reply with
            // a lower serial id than the latest refresh is skipped.
            if (ne.UserData.ToString() == "singleBalance" && ne.SerialId >= m_RefreshSerialId)
            {
                var recData =
                    (JObject)JsonConvert.DeserializeObject(GameFramework.Utility.Converter.GetString(ne.GetWebResponseBytes()));
                GameEntry.UI.CloseLoading();
                if ((int)recData["code"] == Constant.request_success)
                {
                    // Uses the same cents-to-two-decimals conversion as the balance reply.
                    Model.availableAmount = (((decimal)recData["data"]["available_amount"]) / 100).ToString("f2");
                    if (recData["data"]["list"].Any())
                    {
                        // Walks the list from its last element to its first, so rows are appended
                        // in reverse of the server's order.
                        for (int i = recData["data"]["list"].Count() - 1; i >= 0; i--)
                        {
                            var item = new GetLiRecordItem();
                            // Chooses the icon from the product code. Products other than these
                            // two leave PayImg unset.
                            if (recData["data"]["list"][i]["product"].ToString() == "WECHAT_DYNAMIC_SCAN_CODE")
                            {
                                item.PayImg = "Assets/GameMain/Sprites/Icon/WeChat.png";
                            }
                            if (recData["data"]["list"][i]["product"].ToString() == "ALIPAY_DYNAMIC_SCAN_CODE")
                            {
                                item.PayImg = "Assets/GameMain/Sprites/Icon/AliPay.png";
                            }
                            // Maps the numeric state to a label and a ColorSize of 0, 1 or 2. A
                            // non-numeric state makes int.Parse throw.
                            switch (int.Parse(recData["data"]["list"][i]["state"].ToString()))
                            {
                                case 0:
                                    item.NowState = "支付成功";
                                    item.ColorSize = 0;
                                    break;
                                case 1:
                                    item.NowState = "支付失败";
                                    item.ColorSize = 2;
                                    break;
                                case 2:

                                    break;
                                case 3:
                                    item.NowState = "部分退款";
                                    item.ColorSize = 1;
                                    break;
                                case 4:
                                    item.NowState = "全部退款";
                                    item.ColorSize = 1;
                                    break;
                                case 5:
                                    item.NowState = "退款中";
                                    item.ColorSize = 1;
                                    break;
                                case 6:
                                    item.NowState = "已撤销";
                                    item.ColorSize = 2;
                                    break;
                                case 7:

                                    break;
                                case 8:

                                    break;
                                case 9:
                                    item.NowState = "待支付";
                                    item.ColorSize = 1;
                                    break;
                                case 98:
                                    item.NowState = "已关闭";
                                    item.ColorSize = 2;
                                    break;
                                case 99:
                                    item.NowState = "支付超时";
                                    item.ColorSize = 2;
                                    break;

                            }
                            item.product = recData["data"]["list"][i]["product"].ToString();
                            item.rate = recData["data"]["list"][i]["rate"].ToString();
                            item.Time = recData["data"]["list"][i]["date"].ToString();
                            string outTradeNo = recData["data"]["list"][i]["out_trade_no"].ToString();
                            item.outTradeNo = outTradeNo;
                            // Masks the trade number down to its last six characters; for example,
                            // "AB1234567890" becomes "***567890". The trade number needs at least
                            // six characters.
                            item.PayAccount = "***" + outTradeNo.Substring(outTradeNo.Length - 6);
                            item.StateId = int.Parse(recData["data"]["list"][i]["state"].ToString());
                            item.Id = (int)recData["data"]["list"][i]["id"];
                            // amount and fees are in cents. For amount 10000 and fees 60, the row
                            // shows ¥100.00 total, ¥0.60 fees and ¥99.40 received.
                            float total = float.Parse(recData["data"]["list"][i]["amount"].ToString());
                            float formalities = float.Parse(recData["data"]["list"][i]["fees"].ToString());
                            item.TotalMoney = Utility.Text.Format("￥{0:f2}", total / 100);
                            item.FormalitiesMoney = Utility.Text.Format("￥{0:f2}", formalities / 100);
                            item.RealMoney = Utility.Text.Format("￥{0:f2}", (total - formalities) / 100);
                            // Removing before adding leaves exactly one getLiRecord subscription
                            // on the item.
                            item.OnItemClick -= getLiRecord;
                            item.OnItemClick += getLiRecord;
                            Model.T1singleSettlementItem.Add(item);
                        }

                        // A page with fewer than five rows is treated as the last one; for
                        // example, 3 rows set End, and no further page is requested.
                        if (recData["data"]["list"].Count() < 5)
                        {
                            Model.End = true;
                        }
                        LayoutRebuilder.ForceRebuildLayoutImmediate(m_RectTransform);
                    }
                    else
                    {
                        // An empty list also ends paging.
                        Model.End = true;
                    }

                    // Clears the in-flight flag, so OnValueChange may ask for the next page.
                    Model.Refresh = false;
                }
                else
                {
                    // Clears the flag on failure too, so scrolling can retry the same flow.
                    Model.Refresh = false;
                    GameEntry.UI.OpenTipPage(recData["message"].ToString(), TipType.Failure);
                }
            }
            if (ne.UserData.ToString() == "singleWithdraw")
            {
                var recData =
                    (JObject)JsonConvert.DeserializeObject(GameFramework.Utility.Converter.GetString(ne.GetWebResponseBytes()));
                if ((int)recData["code"] == Constant.request_success)
                {
                    GameEntry.UI.OpenTipPage("提现成功", TipType.Success);
                    // After a withdrawal, the list is cleared and paging restarts at page 1.
                    Model.T1singleSettlementItem.Clear();
                    m_Page = 1;
                    Model.End = false;
                    var ds = new Dictionary<string, object>();
                    ds.Add("merchant_code", merchant_code);
                    ds.Add("page", m_Page);
                    // Stores the serial id, so replies to pages requested before this reload are
                    // dropped.
                    m_RefreshSerialId = WebUtility.Post(ds, "singleBalance");
                    Model.Refresh = true;
                }
                else
                {
                    Model.InputAmount = null;
                    GameEntry.UI.OpenTipPage(recData["message"].ToString(), TipType.Failure);
                }
            }
        }

        public void GetWithdraw()
        {
            // Rejects an empty amount before anything is sent.
            if (string.IsNullOrEmpty(Model.InputAmount))
            {
                GameEntry.UI.OpenTipPage("请输入金额", TipType.Failure);
                return;
            }
            var ds = new Dictionary<string, object>();
            ds.Add("merchant_code", merchant_code);
            // Only whole currency units are accepted, converted to cents. For example, "50" is
            // sent as 5000, while "50.5" is rejected.
            if (long.TryParse(Model.InputAmount, out long Amount))
            {
                Amount *= 100;
                ds.Add("amount", Amount);
            }
            else
            {
                GameEntry.UI.OpenTipPage("请输入正确金额", TipType.Failure);
                Model.InputAmount = null;
                return;
            }

            // The reply goes to the merchantWithdraw branch, which refreshes the balance on
            // success or clears the input on failure.
            WebUtility.Post(ds, "merchantWithdraw");
        }

        /// <summary>
        /// Opens the order detail form with the tapped row's item as its user data.
        /// </summary>
        private void getLiRecord(object ItemObject)
        {
            GetLiRecordItem model = (GetLiRecordItem)ItemObject;
            GameEntry.UI.OpenUIForm(UIFormId.OrderMsgPage, model);
        }
        /// <summary>
        /// Uses the same whole-unit-to-cents check as GetWithdraw. Its reply goes to the
        /// singleWithdraw branch, which reloads the order list from page 1.
        /// </summary>
        public void SingleGetWithdraw()
        {
            if (string.IsNullOrEmpty(Model.InputAmount))
            {
                GameEntry.UI.OpenTipPage("请输入金额", TipType.Failure);
                return;
            }
            var ds = new Dictionary<string, object>();
            ds.Add("merchant_code", merchant_code);
            if (long.TryParse(Model.InputAmount, out long Amount))
            {
                Amount *= 100;
                ds.Add("amount", Amount);
            }
            else
            {
                GameEntry.UI.OpenTipPage("请输入正确金额", TipType.Failure);
                Model.InputAmount = null;
                return;
            }
            WebUtility.Post(ds, "singleWithdraw");
        }
        public void OpenChooseAcount()
        {
            GameEntry.UI.OpenUIForm(UIFormId.DownPage, m_List);
        }
        /// <summary>
        /// Passes the merchant code string as user data, whereas SingeCashOutOrder passes a
        /// CashOutMessage with type 1. The receiving form gets a different user data type from
        /// each.
        /// </summary>
        public void CashOutOrder()
        {
            GameEntry.UI.OpenUIForm(UIFormId.CashOutOrderPage, merchant_code);
        }
        public void SingeCashOutOrder()
        {
            CashOutMessage message = new CashOutMessage();
            message.merchant_code = merchant_code;
            message.type = 1;
            GameEntry.UI.OpenUIForm(UIFormId.CashOutOrderPage, message);
        }

        public void GetCode()
        {
        }

        /// <summary>
        /// Clears the list and paging state before requesting page 1, so the response starts a
        /// fresh list; replies to earlier requests are dropped, and no next page is asked for
        /// until it has come.
        /// </summary>
        private void RefreshSingle()
        {
            Model.T1singleSettlementItem.Clear();
            m_Page = 1;
            Model.End = false;
            var ds = new Dictionary<string, object>();
            ds.Add("page", m_Page);
            ds.Add("merchant_code", merchant_code);
            // The serial id returned by Post becomes the cutoff that the singleBalance branch uses
            // to skip stale replies.
            m_RefreshSerialId = WebUtility.Post(ds, "singleBalance");
            Model.Refresh = true;
        }
        /// <summary>
        /// Requests settlement records for the chosen range. An empty start or end value leaves
        /// that bound out of the request. The reply is handled in the merchantSettlementInfo
        /// branch, which also closes the loading overlay.
        /// </summary>
        public void SendMessage()
        {
            var ds = new Dictionary<string, object>();
            if (!string.IsNullOrEmpty(Model.StartTimeValue))
            {
                // The picker supplies yyyy-MM-dd, so the value sent has the form "yyyy-MM-dd
                // 00:00:00".
                ds.Add("beginDate", Model.StartTimeValue + " 00:00:00");
            }
            if (!string.IsNullOrEmpty(Model.EndTimeValue))
            {
                ds.Add("endDate", Model.EndTimeValue + " 00:00:00");
            }
            ds.Add("merchant_code", merchant_code);
            WebUtility.Post(ds, "merchantSettlementInfo");
            GameEntry.UI.OpenLoading();
        }
    }
}
