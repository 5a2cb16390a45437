using GameFramework;
using GameFramework.Event;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using UnityGameFramework.Runtime;

namespace StarForce
{
    /// <summary>
    /// One row in the withdrawal list; OutTradeNo is kept for opening that record's detail.
    /// </summary>
    public class CashOutRecordItem : ItemContext
    {
        private readonly Property<string> _privateNameProperty = new Property<string>();
        private readonly Property<string> _privateTimeProperty = new Property<string>();
        private readonly Property<string> _privateMoneyProperty = new Property<string>();
        private string out_trade_no;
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
        public Property<string> TimeProperty
        {
            get
            {
                return _privateTimeProperty;
            }
        }
        public string Time
        {
            get
            {
                return _privateTimeProperty.GetValue();
            }
            set
            {
                _privateTimeProperty.SetValue(value);
            }
        }
        public Property<string> MoneyProperty
        {
            get
            {
                return _privateMoneyProperty;
            }
        }
        public string Money
        {
            get
            {
                return _privateMoneyProperty.GetValue();
            }
            set
            {
                _privateMoneyProperty.SetValue(value);
            }
        }

        public string OutTradeNo
        {
            get
            {
                return out_trade_no;
            }
            set
            {
                out_trade_no = value;
            }
        }

    }
    /// <summary>
    /// Filter state for the withdrawal list: date range, status and search text.
    /// </summary>
    public class CashOutOrderPageModel : UGuiFormModel<CashOutOrderPage, CashOutOrderPageModel>
    {
        private readonly Property<bool> _privateTimeActiveProperty = new Property<bool>();
        private readonly Property<string> _privateStartTimeValueProperty = new Property<string>();
        private readonly Property<string> _privateEndTimeValueProperty = new Property<string>();
        private readonly Property<long> _privateStartTimeUnixProperty = new Property<long>();
        private readonly Property<long> _privateEndTimeUnixProperty = new Property<long>();
        private readonly Collection<CashOutRecordItem> _privateCashOutRecordItemCollection = new Collection<CashOutRecordItem>();
        private readonly Property<bool> _privateIsHasNallProperty = new Property<bool>();
        private readonly Property<bool> _privateChoicePanelActiveProperty = new Property<bool>();
        private readonly Property<int> _privateTransactionStateProperty = new Property<int>();
        private readonly Property<string> _privateSerachOrderIDProperty = new Property<string>();
        private readonly Property<bool> _privateRefreshProperty = new Property<bool>();
        private readonly Property<bool> _privateEndProperty = new Property<bool>();
        /// <summary>
        /// True while the picker is choosing the start date, false for the end date.
        /// </summary>
        private bool choiceIndex;
        public Property<bool> TimeActiveProperty
        {
            get
            {

                return _privateTimeActiveProperty;
            }
        }
        public bool TimeActive
        {
            get
            {
                return _privateTimeActiveProperty.GetValue();
            }
            set
            {
                _privateTimeActiveProperty.SetValue(value);
            }
        }

        public Property<string> StartTimeValueProperty
        {
            get
            {
                return _privateStartTimeValueProperty;
            }
        }
        public string StartTimeValue
        {
            get
            {
                return _privateStartTimeValueProperty.GetValue();
            }
            set
            {
                _privateStartTimeValueProperty.SetValue(value);
            }
        }
        public Property<string> EndTimeValueProperty
        {
            get
            {
                return _privateEndTimeValueProperty;
            }
        }
        public string EndTimeValue
        {
            get
            {
                return _privateEndTimeValueProperty.GetValue();
            }
            set
            {
                _privateEndTimeValueProperty.SetValue(value);
            }
        }

