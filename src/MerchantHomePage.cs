/*
 * Shows one merchant's home screen as a model of observable values plus a page that fills them
 * from server replies. OnOpen takes a MerchantMessage, stores the name and code, and posts two
 * queries. OnWebRequestSuccess stays subscribed while the form is open; it picks each reply by its
 * action name, turns amounts into text with Money, and writes the results into the model. The
 * model's command methods only forward to the page. The page then toggles a model flag, posts a
 * request, or opens another form with the merchant code as its data.
 */
using GameFramework;
using GameFramework.Event;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;
using System.Linq;
using UnityGameFramework.Runtime;

namespace StarForce
{
    /// <summary>
    /// 授权商户主页
    /// </summary>
    public class MerchantHomePageModel : UGuiFormModel<MerchantHomePage, MerchantHomePageModel>
    {
        /// <summary>
        /// Set true by ServiceProvider when the provider list is requested, and set false by
        /// CloseMerchant.
        /// </summary>
        private readonly Property<bool> _privateMerchantProperty = new Property<bool>();
        public Property<bool> MerchantProperty
        {
            get { return _privateMerchantProperty; }
        }

        public bool Merchant
        {
            get { return _privateMerchantProperty.GetValue(); }
            set { _privateMerchantProperty.SetValue(value); }
        }
        /// <summary>
        /// Set true by Add and cleared by CloseAdd, or by a SureAdd call whose input passes the
        /// empty check.
        /// </summary>
        private readonly Property<bool> _privateAddMerchantProperty = new Property<bool>();
        public Property<bool> AddMerchantProperty
        {
            get { return _privateAddMerchantProperty; }
        }

        public bool AddMerchant
        {
            get { return _privateAddMerchantProperty.GetValue(); }
            set { _privateAddMerchantProperty.SetValue(value); }
        }
        /// <summary>
        /// Reset to false on each open that carries a MerchantMessage, then taken from the is_owner
        /// field of the selectMerchantInfo reply.
        /// </summary>
        private readonly Property<bool> _privateIsOwnerProperty = new Property<bool>();
        public Property<bool> IsOwnerProperty
        {
            get { return _privateIsOwnerProperty; }
        }

        public bool IsOwner
        {
            get { return _privateIsOwnerProperty.GetValue(); }
            set { _privateIsOwnerProperty.SetValue(value); }
        }
        private readonly Property<string> _privateMerchantNameProperty = new Property<string>();
        public Property<string> MerchantNameProperty
        {
            get { return _privateMerchantNameProperty; }
        }

        public string MerchantName
        {
            get { return _privateMerchantNameProperty.GetValue(); }
            set { _privateMerchantNameProperty.SetValue(value); }
        }
        private readonly Property<string> _privateMerchantCodeProperty = new Property<string>();
        public Property<string> MerchantCodeProperty
        {
            get { return _privateMerchantCodeProperty; }
        }

        public string MerchantCode
        {
            get { return _privateMerchantCodeProperty.GetValue(); }
            set { _privateMerchantCodeProperty.SetValue(value); }
        }
        /// <summary>
        /// The string values from here to MonthProfit, except AddInput, hold amounts already
        /// formatted by Money. They are display text, not numbers, and the reply fields they come
        /// from are read in OnWebRequestSuccess.
        /// </summary>
        private readonly Property<string> _privateSelfCollectionProperty = new Property<string>();
        public Property<string> SelfCollectionProperty
        {
            get { return _privateSelfCollectionProperty; }
        }

        public string SelfCollection
        {
            get { return _privateSelfCollectionProperty.GetValue(); }
            set { _privateSelfCollectionProperty.SetValue(value); }
        }
        private readonly Property<string> _privateSeparateAccountsProperty = new Property<string>();
        public Property<string> SeparateAccountsProperty
        {
            get { return _privateSeparateAccountsProperty; }
        }

        public string SeparateAccounts
        {
            get { return _privateSeparateAccountsProperty.GetValue(); }
            set { _privateSeparateAccountsProperty.SetValue(value); }
        }
        private readonly Property<string> _privateSingleProperty = new Property<string>();
        public Property<string> SingleProperty
        {
            get { return _privateSingleProperty; }
        }

        public string Single
        {
            get { return _privateSingleProperty.GetValue(); }
            set { _privateSingleProperty.SetValue(value); }
        }
        private readonly Property<string> _privateDayProperty = new Property<string>();
        public Property<string> DayProperty
        {
            get { return _privateDayProperty; }
        }

