/*
 * Shows a paged list of withdrawal records and reloads it on demand. OnOpen resets the search
 * filters, takes the merchant code and query type from userData and calls Refresh, which clears
 * the list and asks for page 1; SendMessage builds the form and picks the request name. Replies
 * come back through the WebRequestSuccess event, which the page hears only between OnReveal and
 * OnCover, and each reply's rows are appended. Scrolling past the bottom asks for the next page;
 * Model.Refresh blocks repeat requests until a reply lands, and Model.End stops paging once a
 * short page arrives. ChooseAcountItem at the end is the row type for the account list in
 * CashOutPage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameFramework.Event;
using GameFramework.Resource;
using static GameFramework.Utility;
using Text = GameFramework.Utility.Text;
using GameFramework.WebRequest;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityGameFramework.Runtime;

//独立查询订单和连同商家终端一起查询同意一个页面，type=0是连同，type=1是独立

namespace StarForce
{
    public class CashOutOrderPage:UGuiFormPage<CashOutOrderPage, CashOutOrderPageModel>
    {
        [SerializeField]
        private SuperScrollRect m_ScrollRect; 
        /// <summary>
        /// Layout root that is rebuilt after rows are appended, so the scroll content resizes in
        /// the same frame.
        /// </summary>
        [SerializeField]
        private RectTransform m_RectTransform;
        
        protected override void OnInit(object userData)
        {
            base.OnInit(userData);
            // When the scroll rect raises its Action while the content's anchored y is below zero,
            // the list is reloaded from page 1 with the current filters.
            m_ScrollRect.Action += () =>
            {
                if (m_ScrollRect.content.anchoredPosition.y<0)
                {
                    Refresh();
                }
            };
        }

        /// <summary>
        /// Page number sent with each request; Refresh and SureChoice set it to 1, and
        /// OnValueChange increments it before asking for the next page.
        /// </summary>
        private int m_Page;

        protected override void OnOpen(object userData)
        {
            base.OnOpen(userData);
            // Filters are cleared before the first request, so each opening starts with an
            // unfiltered list.
            Model.SerachOrderID = null;
            Model.StartTimeUnix = 0;
            Model.EndTimeUnix = 0;
            Model.StartTimeValue = string.Empty;
            Model.EndTimeValue = string.Empty;
            // A string is a merchant code queried with type 0, and a CashOutMessage supplies both
            // code and type. Any other userData, such as the CashOutPageModel passed by
            // CashOutPage, leaves merchant_code null after OnClose has cleared it, so user-level
            // records are queried.
            if (userData is string)
            {
                merchant_code = (string)userData;
                type = 0;
            }
            else if (userData is CashOutMessage)
            {
                CashOutMessage cashOutMessage = (CashOutMessage)userData;
                merchant_code = cashOutMessage.merchant_code;
                type = cashOutMessage.type;
            }
            Refresh();
            // Added here and removed in OnClose, so reopening the form does not stack a second
            // listener.
            m_ScrollRect.onValueChanged.AddListener(OnValueChange);
        }
        /// <summary>
        /// Null selects the user-level query; type matters only when this is set, where 1 picks the
        /// single-withdraw query.
        /// </summary>
        string merchant_code;
        int type;
        protected override void OnCover()
        {
            base.OnCover();
            GameEntry.Event.Unsubscribe(WebRequestSuccessEventArgs.EventId, OnWebRequestSuccess);
        }

        protected override void OnReveal()
        {
            base.OnReveal();
            // Replies are handled only while the form is uncovered; a reply that arrives while
            // another form covers this page is not seen.
            GameEntry.Event.Subscribe(WebRequestSuccessEventArgs.EventId, OnWebRequestSuccess);
        }

        private void OnWebRequestSuccess(object sender, GameEventArgs e)
        {
            var ne = (WebRequestSuccessEventArgs) e;
            // Only the withdrawal-list replies are taken; other requests sharing the event are
            // ignored.
            if (ne.UserData.ToString() == "findMerchantWithdrawInfo" || ne.UserData.ToString() == "findServiceWithdrawInfo" || ne.UserData.ToString() == "findUserWithdrawInfo" || ne.UserData.ToString() == "findSingleWithdrawInfo")
            {
                JObject jsonObj =
                    (JObject) JsonConvert.DeserializeObject(Converter.GetString(ne.GetWebResponseBytes()));
                if ((int) jsonObj["code"] == Constant.request_success)
                {
                    // An empty data array ends paging; it marks the page as empty only when no
                    // rows are listed yet.
                    Model.IsHasNall = !jsonObj["data"].Any() && Model.CashOutRecordItem.Count == 0;
                    if (!Model.IsHasNall)
                    {
                        for (int j = 0; j < jsonObj["data"].Count(); j++)
                        {
                            CashOutRecordItem cashOutRecordItem = new CashOutRecordItem();
                            cashOutRecordItem.Name = Text.Format("提现-到{0}({1})", jsonObj["data"][j]["bank_name"],
                                jsonObj["data"][j]["bank_acct_no"]);
                            // The amount is divided by 100 and shown with two decimals, so 12345
                            // becomes ￥123.45.
                            cashOutRecordItem.Money = Text.Format("￥{0:f2}",
                                (float) jsonObj["data"][j]["amount"] / 100);
                            DateTime dt = DateUtility.StampToDateTime(jsonObj["data"][j]["date"].ToString());
                            // Month and day have no leading zero, and the time is 24-hour with
                            // seconds.
                            cashOutRecordItem.Time = Text.Format("{0} {1}", dt.ToString("yyyy-M-d"),
                                dt.ToString("HH:mm:ss"));
                            cashOutRecordItem.OutTradeNo = jsonObj["data"][j]["out_trade_no"].ToString();
                            // Rows from the single-withdraw query get no click handler, so they do
                            // not open the detail page.
                            if (ne.UserData.ToString() != "findSingleWithdrawInfo")
                            {
                                cashOutRecordItem.OnItemClick += cashOutRecordClick;
                            }

                            Model.CashOutRecordItem.Add(cashOutRecordItem);
                        }

                        LayoutRebuilder.ForceRebuildLayoutImmediate(m_RectTransform);
                        // A page of 8 rows counts as full: a 3-row reply sets End, while 8 rows
                        // lets OnValueChange ask for another page, and if that page is empty its
                        // zero count also sets End.
                        if (jsonObj["data"].Count() < 8)
                        {
                            Model.End = true;
                        }
                    }
                    else
                    {
                        Model.End = true;
                    }
                }
                else if ((int) jsonObj["code"] == 400)
                {
                    // A 400 reply shows the server message; other failure codes show nothing.
                    GameEntry.UI.OpenTipPage(jsonObj["message"].ToString(), TipType.Failure);
                }
                
                // Cleared after any reply so OnValueChange can request the next page again. The
                // filters stay, so later pages keep the search that produced the first page.
                Model.Refresh = false;
            }
        }

        //跳转到详情页面
        private void cashOutRecordClick(object ItemObject)
        {
            var cashOutRecordItem = (CashOutRecordItem) ItemObject;
            // A null merchant_code is sent as an empty string, so the detail page always gets a
            // two-item array of code and trade number.
            GameEntry.UI.OpenUIForm(UIFormId.CashOutDetailPage, new string[] {merchant_code ?? "" , cashOutRecordItem.OutTradeNo});
        }

        public void SureChoice()
        {
            // Sends the filtered query before clearing the list; the clear runs synchronously
            // here, so it takes effect before the reply arrives on the event. End is reset so the
            // new result set pages on.
            m_Page = 1;
            Model.End = false;
            SendMessage();
            Model.ChoicePanelActive = false;
            Model.CashOutRecordItem.Clear();
        }

        private void OnValueChange(Vector2 normalizedPosition)
        {
            // Refresh is true while a next-page request is outstanding and End is true after the
            // last page; in either case scrolling sends nothing.
            if (!Model.Refresh&&!Model.End)
            {
                // A negative normalized y means the content has been dragged past its bottom edge.
                if (normalizedPosition.y<0)
                {
                    m_Page++;
                    SendMessage();
                    Model.Refresh = true;

                }
            }
        }

        void SendMessage()
        {
            Dictionary<string, object> formData = new Dictionary<string, object>();
            if (Model.StartTimeUnix != 0)
            {
                // Zero means no bound. Appending "000" turns Unix seconds into milliseconds as
                // text, e.g. 1600000000 becomes "1600000000000".
                formData.Add("start", Model.StartTimeUnix + "000");
            }

            if (Model.EndTimeUnix != 0)
            {
                formData.Add("end", Model.EndTimeUnix + "000");
                
            }

            // Only null skips the trade-number filter; an empty string would still be sent.
            if (Model.SerachOrderID!=null)
            {
                formData.Add("out_trade_no", Model.SerachOrderID);
            }

            formData.Add("page", m_Page);
            if (merchant_code!=null)
            {
                formData.Add("merchant_code", merchant_code);
                // With a merchant code, type 1 asks for the single-withdraw list and any other
                // type asks for the merchant list.
                WebUtility.Post(formData, type == 1 ? "findSingleWithdrawInfo" : "findMerchantWithdrawInfo");
            }
            else
            {
                // Without a merchant code the form carries only the filters and the page.
                WebUtility.Post(formData,   "findUserWithdrawInfo");
            }
           
        }
        void Refresh()
        {
            // Clearing before sending means the rows of the reply start a fresh list instead of
            // extending the old one.
            Model.CashOutRecordItem.Clear();
            m_Page = 1;
            Model.End = false;
            SendMessage();
        }

        protected override void OnClose(bool isShutdown, object userData)
        {
            base.OnClose(isShutdown, userData);
            // Reset so the next opening starts without a merchant unless its userData supplies
            // one.
            merchant_code = null;
            m_ScrollRect.onValueChanged.RemoveListener(OnValueChange);
        }
    }

    /// <summary>
    /// Row for the settlement-account picker, filled by CashOutPage from the selectMyOpenList
    /// reply. Id holds the account_no that is later sent with a withdrawal, while Name is what the
    /// page displays.
    /// </summary>
    public class ChooseAcountItem : ItemContext
    {
        private readonly Property<string> _privateNameProperty = new Property<string>();
        public Property<string> NameProperty => _privateNameProperty;

        public string Name
        {
            get { return _privateNameProperty.GetValue(); }
            set { _privateNameProperty.SetValue(value); }
        }

        private readonly Property<string> _privateIdProperty = new Property<string>();
        public Property<string> IdProperty => _privateIdProperty;

        public string Id
        {
            get { return _privateIdProperty.GetValue(); }
            set { _privateIdProperty.SetValue(value); }
        }

        private readonly Property<string> _privatebankAcctNoProperty = new Property<string>();
        public Property<string> bankAcctNoProperty => _privatebankAcctNoProperty;

        public string bankAcctNo
        {
            get { return _privatebankAcctNoProperty.GetValue(); }
            set { _privatebankAcctNoProperty.SetValue(value); }
        }

        private readonly Property<string> _privatebankNameProperty = new Property<string>();
        public Property<string> bankNameProperty => _privatebankNameProperty;

        public string bankName
        {
            get { return _privatebankNameProperty.GetValue(); }
            set { _privatebankNameProperty.SetValue(value); }
        }

        private readonly Property<string> _privatemerchantTypesProperty = new Property<string>();
        public Property<string> merchantTypesProperty => _privatemerchantTypesProperty;

        public string merchantTypes
        {
            get { return _privatemerchantTypesProperty.GetValue(); }
            set { _privatemerchantTypesProperty.SetValue(value); }
        }
    }
}