        public Property<long> StartTimeUnixProperty
        {
            get
            {
                return _privateStartTimeUnixProperty;
            }
        }
        public long StartTimeUnix
        {
            get
            {
                return _privateStartTimeUnixProperty.GetValue();
            }
            set
            {
                _privateStartTimeUnixProperty.SetValue(value);
            }
        }
        public Property<long> EndTimeUnixProperty
        {
            get
            {
                return _privateEndTimeUnixProperty;
            }
        }
        public long EndTimeUnix
        {
            get
            {
                return _privateEndTimeUnixProperty.GetValue();
            }
            set
            {
                _privateEndTimeUnixProperty.SetValue(value);
            }
        }

        public Collection<CashOutRecordItem> CashOutRecordItem
        {
            get
            {
                return _privateCashOutRecordItemCollection;
            }
        }


        public Property<bool> IsHasNallProperty
        {
            get
            {
                return _privateIsHasNallProperty;
            }
        }
        public bool IsHasNall
        {
            get
            {
                return _privateIsHasNallProperty.GetValue();
            }
            set
            {
                _privateIsHasNallProperty.SetValue(value);
            }
        }


        public Property<bool> ChoicePanelActiveProperty
        {
            get
            {
                return _privateChoicePanelActiveProperty;
            }
        }
        public bool ChoicePanelActive
        {
            get
            {
                return _privateChoicePanelActiveProperty.GetValue();
            }
            set
            {
                _privateChoicePanelActiveProperty.SetValue(value);
            }
        }

        public Property<int> TransactionStateProperty
        {
            get
            {
                return _privateTransactionStateProperty;
            }
        }
        public int TransactionState
        {
            get
            {
                return _privateTransactionStateProperty.GetValue();
            }
            set
            {
                _privateTransactionStateProperty.SetValue(value);
            }
        }
        public Property<string> SerachOrderIDProperty
        {
            get
            {
                return _privateSerachOrderIDProperty;
            }
        }
        public string SerachOrderID
        {
            get
            {
                return _privateSerachOrderIDProperty.GetValue();
            }
            set
            {
                _privateSerachOrderIDProperty.SetValue(value);
            }
        }

