/*
 * Shows one withdrawal record. OnOpen expects a string array holding a merchant code and a trade
 * number, and posts a query for it. An exactly empty merchant code picks the user query; otherwise
 * it is the merchant query with the code added. When a response tagged with one of the withdrawal
 * queries returns the success code, the handler copies the first entry of its data array into the
 * model as display text: the date, the bank with the account number, a state, the trade number,
 * the amount and a payee line. The model keeps each value in a Property holder paired with a plain
 * accessor, and GetBack closes the page.
 */
using System.Collections.Generic;
using GameFramework;
using GameFramework.Event;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine.Networking;
using UnityGameFramework.Runtime;

namespace StarForce
{
    public class CashOutDetailPageModel : UGuiFormModel<CashOutDetailPage, CashOutDetailPageModel>
    {
        /// <summary>
        /// Each field backs a pair of members below: XxxProperty hands out the holder itself, and
        /// Xxx reads and writes its value through GetValue and SetValue.
        /// </summary>
        private readonly Property<string> _privateCashOutTipsProperty = new Property<string>();
        private readonly Property<string> _privateMoneyProperty = new Property<string>();
        private readonly Property<string> _privateWillCashOutTimeProperty = new Property<string>();
        private readonly Property<string> _privateSueccssMoneyProperty = new Property<string>();
        private readonly Property<bool> _privateBankIngActiveProperty = new Property<bool>();
        private readonly Property<bool> _privateAcountedActiveProperty = new Property<bool>();
        private readonly Property<bool> _privateCashOutStateProperty = new Property<bool>();
        private readonly Property<string> _privateServiceMoneyProperty = new Property<string>();
        private readonly Property<string> _privateCashOutBankProperty = new Property<string>();
        private readonly Property<string> _privateCashRegisterProperty = new Property<string>();
        private readonly Property<string> _privatedateProperty = new Property<string>();
        private readonly Property<string> _privateamountProperty = new Property<string>();
        private readonly Property<string> _privatefeesProperty = new Property<string>();
        private readonly Property<string> _privateout_trade_noProperty = new Property<string>();
        private readonly Property<string> _privatebank_nameProperty = new Property<string>();
        private readonly Property<string> _privatenameProperty = new Property<string>();
        private readonly Property<string> _privatebank_acct_noProperty = new Property<string>();
        private readonly Property<string> _privatefailure_msgProperty = new Property<string>();
        /// <summary>
        /// The only int value of the model; it reads 0 until a successful response sets it.
        /// </summary>
        private readonly Property<int> _privateStateProperty = new Property<int>();
        public Property<string> CashOutTipsProperty
        {
            get
            {
                return _privateCashOutTipsProperty;
            }
        }
        public string CashOutTips
        {
            get
            {
                return _privateCashOutTipsProperty.GetValue();
            }
            set
            {
                _privateCashOutTipsProperty.SetValue(value);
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

        public Property<string> WillCashOutTimeProperty
        {
            get
            {
                return _privateWillCashOutTimeProperty;
            }
        }
        public string WillCashOutTime
        {
            get
            {
                return _privateWillCashOutTimeProperty.GetValue();
            }
            set
            {
                _privateWillCashOutTimeProperty.SetValue(value);
            }
        }


        public Property<string> SueccssMoneyProperty
        {
            get
            {
                return _privateSueccssMoneyProperty;
            }
        }
        public string SueccssMoney
        {
            get
            {
                return _privateSueccssMoneyProperty.GetValue();
            }
            set
            {
                _privateSueccssMoneyProperty.SetValue(value);
            }
        }


        public Property<bool> BankIngActiveProperty
        {
            get
            {
                return _privateBankIngActiveProperty;
            }
        }
        public bool BankIngActive
        {
            get
            {
                return _privateBankIngActiveProperty.GetValue();
            }
            set
            {
                _privateBankIngActiveProperty.SetValue(value);
            }
        }


        public Property<bool> AcountedActiveProperty
        {
            get
            {
                return _privateAcountedActiveProperty;
            }
        }
        public bool AcountedActive
        {
            get
            {
                return _privateAcountedActiveProperty.GetValue();
            }
            set
            {
                _privateAcountedActiveProperty.SetValue(value);
            }
        }


        public Property<bool> CashOutStateProperty
        {
            get
            {
                return _privateCashOutStateProperty;
            }
        }
        public bool CashOutState
        {
            get
            {
                return _privateCashOutStateProperty.GetValue();
            }
            set
            {
                _privateCashOutStateProperty.SetValue(value);
            }
        }


        public Property<string> ServiceMoneyProperty
        {
            get
            {
                return _privateServiceMoneyProperty;
            }
        }
        public string ServiceMoney
        {
            get
            {
                return _privateServiceMoneyProperty.GetValue();
            }
            set
            {
                _privateServiceMoneyProperty.SetValue(value);
            }
        }


        public Property<string> CashOutBankProperty
        {
            get
            {
                return _privateCashOutBankProperty;
            }
        }
        public string CashOutBank
        {
            get
            {
                return _privateCashOutBankProperty.GetValue();
            }
            set
            {
                _privateCashOutBankProperty.SetValue(value);
            }
        }

        public Property<string> CashRegisterProperty
        {
            get
            {
                return _privateCashRegisterProperty;
            }
        }
        public string CashRegister
        {
            get
            {
                return _privateCashRegisterProperty.GetValue();
            }
            set
            {
                _privateCashRegisterProperty.SetValue(value);
            }
        }
        /// <summary>
        /// Closes through OnTapClose, inherited from the model base type.
        /// </summary>
        public void GetBack()
        {
            OnTapClose();
        }
        public void OpenChoicePanel()
        {
        }
        public void CloseChoicePanel()
        {
        }
        public void OpenChioseTime()
        {
        }
        public void CloseChioseTime()
        {
        }

        /// <summary>
        /// Set from the response date: the date part in yyyy-M-d with no leading zeros on month or
        /// day, a space, then the 24-hour time as HH:mm:ss.
        /// </summary>
        public Property<string> dateProperty
        {
            get
            {
                return _privatedateProperty;
            }
        }
        public string date
        {
            get
            {
                return _privatedateProperty.GetValue();
            }
            set
            {
                _privatedateProperty.SetValue(value);
            }
        }
        /// <summary>
        /// Set from the response amount divided by 100, printed with two decimals after a yen sign;
        /// for example an amount of 12345 becomes "¥123.45".
        /// </summary>
        public Property<string> amountProperty
        {
            get
            {
                return _privateamountProperty;
            }
        }
        public string amount
        {
            get
            {
                return _privateamountProperty.GetValue();
            }
            set
            {
                _privateamountProperty.SetValue(value);
            }
        }
        public Property<string> feesProperty
        {
            get
            {
                return _privatefeesProperty;
            }
        }
        public string fees
        {
            get
            {
                return _privatefeesProperty.GetValue();
            }
            set
            {
                _privatefeesProperty.SetValue(value);
            }
        }
        /// <summary>
        /// Copied unchanged from the out_trade_no of the first response entry.
        /// </summary>
        public Property<string> out_trade_noProperty
        {
            get
            {
                return _privateout_trade_noProperty;
            }
        }
        public string out_trade_no
        {
            get
            {
                return _privateout_trade_noProperty.GetValue();
            }
            set
            {
                _privateout_trade_noProperty.SetValue(value);
            }
        }
        public Property<string> bank_nameProperty
        {
            get
            {
                return _privatebank_nameProperty;
            }
        }
        public string bank_name
        {
            get
            {
                return _privatebank_nameProperty.GetValue();
            }
            set
            {
                _privatebank_nameProperty.SetValue(value);
            }
        }
        /// <summary>
        /// The response name placed inside a fixed label, not the bare name.
        /// </summary>
        public Property<string> nameProperty
        {
            get
            {
                return _privatenameProperty;
            }
        }
        public string name
        {
            get
            {
                return _privatenameProperty.GetValue();
            }
            set
            {
                _privatenameProperty.SetValue(value);
            }
        }
        /// <summary>
        /// Holds the bank name followed by the account number in parentheses; for example bank
        /// "ABC" and number "1234" give "ABC(1234)".
        /// </summary>
        public Property<string> bank_acct_noProperty
        {
            get
            {
                return _privatebank_acct_noProperty;
            }
        }
        public string bank_acct_no
        {
            get
            {
                return _privatebank_acct_noProperty.GetValue();
            }
            set
            {
                _privatebank_acct_noProperty.SetValue(value);
            }
        }
        public Property<string> failure_msgProperty
        {
            get
            {
                return _privatefailure_msgProperty;
            }
        }
        public string failure_msg
        {
            get
            {
                return _privatefailure_msgProperty.GetValue();
            }
            set
            {
                _privatefailure_msgProperty.SetValue(value);
            }
        }
        /// <summary>
        /// Set by OnWebRequestSuccess. An empty state becomes 0, and a 2 is also turned into 0, so
        /// the view sees both as the same value.
        /// </summary>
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
    }
    public class CashOutDetailPage : UGuiFormPage<CashOutDetailPage, CashOutDetailPageModel>
    {
        protected override void OnOpen(object userData)
        {
            base.OnOpen(userData);
            // userData must not be null, since GetType is called on it. Any value other than a
            // string array skips the query but still subscribes the handler.
            if (userData.GetType() == typeof(string[]))
            {
                // list[0] is the merchant code and list[1] the trade number, so the array needs at
                // least two entries.
                string[] list = userData as string[];
                Dictionary<string, object> param = new Dictionary<string, object>();
                param.Add("out_trade_no", list[1]);
                param.Add("page", 0);
                // Only an exactly empty merchant code chooses the user query; a null entry goes to
                // the merchant branch.
                if (list[0] == "")
                {
                    WebUtility.Post(param, "findUserWithdrawInfo", false);
                }
                else
                {
                    param.Add("merchant_code", list[0]);
                    WebUtility.Post(param, "findMerchantWithdrawInfo", false);
                }
            }

            // The handler receives success events for every web request, so it filters by the tag
            // passed to WebUtility.Post.
            GameEntry.Event.Subscribe(WebRequestSuccessEventArgs.EventId, OnWebRequestSuccess);
        }


        protected override void OnClose(bool isShutdown, object userData)
        {
            base.OnClose(isShutdown, userData);
            GameEntry.Event.Unsubscribe(WebRequestSuccessEventArgs.EventId, OnWebRequestSuccess);
        }

        private void OnWebRequestSuccess(object sender, GameEventArgs e)
        {
            WebRequestSuccessEventArgs ne = (WebRequestSuccessEventArgs)e;
            // findServiceWithdrawInfo is accepted too, although OnOpen here posts only the other
            // two.
            if (ne.UserData.ToString() == "findMerchantWithdrawInfo" || ne.UserData.ToString() == "findServiceWithdrawInfo" || ne.UserData.ToString() == "findUserWithdrawInfo")
            {
                // The response bytes are turned into text and parsed; a body that is not a JSON
                // object makes the cast throw.
                JObject jsonObj = (JObject)JsonConvert.DeserializeObject(Utility.Converter.GetString(ne.GetWebResponseBytes()));
                // On any other code the model keeps its earlier values and no message is shown.
                if ((int)jsonObj["code"] == Constant.request_success)
                {
                    // Only the first element of data is read; an empty array throws here.
                    System.DateTime datetime = DateUtility.StampToDateTime(jsonObj["data"][0]["date"].ToString());
                    Model.date = Utility.Text.Format("{0} {1}", datetime.ToString("yyyy-M-d"), datetime.ToString("HH:mm:ss"));
                    Model.bank_acct_no = Utility.Text.Format("{0}({1})", jsonObj["data"][0]["bank_name"].ToString(), jsonObj["data"][0]["bank_acct_no"].ToString());
                    string state = jsonObj["data"][0]["state"].ToString();
                    // Example: state "" gives 0, "2" becomes 0 after the next check, and "1" stays
                    // 1. Text that is not a number makes int.Parse throw.
                    Model.State = state == "" ? 0 : int.Parse(state);
                    if (Model.State == 2)
                    {
                        Model.State = 0;
                    }
                    Model.out_trade_no = jsonObj["data"][0]["out_trade_no"].ToString();
                    Model.amount = Utility.Text.Format("¥{0:f2}", (float)jsonObj["data"][0]["amount"] / 100f);
                    Model.name= Utility.Text.Format("提现到--{0}账户", jsonObj["data"][0]["name"]);

                }
            }
        }
    }
}