        public string Day
        {
            get { return _privateDayProperty.GetValue(); }
            set { _privateDayProperty.SetValue(value); }
        }
        private readonly Property<string> _privateDaySelfProperty = new Property<string>();
        public Property<string> DaySelfProperty
        {
            get { return _privateDaySelfProperty; }
        }

        public string DaySelf
        {
            get { return _privateDaySelfProperty.GetValue(); }
            set { _privateDaySelfProperty.SetValue(value); }
        }
        /// <summary>
        /// Provider id typed into the add dialog; SureAdd sends it as facilitator_id.
        /// </summary>
        private readonly Property<string> _privateAddInputProperty = new Property<string>();
        public Property<string> AddInputProperty
        {
            get { return _privateAddInputProperty; }
        }

        public string AddInput
        {
            get { return _privateAddInputProperty.GetValue(); }
            set { _privateAddInputProperty.SetValue(value); }
        }
        /// <summary>
        /// Rows of the provider list. The list is cleared and rebuilt on each successful
        /// selectAcquiringList reply, so rows from an older list are never merged in.
        /// </summary>
        private readonly Collection<SerMerchantItem> _privateSerMerchantItemCollection = new Collection<SerMerchantItem>();
        public Collection<SerMerchantItem> SerMerchantItem
        {
            get { return _privateSerMerchantItemCollection; }
        }
        private readonly Property<string> _privateMonthSelfProperty = new Property<string>();
        public Property<string> MonthSelfProperty
        {
            get { return _privateMonthSelfProperty; }
        }

        public string MonthSelf
        {
            get { return _privateMonthSelfProperty.GetValue(); }
            set { _privateMonthSelfProperty.SetValue(value); }
        }
        private readonly Property<string> _privateDayProfitProperty = new Property<string>();
        public Property<string> DayProfitProperty
        {
            get { return _privateDayProfitProperty; }
        }

        public string DayProfit
        {
            get { return _privateDayProfitProperty.GetValue(); }
            set { _privateDayProfitProperty.SetValue(value); }
        }
        private readonly Property<string> _privateMonthProfitProperty = new Property<string>();
        public Property<string> MonthProfitProperty
        {
            get { return _privateMonthProfitProperty; }
        }

        public string MonthProfit
        {
            get { return _privateMonthProfitProperty.GetValue(); }
            set { _privateMonthProfitProperty.SetValue(value); }
        }
        /// <summary>
        /// Both rates are stored as the reply text, unchanged. When a later reply omits t0Rate,
        /// T0Rate keeps its last value, and TRateActive tells which case the latest reply was.
        /// </summary>
        private readonly Property<string> _privateT0RateProperty = new Property<string>();
        public Property<string> T0RateProperty
        {
            get { return _privateT0RateProperty; }
        }

        public string T0Rate
        {
            get { return _privateT0RateProperty.GetValue(); }
            set { _privateT0RateProperty.SetValue(value); }
        }
        private readonly Property<string> _privateT1RateProperty = new Property<string>();
        public Property<string> T1RateProperty
        {
            get { return _privateT1RateProperty; }
        }

        public string T1Rate
        {
            get { return _privateT1RateProperty.GetValue(); }
            set { _privateT1RateProperty.SetValue(value); }
        }
        /// <summary>
        /// True only when the latest successful selectMerchantInfo reply contained a t0Rate key.
        /// MerchantQRCode passes it on in MerchantData.
        /// </summary>
        private readonly Property<bool> _privateTRateActiveProperty = new Property<bool>();
        public Property<bool> TRateActiveProperty
        {
            get { return _privateTRateActiveProperty; }
        }