        public Property<bool> RefreshProperty
        {
            get
            {
                return _privateRefreshProperty;
            }
        }
        public bool Refresh
        {
            get
            {
                return _privateRefreshProperty.GetValue();
            }
            set
            {
                _privateRefreshProperty.SetValue(value);
            }
        }
        public Property<bool> EndProperty
        {
            get
            {
                return _privateEndProperty;
            }
        }
        public bool End
        {
            get
            {
                return _privateEndProperty.GetValue();
            }
            set
            {
                _privateEndProperty.SetValue(value);
            }
        }
        public void getBack()
        {
            OnTapClose();
        }
        /// <summary>
        /// Cancelling the picker clears only the date that was being chosen.
        /// </summary>
        public void CloseChoiceTime()
        {
            TimeActive = false;
            if (choiceIndex)
            {
                StartTimeValue = string.Empty;
            }
            else
            {
                EndTimeValue = string.Empty;
            }
        }
        public void SureChoiceTime()
        {
            if (choiceIndex)
            {
                StartTimeValue = DatePickerGroup._selectTime.ToString("yyyy-MM-dd");
                StartTimeUnix = TimeUtility.StampToUnix(DatePickerGroup._selectTime);
                // A year starting "000" means the picker gave no real date, so today is used.
                if (DatePickerGroup._selectTime.ToString("yyyy-MM-dd").Substring(0, 3) == "000")
                {
                    StartTimeValue = System.DateTime.Now.ToString("yyyy-MM-dd");
                    StartTimeUnix = TimeUtility.StampToUnix(System.DateTime.Now);
                }
            }
            else
            {
                EndTimeValue = DatePickerGroup._selectTime.ToString("yyyy-MM-dd");
                EndTimeUnix = TimeUtility.StampToUnix(DatePickerGroup._selectTime);
                if (DatePickerGroup._selectTime.ToString("yyyy-MM-dd").Substring(0, 3) == "000")
                {
                    EndTimeValue = System.DateTime.Now.ToString("yyyy-MM-dd");
                    EndTimeUnix = TimeUtility.StampToUnix(System.DateTime.Now);
                }
            }
            TimeActive = false;

        }
        public void StartTime()
        {
            TimeActive = true;
            choiceIndex = true;
        }
        public void EndTime()
        {
            TimeActive = true;
            choiceIndex = false;
        }
        public void OpenChoicePanel()
        {
            ChoicePanelActive = true;
        }
        public void CloseChoicePanel()
        {
            ChoicePanelActive = false;
        }
        /// <summary>
        /// Status codes sent as "state": 0 success, 9 in progress, 1 failed.
        /// </summary>
        public void ChoiseTransactionSuccess()
        {
            TransactionState = 0;
        }
        public void ChoiseTransactionWait()
        {
            TransactionState = 9;
        }
        public void ChoiceTransactionFail()
        {
            TransactionState = 1;
        }
        public void SureChoice()
        {
            Page.SureChoice();
        }
        /// <summary>
        /// Restores the default status 0; the Unix bounds are not cleared here.
        /// </summary>
        public void ReastChioce()
        {
            EndTimeValue = string.Empty;
            StartTimeValue = string.Empty;
            TransactionState = 0;
            SerachOrderID = null;
        }
        public void SearchOrderNumber()
        {
            Page.SureChoice();
        }
    }
    /// <summary>
    /// Lists merchant withdrawals for the chosen range; page is always 0, so only the first page is
    /// requested.
    /// </summary>
    public class CashOutOrderPage : UGuiFormPage<CashOutOrderPage, CashOutOrderPageModel>
    {
        private int page = 0;
        private int size = 10;
        private DateTime userInfoDate;
        private int StartDatan;  //开始天数 
        private int EndDatan;    //结束天数 
        /// <summary>
        /// EndDatan starts at the last day of the current month; for a month of 31 days it is 31.
        /// </summary>
        protected override void OnInit(object userData)
        {
            base.OnInit(userData);
            DateTime now = DateTime.Now;
            DateTime theDate = new DateTime(now.Year, now.Month, 1);
            userInfoDate = theDate.AddMonths(1).AddDays(-1);   //获取当月最后一天
            StartDatan = 1;
            EndDatan = userInfoDate.Day;
        }

        protected override void OnOpen(object userData)
        {
            base.OnOpen(userData);
            GetUserRecord();
            GameEntry.Event.Subscribe(WebRequestSuccessEventArgs.EventId, OnWebRequestSuccess);
            Model.PropertyChanged += PropertyChanged;
        }

        /// <summary>
        /// Picking one end of the range clears the other, so a start and end are never mixed across
        /// picks. The day index is read from "yyyy-MM-dd" at position 8, e.g. "2020-03-07" gives 7.
        /// </summary>
        private void PropertyChanged(object sender, ModelPropertyChangedEventArgs e)
        {
            if (e.PropertyName == "StartTimeUnix")
            {
                if (Model.StartTimeValue != string.Empty)
                {
                    int min = int.Parse(Model.StartTimeValue.Substring(8, 2));
                    StartDatan = min;
                }
                else
                {
                    StartDatan = 1;
                }
                EndDatan = userInfoDate.Day;
                Model.EndTimeValue = string.Empty;
                Model.EndTimeUnix = 0;
            }
            if (e.PropertyName == "EndTimeUnix")
            {
                if (Model.EndTimeValue != string.Empty)
                {
                    int max = int.Parse(Model.EndTimeValue.Substring(8, 2));
                    EndDatan = max;
                }
                else
                {
                    EndDatan = userInfoDate.Day;
                }

                StartDatan = 1;
                Model.StartTimeValue = string.Empty;
                Model.StartTimeUnix = 0;
            }
        }

