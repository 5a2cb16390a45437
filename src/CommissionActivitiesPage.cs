/*
 * Shows a merchant's reward figures: a list of amount and rate rows, and a calendar of per-day or
 * per-month amounts with a total. OnOpen hands the merchant code to the calendar, refreshes it and
 * posts a selectRateList request; the shared success handler fills the model from a selectRateList
 * or selectFreesList reply, matched by tag. Raw integer amounts become display text by dividing by
 * 100. ChangeTypeEvent switches IsDay, and both handlers are removed in OnClose.
 */
using GameFramework;
using GameFramework.Event;
using GameFramework.Localization;
using LitJson;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityGameFramework.Runtime;
using Utility = GameFramework.Utility;

namespace StarForce
{
    /// <summary>
    /// One row of the rate list; both values are display strings already formatted by the page.
    /// </summary>
    public class RateItem : ItemContext
    {
        private readonly Property<string> _privateamountProperty = new Property<string>();
        public Property<string> amountProperty => _privateamountProperty;

        public string amount
        {
            get { return _privateamountProperty.GetValue(); }
            set { _privateamountProperty.SetValue(value); }
        }

        private readonly Property<string> _privaterateProperty = new Property<string>();
        public Property<string> rateProperty => _privaterateProperty;

        public string rate
        {
            get { return _privaterateProperty.GetValue(); }
            set { _privaterateProperty.SetValue(value); }
        }

    }


    /// <summary>
    /// 活动赏金
    /// </summary>
    public class CommissionActivitiesPageModel : UGuiFormModel<CommissionActivitiesPage, CommissionActivitiesPageModel>
    {
        /// <summary>
        /// Cleared before each refill, so a new selectRateList reply replaces the rows instead of
        /// adding to them.
        /// </summary>
        private readonly Collection<RateItem> _privateRateItemCollection = new Collection<RateItem>();
        public Collection<RateItem> RateItem => _privateRateItemCollection;

        private readonly Property<bool> _privateredPointProperty = new Property<bool>();
        public Property<bool> redPointProperty => _privateredPointProperty;

        public bool redPoint
        {
            get { return _privateredPointProperty.GetValue(); }
            set { _privateredPointProperty.SetValue(value); }
        }

        private readonly Property<string> _privateMoneyProperty = new Property<string>();
        public Property<string> MoneyProperty => _privateMoneyProperty;

        public string Money
        {
            get { return _privateMoneyProperty.GetValue(); }
            set { _privateMoneyProperty.SetValue(value); }
        }

        /// <summary>
        /// Set to 1 when the last selectFreesList reply held month entries, 0 when it held day
        /// entries or was empty.
        /// </summary>
        private readonly Property<int> _privateMoneyTypeProperty = new Property<int>();
        public Property<int> MoneyTypeProperty => _privateMoneyTypeProperty;

        public int MoneyType
        {
            get { return _privateMoneyTypeProperty.GetValue(); }
            set { _privateMoneyTypeProperty.SetValue(value); }
        }

        private readonly Property<bool> _privateIsDayProperty = new Property<bool>();
        public Property<bool> IsDayProperty => _privateIsDayProperty;

        public bool IsDay
        {
            get { return _privateIsDayProperty.GetValue(); }
            set { _privateIsDayProperty.SetValue(value); }
        }
        public void Message()
        {
            Page.Message();
        }
    }


    public class CommissionActivitiesPage : UGuiFormPage<CommissionActivitiesPage, CommissionActivitiesPageModel>
    {
        string merchant_code;

        [SerializeField]
        private SpringGUI.Calendar m_Calendar;
        [SerializeField]
        private RectTransform m_RectTransform;

        protected override void OnOpen(object userData)
        {
            base.OnOpen(userData);

            // With null userData the field keeps its previous value; a non-string userData sets it
            // to null.
            if (userData != null)
            {
                merchant_code = userData as string;
            }

            if (m_Calendar != null)
            {
                m_Calendar.merchant_code = merchant_code;
                m_Calendar.Refresh(true);
            }

            Dictionary<string, object> _params = new Dictionary<string, object>();

            // The request carries type 2 and the merchant code; its reply is recognised by the
            // selectRateList tag.
            _params.Add("type", 2);
            _params.Add("merchant_code", merchant_code);

            WebUtility.Post(_params, "selectRateList");

            Model.IsDay = true;


            GameEntry.Event.Subscribe(WebRequestSuccessEventArgs.EventId, OnWebRequestSuccess);
            GameEntry.Event.Subscribe(ChangeTypeEvent.EventId, OnChangeType);
        }

