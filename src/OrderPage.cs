/*
 * Shows a month-by-month income list for a chosen date range and opens a cash-out form for a
 * tapped row. OrderPageModel holds the bound values and passes button actions on to the page. The
 * page keeps the two request stamps, m_StartTime and m_EndTime, apart from the month text that is
 * shown. On open it sets a range from one month ago to now, posts a search named
 * findUserPromoteInfo, and subscribes to web replies and refresh events. Replies with that name
 * rebuild OrderItemList and the AllIncome total, and a picked date only takes effect on the next
 * Search.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameFramework;
using GameFramework.Event;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityGameFramework.Runtime;
using WebRequestFailureEventArgs = UnityGameFramework.Runtime.WebRequestFailureEventArgs;

namespace StarForce
{
    public class OrderPageModel : UGuiFormModel<OrderPage, OrderPageModel>
    {
        /// <summary>
        /// Rows of the income list. OrderPage.OnWebRequestSuccess rebuilds them and the page
        /// empties them when it closes.
        /// </summary>
        private readonly Collection<OrderItem> _privateOrderItemListCollection = new Collection<OrderItem>();
        public Collection<OrderItem> OrderItemList
        {
            get { return _privateOrderItemListCollection; }
        }
        
        private readonly Property<string> _privateStartTimeProperty = new Property<string>();
        public Property<string> StartTimeProperty
        {
            get { return _privateStartTimeProperty; }
        }

        public string StartTime
        {
            get { return _privateStartTimeProperty.GetValue(); }
            set { _privateStartTimeProperty.SetValue(value); }
        }

        private readonly Property<string> _privateEndTimeProperty = new Property<string>();
        public Property<string> EndTimeProperty
        {
            get { return _privateEndTimeProperty; }
        }

        public string EndTime
        {
            get { return _privateEndTimeProperty.GetValue(); }
            set { _privateEndTimeProperty.SetValue(value); }
        }
        
        /// <summary>
        /// Tells OrderPage.ChooseDate which bound the picker result goes to: true means the start,
        /// false means the end.
        /// </summary>
        private readonly Property<bool> _privateIsClickStartTimeProperty = new Property<bool>();
        public Property<bool> IsClickStartTimeProperty
        {
            get { return _privateIsClickStartTimeProperty; }
        }

        public bool IsClickStartTime
        {
            get { return _privateIsClickStartTimeProperty.GetValue(); }
            set { _privateIsClickStartTimeProperty.SetValue(value); }
        }
        
        private readonly Property<string> _privateAllIncomeProperty = new Property<string>();
        public Property<string> AllIncomeProperty
        {
            get { return _privateAllIncomeProperty; }
        }

        public string AllIncome
        {
            get { return _privateAllIncomeProperty.GetValue(); }
            set { _privateAllIncomeProperty.SetValue(value); }
        }
        
        /// <summary>
        /// Shows or hides the date picker. Both open methods set it, and ChooseDate or
        /// CloseChooseDate clears it.
        /// </summary>
        private readonly Property<bool> _privateTimeActiveProperty = new Property<bool>();
        public Property<bool> TimeActiveProperty
        {
            get { return _privateTimeActiveProperty; }
        }

        public bool TimeActive
        {
            get { return _privateTimeActiveProperty.GetValue(); }
            set { _privateTimeActiveProperty.SetValue(value); }
        }

       

        /// <summary>
        /// Posts a search with the stamps already stored in the page, since picking a date alone
        /// sends no request.
        /// </summary>
        public void Search()
        {
            Page.Search();
        }

        public void StartOpenChooseDate()
        {
            IsClickStartTime = true;
            TimeActive = true;
        }
        public void EndOpemChooseDate()
        {
            IsClickStartTime = false;
            TimeActive = true;
        }
        public void ChooseDate()
        {
            Page.ChooseDate();
        }
        /// <summary>
        /// Hides the picker without touching the stored stamp or the shown text, so the earlier
        /// bound stays in force.
        /// </summary>
        public void CloseChooseDate()
        {
            TimeActive = false;
        }
    }

    public class OrderPage : UGuiFormPage<OrderPage, OrderPageModel>
    {

        /// <summary>
        /// Request bounds that Search sends. The Model's StartTime and EndTime hold only the
        /// year-month text that is shown.
        /// </summary>
        private string m_StartTime;
        private string m_EndTime;
        protected override void OnOpen(object userData)
        {
            base.OnOpen(userData);
            Model.TimeActive = false;
            // The default range runs from one month back to now. The shown text is built as
            // Year-Month with no zero padding, so the third month shows as -3 rather than -03.
            var now = System.DateTime.Now.AddMonths(-1);
            m_StartTime = DateUtility.GetDateStamp(now);
            m_EndTime = DateUtility.GetNowDateStamp();
            Model.StartTime = now.Year + "-" + now.Month;
            Model.EndTime = DateUtility.GetNowDate().Year+ "-" +
                            DateUtility.GetNowDate().Month;
            Search();
            GameEntry.Event.Subscribe(WebRequestSuccessEventArgs.EventId, OnWebRequestSuccess);
            GameEntry.Event.Subscribe(RefreshEventArgs.EventId, OnRefresh);
        }

        protected override void OnClose(bool isShutdown, object userData)
        {
            base.OnClose(isShutdown, userData);
            // Emptied on close so that a later open does not show the old range's rows before its
            // own reply fills the list.
            Model.OrderItemList.Clear();
            GameEntry.Event.Unsubscribe(WebRequestSuccessEventArgs.EventId, OnWebRequestSuccess);
            GameEntry.Event.Unsubscribe(RefreshEventArgs.EventId, OnRefresh);
        }

        private void OnRefresh(object sender, GameEventArgs e)
        {
            Search();
        }

        private void OnWebRequestSuccess(object sender, GameEventArgs e)
        {
            WebRequestSuccessEventArgs resultData = (WebRequestSuccessEventArgs)e;
            var json = WebUtility.GetResponseJson(resultData.GetWebResponseBytes());
            // Only replies to findUserPromoteInfo are handled. The list is cleared before the code
            // is checked, so a failed reply leaves it empty and shows the server message.
            if (resultData.UserData.ToString() == "findUserPromoteInfo")
            {
                Model.OrderItemList.Clear();
                if ((int) json["code"] == Constant.request_success)
                {
                    // Sum of every row's amount divided by 100. A row of 1250 adds 12.5 and shows
                    // as ￥12.5, because {0} uses no fixed number of decimals.
                    float allincome = 0;
                    for (int i = 0; i < json["data"].Count(); i++)
                    {
                        var item = Model.OrderItemList.GetOrAddItem(i);
                        allincome += ((float) json["data"][i]["amount"] / 100);
                        item.Money = Utility.Text.Format("￥{0}", (float) json["data"][i]["amount"] / 100);
                        DateTime dateTime = DateUtility.StampToLocalDateTime(json["data"][i]["date"].ToString());
                        item.Time = Utility.Text.Format("{0}年{1}月", dateTime.Year, dateTime.Month);
                        item.DateStr = json["data"][i]["date"].ToString();
                        // A row can be withdrawn only when is_withdraw is 0, and any other value
                        // turns CanTiXian off.
                        if ((int) json["data"][i]["is_withdraw"] == 0)
                        {
                            item.CanTiXian = true;
                        }
                        else
                        {
                            item.CanTiXian = false;
                        }

                        //收益
                        item.OnItemClick -= ToInCome;
                        // Removing before adding stops the item from gaining a second ToInCome
                        // handler when it already had one.
                        item.OnItemClick += ToInCome;
                    }

                    Model.AllIncome = Utility.Text.Format("￥{0}", allincome);
                }
                else
                {
                    GameEntry.UI.OpenTipPage(json["message"].ToString(), TipType.Failure);
                }
            }
        }

        private void ToInCome(ItemContext obj)
        {
            OrderItem item = (OrderItem)obj;
            // Hands the row's raw date string from the reply to the cash-out form as its open
            // data.
            GameEntry.UI.OpenUIForm(UIFormId.ExtensionCashOutPage,item.DateStr);
        }

        public void ChooseDate()
        {
            // A picker time whose formatted year starts with 000, such as DateTime's default
            // value, is treated as unset and replaced by today in the shown text.
            string time = DatePickerGroup._selectTime.ToString("yyyy-MM-dd");
            if (DatePickerGroup._selectTime.ToString("yyyy-MM-dd").Substring(0, 3) == "000")
            {
                time = System.DateTime.Now.ToString("yyyy-MM-dd");
            }

            Model.TimeActive = false;
            // Substring(0, 7) of a yyyy-MM-dd string keeps yyyy-MM for display. The stamp for
            // Search is still taken from DatePickerGroup._selectTime.
            if (Model.IsClickStartTime)
            {
                Model.StartTime = time.Substring(0, 7);

                m_StartTime = DateUtility.GetDateStamp(DatePickerGroup._selectTime);
            }
            else
            {
                Model.EndTime = time.Substring(0, 7);
                m_EndTime = DateUtility.GetDateStamp(DatePickerGroup._selectTime);
            }
        }

        public void Search()
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            // Appending 000 to the decimal stamp multiplies it by 1000, so 1700000000 is sent as
            // 1700000000000.
            dic.Add("start", m_StartTime+"000");
            dic.Add("end", m_EndTime + "000");
            WebUtility.Post(dic, "findUserPromoteInfo", false);
        }
    }
}