        private void OnWebRequestSuccess(object sender, GameEventArgs e)
        {
            WebRequestSuccessEventArgs ne = (WebRequestSuccessEventArgs)e;
            if(ne.UserData.ToString() == "findMerchantWithdrawInfo")
            {
                GameEntry.UI.throbber.SetActive(false);
                JObject jarray = (JObject)JsonConvert.DeserializeObject(Utility.Converter.GetString(ne.GetWebResponseBytes()));
                if ((int)jarray["code"] == 200)
                {
                    // A null data array shows the empty state and leaves the old rows in place.
                    SS00[] dewf = JsonConvert.DeserializeObject<SS00[]>(jarray["data"].ToString());
                    if (dewf == null)
                    {
                        Model.IsHasNall = true;
                        return;
                    }
                    Model.IsHasNall = false;
                    // Rows are replaced rather than appended since each query starts again at page
                    // 0.
                    Model.CashOutRecordItem.Clear();
                    for (int i = 0; i < dewf.Length; i++)
                    {
                        CashOutRecordItem item = ReferencePool.Acquire<CashOutRecordItem>();
                        System.DateTime datetime = TimeUtility.StampToDateTime(dewf[i].date.ToString());
                        item.Name = Utility.Text.Format("提现到--{0}账户", dewf[i].name);
                        item.Money = Utility.Text.Format("¥{0}", UiTool.subRiseMoney(dewf[i].amount));
                        item.Time = Utility.Text.Format("{0} {1}", datetime.ToString("yyyy-M-d"), datetime.ToString("HH:mm:ss"));
                        item.OutTradeNo = dewf[i].out_trade_no;
                        Model.CashOutRecordItem.Add(item);
                    }
                }
                if ((int)jarray["code"] == 400)
                {
                    GameEntry.UI.OpenTipPage(Utility.Converter.GetString(ne.GetWebResponseBytes()), TipType.Failure);
                }
            }

        }

        #region GetUserRecord
        void GetUserRecord()
        {
            GameEntry.UI.throbber.SetActive(true);
            Model.IsHasNall = false;
            Model.End = false;
            page = 0;
            // Times are in ticks (100 ns), so the default start lies 30 days back:
            // 30*24*3600*1000*10000 ticks.
            long activetime = System.DateTime.UtcNow.Ticks - TimeUtility.getlongtime();
            Dictionary<string, object> pairs = new Dictionary<string, object>
              {
                   {"merchant_code",GlobeUserData.FindUserInfoApi.organization_code },
                    {"start_at", Model.StartTimeUnix==0?activetime - 30L * 24 * 3600L * 1000 * 10000:Model.StartTimeUnix},
                    {"end_at",Model.EndTimeUnix==0?activetime:Model.EndTimeUnix},
                   {"state",Model.TransactionState}, //0:成功,1:失败,9:处理中
                    {"page",0},
               };
            // The signed text must use the same start, end, state and merchant code as the body,
            // keys in alphabetical order, or the server rejects the request.
            string sign = Utility.Text.Format("SIGN_SALT-{{\"end_at\":{0},\"merchant_code\":\"{1}\",\"start_at\":{2},\"state\":{3}}}-{4}", Model.EndTimeUnix == 0 ? activetime : Model.EndTimeUnix, GlobeUserData.FindUserInfoApi.organization_code, Model.StartTimeUnix == 0 ? activetime - 30L * 24 * 3600L * 1000 * 10000 : Model.StartTimeUnix, Model.TransactionState, GlobeUserData.McardLoginApi.data.user_token);
            string key = WebUtility.md5(sign);
            WebUtility.Post(pairs, "findMerchantWithdrawInfo", key);
        }
        #endregion

        #region 查询
        public void SureChoice()
        {
          GetUserRecord();
        }
        #endregion
        protected override void OnClose(bool isShutdown, object userData)
        {
            base.OnClose(isShutdown, userData);
            GameEntry.Event.Unsubscribe(WebRequestSuccessEventArgs.EventId, OnWebRequestSuccess);
            Model.PropertyChanged -= PropertyChanged;
        }

    }
}