        public bool TRateActive
        {
            get { return _privateTRateActiveProperty.GetValue(); }
            set { _privateTRateActiveProperty.SetValue(value); }
        }
        /// <summary>
        /// 手动添加service
        /// </summary>
        public void Add()
        {
            // Each command method of the model forwards to the page method of the same name. The
            // exceptions are Profit1 and Profit2, which call Page.Profit with 1 and 2.
            Page.Add();
        }
        /// <summary>
        /// 关闭手动添加service
        /// </summary>
        public void CloseAdd()
        {
            Page.CloseAdd();
        }
        /// <summary>
        /// 添加service
        /// </summary>
        public void SureAdd()
        {
            Page.SureAdd();
        }
        public void CloseMerchant()
        {
            Page.CloseMerchant();
        }
        /// <summary>
        /// 商户切换
        /// </summary>
        public void Swich()
        {
            Page.Swich();
        }
        /// <summary>
        /// 商户设置
        /// </summary>
        public void Setting()
        {
            Page.Setting();
        }
        /// <summary>
        /// 商户提现
        /// </summary>
        public void Withdraw()
        {
            Page.Withdraw();
        }
        public void Profit1()
        {
            Page.Profit(1);
        }
        public void Profit2()
        {
            Page.Profit(2);
        }
        /// <summary>
        /// 商户升级
        /// </summary>
        public void UpgradeLimit()
        {
            Page.UpgradeLimit();
        }
        /// <summary>
        /// 服务商列表
        /// </summary>
        public void ServiceProvider()
        {
            Page.ServiceProvider();
        }
        /// <summary>
        /// 交易记录
        /// </summary>
        public void OrderRecord()
        {
            Page.OrderRecord();
        }
        /// <summary>
        /// 佣金活动
        /// </summary>
        public void CommissionActivities()
        {
            Page.CommissionActivities();
        }
        /// <summary>
        /// 二维码生成
        /// </summary>
        public void MerchantQRCode()
        {
            Page.MerchantQRCode();
        }
    }
    /// <summary>
    /// 授权商户主页
    /// </summary>
    public class MerchantHomePage : UGuiFormPage<MerchantHomePage, MerchantHomePageModel>
    {
        protected override void OnInit(object userData)
        {
            base.OnInit(userData);
        }

        protected override void OnOpen(object userData)
        {
            base.OnOpen(userData);
            // Without a MerchantMessage, the form opens with no name or code and posts no queries,
            // but it still subscribes below.
            if (userData is MerchantMessage)
            {
                MerchantMessage message = (MerchantMessage)userData;
                Model.MerchantName = message.Merchant;
                Model.MerchantCode = message.MerchantCode;
                // One dictionary carries the sign and merchant_code for both queries; the action
                // name is the only difference between the two posts.
                var serializableFields = new Dictionary<string, object>();
                serializableFields.Add("sign", WebUtility.Sign);
                serializableFields.Add("merchant_code", message.MerchantCode);
                Model.IsOwner = false;
                WebUtility.Post(serializableFields, "selectMerchantTotalInfo", false);
                WebUtility.Post(serializableFields, "selectMerchantInfo", false);

            }
            // The handler receives every successful web request raised while the form is open, so
            // each branch filters by action name. OnClose removes this subscription, so opens and
            // closes must come in pairs.
            GameEntry.Event.Subscribe(WebRequestSuccessEventArgs.EventId, OnWebRequestSuccess);
        }

        protected override void OnUpdate(float elapseSeconds, float realElapseSeconds)
        {
            base.OnUpdate(elapseSeconds, realElapseSeconds);
        }

        protected override void OnClose(bool isShutdown, object userData)
        {
            base.OnClose(isShutdown, userData);
            GameEntry.Event.Unsubscribe(WebRequestSuccessEventArgs.EventId, OnWebRequestSuccess);
        }