        protected override void OnClose(bool isShutdown, object userData)
        {
            base.OnClose(isShutdown, userData);

            GameEntry.Event.Unsubscribe(WebRequestSuccessEventArgs.EventId, OnWebRequestSuccess);
            GameEntry.Event.Unsubscribe(ChangeTypeEvent.EventId, OnChangeType);
        }

        private void OnChangeType(object sender, GameEventArgs e)
        {
            ChangeTypeEvent ne = e as ChangeTypeEvent;
            if (ne == null)
            {
                return;
            }
            Model.IsDay = ne.Type;
        }

        private void OnWebRequestSuccess(object sender, GameEventArgs e)
        {
            WebRequestSuccessEventArgs ne = (WebRequestSuccessEventArgs)e;

            if (ne.UserData.ToString() == "selectRateList")
            {
                JObject value = (JObject)JsonConvert.DeserializeObject(Utility.Converter.GetString(ne.GetWebResponseBytes()));

                if ((int)value["code"] == Constant.request_success)
                {
                    Model.redPoint = (bool)value["data"]["redPoint"];
                    Model.RateItem.Clear();
                    for (int i = 0; i < value["data"]["list"].Count(); i++)
                    {
                        // Amount goes through Money and rate is shown to one decimal, so amount
                        // 5000 and rate 12.34 give 50.00 and 12.3.
                        RateItem _item = new RateItem() { amount = Money(value["data"]["list"][i]["amount"].ToString()), rate = ((float)value["data"]["list"][i]["rate"]).ToString("f1") };
                        Model.RateItem.Add(_item);
                    }

                    // Rebuilds the layout under m_RectTransform right away, so the container fits
                    // the new rows in this frame.
                    LayoutRebuilder.ForceRebuildLayoutImmediate(m_RectTransform);
                }

            }

            if (ne.UserData.ToString() == "selectFreesList")
            {
                JObject value = (JObject)JsonConvert.DeserializeObject(Utility.Converter.GetString(ne.GetWebResponseBytes()));

                if ((int)value["code"] == Constant.request_success)
                {
                    float _money = 0;

                    // The first entry decides the mode: a months key means monthly data, and
                    // anything else, including an empty array, is read as daily data through the
                    // days key.
                    if (value["data"].Any() && ((JObject)value["data"][0]).TryGetValue("months", out _))
                    {
                        Model.MoneyType = 1;

                        m_Calendar.m_Month.Clear();

                        for (int i = 0; i < value["data"].Count(); i++)
                        {
                            m_Calendar.m_Month.Add(value["data"][i]["months"].ToString(), Money(value["data"][i]["amount"].ToString()));
                            // The total is summed from the raw integers, not from the formatted
                            // strings in the calendar table.
                            _money += (int)value["data"][i]["amount"];
                        }
                    }
                    else
                    {
                        Model.MoneyType = 0;

                        m_Calendar.m_Day.Clear();

                        for (int i = 0; i < value["data"].Count(); i++)
                        {
                            m_Calendar.m_Day.Add(value["data"][i]["days"].ToString(), Money(value["data"][i]["amount"].ToString()));
                            _money += (int)value["data"][i]["amount"];
                        }
                    }                    

                    // Divides the raw sum by 100, so entries 150 and 250 give 400 and show 4.00;
                    // unlike Money, a zero total shows as 0.00.
                    Model.Money = (_money/100).ToString("f2");
                    m_Calendar.Refresh(false);
                }
            }
        }

        /// <summary>
        /// Turns raw integer text into display text: 0 stays "0", and any other value is divided by
        /// 100 to two decimals, so "1250" becomes "12.50". int.Parse throws on text that is not a
        /// whole number.
        /// </summary>
        private string Money(string old)
        {
            int num = int.Parse(old);
            if (num == 0)
            {
                return num.ToString();
            }
            return (num / 100f).ToString("f2");
        }

        public void Message()
        {
            // Passes on the merchant code this page was opened with.
            GameEntry.UI.OpenUIForm(UIFormId.MessageListPage, merchant_code);
        }
    }
}