        /// <summary>
        /// Replies are told apart by UserData, compared with the action names this class posts. A
        /// reply for any other action, such as openAcquiring or insertAcquiringInfo, matches no
        /// branch and changes nothing. Each branch decodes the body to text, parses it as a JSON
        /// object, and writes to the model only when code equals Constant.request_success.
        /// </summary>
        private void OnWebRequestSuccess(object sender, GameEventArgs e)
        {
            WebRequestSuccessEventArgs args = e as WebRequestSuccessEventArgs;
            if (args.UserData.ToString()== "selectMerchantInfo")
            {
                JObject jsonData = (JObject)JsonConvert.DeserializeObject(Utility.Converter.GetString(args.GetWebResponseBytes()));
                if ((int)jsonData["code"] == Constant.request_success)//先判断状态 200成功
                {
                    // is_owner, the four amounts and t1Rate are read without a presence check, so
                    // the reply must contain them; only t0Rate is optional. As an example, a
                    // t0Income of 150000 passes through Money and is stored as 1500.00.
                    Model.IsOwner = (bool)jsonData["data"]["is_owner"];
                    Model.SelfCollection = Money(jsonData["data"]["t0Income"].ToString());
                    Model.SeparateAccounts =Money( jsonData["data"]["t1Income"].ToString());
                    Model.Single = Money(jsonData["data"]["singleCap"].ToString());
                    Model.Day = Money(jsonData["data"]["dayCap"].ToString());
                    // TryGetValue only tests that the key exists; its out value is discarded and
                    // the rate is read again by index.
                    if(((JObject)jsonData["data"]).TryGetValue("t0Rate",out _))
                    {
                        Model.T0Rate = Utility.Text.Format("{0}", jsonData["data"]["t0Rate"].ToString());
                        Model.TRateActive = true;
                    }
                    else
                    {
                        Model.TRateActive = false;
                    }                    
                    Model.T1Rate = Utility.Text.Format("{0}", jsonData["data"]["t1Rate"].ToString() );
                }
            }
            if (args.UserData.ToString() == "selectMerchantTotalInfo")
            {
                JObject jsonData = (JObject)JsonConvert.DeserializeObject(Utility.Converter.GetString(args.GetWebResponseBytes()));
                if ((int)jsonData["code"] == Constant.request_success)//先判断状态 200成功
                {
                    // Today and month figures are split by t0 and t1: t0 goes into DaySelf and
                    // MonthSelf, and t1 goes into DayProfit and MonthProfit.
                    Model.DaySelf = Money(jsonData["data"]["t0TodayIncome"].ToString());
                    Model.MonthSelf = Money(jsonData["data"]["t0MonthIncome"].ToString());
                    Model.DayProfit = Money(jsonData["data"]["t1TodayIncome"].ToString());
                    Model.MonthProfit = Money(jsonData["data"]["t1MonthIncome"].ToString());
                }
            }
            if (args.UserData.ToString() == "selectAcquiringList")
            {
                JObject jsonData = (JObject)JsonConvert.DeserializeObject(Utility.Converter.GetString(args.GetWebResponseBytes()));
                if ((int)jsonData["code"] == Constant.request_success)//先判断状态 200成功
                {
                    Model.SerMerchantItem.Clear();
                    // Count() enumerates the children of data, so for an array it is the element
                    // count, and i walks each element in order. An empty array leaves the list
                    // empty after Clear.
                    for (int i = 0; i < jsonData["data"].Count(); i++)
                    {
                        SerMerchantItem item = new SerMerchantItem();
                        item.Name = jsonData["data"][i]["name"].ToString();
                        item.Money = jsonData["data"][i]["amount"].ToString();
                        item.Id = jsonData["data"][i]["facilitator_id"].ToString();
                        // Only the text "1" marks a provider as open; "0" or any other value reads
                        // as closed.
                        item.FlagActive = jsonData["data"][i]["facilitator_open"].ToString() == "1";
                        // Each new row gets its own subscription to OnClick. Rows from the
                        // previous list are dropped by Clear, not unsubscribed.
                        item.OnItemClick += OnClick;
                        Model.SerMerchantItem.Add(item);
                    }
                }
            }
        }

        /// <summary>
        /// Toggles a provider for this merchant by flipping the row's FlagActive at once, before
        /// the openAcquiring request is sent. No reply branch sets the flag back, so the row shows
        /// the new state whatever the server answers. For example, a row read with facilitator_open
        /// 1 shows off after one click and on after two.
        /// </summary>
        private void OnClick(ItemContext obj)
        {
            SerMerchantItem item = obj as SerMerchantItem;
            Dictionary<string, object> keyValuePairs = new Dictionary<string, object>();
            keyValuePairs.Add("merchant_code",Model.MerchantCode);
            keyValuePairs.Add("facilitator_id",item.Id);
            item.FlagActive = !item.FlagActive;
            WebUtility.Post(keyValuePairs, "openAcquiring", false);
        }

        /// <summary>
        /// Converts an integer amount in hundredths to display text with two decimals: "12345"
        /// gives 123.45, "5" gives 0.05 and "-250" gives -2.50, while "0" returns "0" rather than
        /// 0.00. The input must be an integer string within int range; int.Parse throws
        /// FormatException on text such as "12.5" and OverflowException on larger values. Dividing
        /// by 100m keeps the arithmetic in decimal, and ToString("f2") uses the current culture's
        /// decimal separator.
        /// </summary>
        public string Money(string old)
        {
            int i = int.Parse(old);
            if (i==0)
            {
                return i.ToString();
            }
            return (i / 100m).ToString("f2");
        }
        /// <summary>
        /// 手动添加service
        /// </summary>
        public void Add()
        {
            Model.AddMerchant = true;
        }


        /// <summary>
        /// 关闭手动添加service
        /// </summary>
        public void CloseAdd()
        {
            Model.AddMerchant = false;
        }
        /// <summary>
        /// 添加service
        /// </summary>
        public void SureAdd()
        {
            // A null or empty input is rejected before any request.
            if (string.IsNullOrEmpty(Model.AddInput))
            {
                GameEntry.UI.OpenTipPage("ID不能为空", TipType.Failure);
                return;
            }
            // The dialog flag is cleared before posting. No reply branch handles
            // insertAcquiringInfo, so this call does not refresh the provider list.
            Model.AddMerchant = false;
            var serializableFields = new Dictionary<string, object>();
            serializableFields.Add("merchant_code", Model.MerchantCode);
            serializableFields.Add("facilitator_id", Model.AddInput);
            WebUtility.Post(serializableFields, "insertAcquiringInfo", false);
        }
        public void CloseMerchant()
        {
            Model.Merchant = false;
        }
        /// <summary>
        /// 商户切换
        /// </summary>
        public void Swich()
        {
            // Switching merchants is done by closing this form; no other form is opened here.
            GameEntry.UI.CloseUIForm(this);
        }
        /// <summary>
        /// 商户设置
        /// </summary>
        public void Setting()
        {
            // Setting, Withdraw, UpgradeLimit, PaymentCode, OrderRecord and CommissionActivities
            // each open their form with the merchant code string as userData.
            GameEntry.UI.OpenUIForm(UIFormId.SetManagerPage,Model.MerchantCode);
        }
        /// <summary>
        /// 商户提现
        /// </summary>
        public void Withdraw()
        {
            GameEntry.UI.OpenUIForm(UIFormId.SplitIncomePage, Model.MerchantCode);
        }

        public void Profit(int type)
        {
            // type is passed as the SplitIncome type; the model calls this with 1 or 2 only.
            GameEntry.UI.OpenUIForm(UIFormId.ProfitPage, new SplitIncome {  merchant_code = Model.MerchantCode,type= type });
        }
        /// <summary>
        /// 商户升级
        /// </summary>
        public void UpgradeLimit()
        {
            GameEntry.UI.OpenUIForm(UIFormId.UpgradeLimitPage, Model.MerchantCode);
        }
        /// <summary>
        /// 收款吧
        /// </summary>
        public void PaymentCode()
        {
            GameEntry.UI.OpenUIForm(UIFormId.PaymentCodePage, Model.MerchantCode);
        }
        /// <summary>
        /// 服务商列表
        /// </summary>
        public void ServiceProvider()
        {
            // Merchant is raised before the request is sent. The rows arrive later through the
            // selectAcquiringList branch, and only page 1 is asked for here.
            Model.Merchant = true;
            var serializableFields = new Dictionary<string, object>();
            serializableFields.Add("page", 1);
            serializableFields.Add("merchant_code", Model.MerchantCode);
            WebUtility.Post(serializableFields, "selectAcquiringList", false);//服务商列表
        }
        /// <summary>
        /// 交易记录
        /// </summary>
        public void OrderRecord()
        {
            GameEntry.UI.OpenUIForm(UIFormId.OrderRecordPage, Model.MerchantCode);
        }
        /// <summary>
        /// 佣金活动
        /// </summary>
        public void CommissionActivities()
        {
            GameEntry.UI.OpenUIForm(UIFormId.CommissionActivitiesPage, Model.MerchantCode);
        }
        /// <summary>
        /// 二维码生成
        /// </summary>
        public void MerchantQRCode()
        {
            // Passes the merchant code and the TRateActive value from the latest
            // selectMerchantInfo reply.
            MerchantData data = new MerchantData(Model.TRateActive,Model.MerchantCode);
            GameEntry.UI.OpenUIForm(UIFormId.MerchantQRCodePage, data);
        }
    }
    /// <summary>
    /// Open data for this form: the display name and the merchant code used in every request. A
    /// default instance has both set to null, and OnOpen then stores nulls in the model.
    /// </summary>
    public struct MerchantMessage
    {
        public string Merchant { get; private set; }
        public string MerchantCode { get; private set; }
        public MerchantMessage(string merchant, string  merchantCode)
        {
            Merchant = merchant;
            MerchantCode = merchantCode;
        }
    }
    public class MerchantData
    {
        public bool Tactive { get; private set; }
        public string MerchantCode { get; private set; }
        /// <summary>
        /// Setters are private and only the constructor assigns, and it sets neither rate, so
        /// T0Rate and T1Rate stay null.
        /// </summary>
        public string T0Rate { get; private set; }
        public string T1Rate { get; private set; }
        public MerchantData(bool tactive, string merchantCode)
        {
            Tactive = tactive;
            MerchantCode = merchantCode;
        }
    }
}
