/*
 * Drives the self-service withdrawal screen: the model holds the balance figures, the typed amount
 * and the settlement accounts, and it forwards button actions to the page. On open the page resets
 * its fields, subscribes to web replies and requests the balance and the account list. Picking an
 * account stores its account number in AcctNo and shows the account name; GetWithdraw checks the
 * input and posts the withdrawal under a loading overlay. One reply handler fills the balances,
 * rebuilds the account list, or shows the withdrawal result and lowers the displayed available
 * amount. The account panel slides up and down by fixed offsets through DOTween.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using GameFramework.Event;
using GameFramework.Resource;
using static GameFramework.Utility;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityGameFramework.Runtime;

namespace StarForce
{
    //自主提现页面
    public class CashOutPageModel : UGuiFormModel<CashOutPage, CashOutPageModel>
    {
        /// <summary>
        /// Flag for the account-choice panel; set when the panel opens and cleared when an account
        /// is picked or the panel slides back.
        /// </summary>
        private readonly Property<bool> _privateChoicePanelActiveProperty = new Property<bool>();
        public Property<bool> ChoicePanelActiveProperty => _privateChoicePanelActiveProperty;
        public bool ChoicePanelActive
        {
            get {return _privateChoicePanelActiveProperty.GetValue();}
            set { _privateChoicePanelActiveProperty.SetValue(value); }
        }

        
        
        /// <summary>
        /// Accounts from the selectMyOpenList reply, refilled by index on each reply.
        /// </summary>
        private readonly Collection<ChooseAcountItem> _privateChooseAcountItemCollection =
            new Collection<ChooseAcountItem>();

        public Collection<ChooseAcountItem> ChooseAcountItem => _privateChooseAcountItemCollection;


        /// <summary>
        /// Balance figures are kept as the server's text; availableAmount is also rewritten locally
        /// after a successful withdrawal.
        /// </summary>
        private readonly Property<string> _privateavailableAmountProperty = new Property<string>();
        public Property<string> availableAmountProperty => _privateavailableAmountProperty;

        public string availableAmount
        {
            get { return _privateavailableAmountProperty.GetValue(); }
            set { _privateavailableAmountProperty.SetValue(value); }
        }

        private readonly Property<string> _privatecurrentBalProperty = new Property<string>();
        public Property<string> currentBalProperty => _privatecurrentBalProperty;

        public string currentBal
        {
            get { return _privatecurrentBalProperty.GetValue(); }
            set { _privatecurrentBalProperty.SetValue(value); }
        }

        private readonly Property<string> _privateinTransitAmountProperty = new Property<string>();
        public Property<string> inTransitAmountProperty => _privateinTransitAmountProperty;

        public string inTransitAmount
        {
            get { return _privateinTransitAmountProperty.GetValue(); }
            set { _privateinTransitAmountProperty.SetValue(value); }
        }

        private readonly Property<string> _privateunAvailableAmountProperty = new Property<string>();
        public Property<string> unAvailableAmountProperty => _privateunAvailableAmountProperty;

        public string unAvailableAmount
        {
            get { return _privateunAvailableAmountProperty.GetValue(); }
            set { _privateunAvailableAmountProperty.SetValue(value); }
        }

        private readonly Property<string> _privateSettlementAccountProperty = new Property<string>();
        public Property<string> SettlementAccountProperty => _privateSettlementAccountProperty;

        public string SettlementAccount
        {
            get { return _privateSettlementAccountProperty.GetValue(); }
            set { _privateSettlementAccountProperty.SetValue(value); }
        }
        
        private readonly Property<string> _privateInputAmountProperty = new Property<string>();
        public Property<string> InputAmountProperty => _privateInputAmountProperty;//代付金额

        public string InputAmount
        {
            get { return _privateInputAmountProperty.GetValue(); }
            set { _privateInputAmountProperty.SetValue(value); }
        }

        public void GetBack()
        {
            OnTapClose();
        }

        public void OpenCashOutRecord()
        {
            // Passes this model as userData; CashOutOrderPage treats it as neither a merchant code
            // nor a CashOutMessage, so that page lists user-level withdrawals.
            GameEntry.UI.OpenUIForm(UIFormId.CashOutOrderPage, this);
        }

        /// <summary>
        /// These forward to the page, which owns the tweened panel and the selected account.
        /// </summary>
        public void OPenChooseAcount()
        {
            Page.OPenChooseAcount();
        }

        public void CloseChooseAcount()
        {
            Page.CloseChooseAcount();
        }

        public void GetWithdraw()
        {
            Page.GetWithdraw();
        }
    }

    public class CashOutPage : UGuiFormPage<CashOutPage, CashOutPageModel>
    {
        [SerializeField]
        private RectTransform m_Acount;

        protected override void OnOpen(object userData)
        {
            base.OnOpen(userData);
            // Start position of the account panel; opening adds 374, so the open position is
            // -146.25 and closing returns here.
            m_Acount.localPosition = new Vector3(0, -520.25f);
            Model.InputAmount = string.Empty;
            Model.SettlementAccount = string.Empty;
            // No account is selected after opening, so GetWithdraw refuses until one is picked.
            AcctNo = null;
            // Stays subscribed for as long as the form is open, and is removed in OnClose.
            GameEntry.Event.Subscribe(WebRequestSuccessEventArgs.EventId, OnWebRequestSuccess);
            //商户余额
            serviceBalance();
            //银行卡
            selectMyOpenList();
        }

        private void serviceBalance()
        {
            Dictionary<string, object> formData = new Dictionary<string, object>();
            // Balance and withdrawal requests both carry the sign and the current user's
            // facilitator id.
            formData.Add("sign", WebUtility.Sign);
            formData.Add("facilitator_id", GameEntry.UserInfoData.Facilitatorid);

            WebUtility.Post(formData, "serviceBalance");
        }

        private void selectMyOpenList()
        {
            // The account list is requested with no form fields.
            WebUtility.Post(null, "selectMyOpenList");
        }

        private void serviceWithdraw(string account_no, int amount, string sms_code)
        {
            Dictionary<string, object> formData = new Dictionary<string, object>();
            formData.Add("sign", WebUtility.Sign);
            formData.Add("account_no", account_no);
            formData.Add("amount", amount);
            formData.Add("facilitator_id", GameEntry.UserInfoData.Facilitatorid);
            WebUtility.Post(formData, "serviceWithdraw");
            // Shown after posting; OnWebRequestSuccess closes it.
            GameEntry.UI.OpenLoading();
        }

        public void GetWithdraw()
        {
            // An account must be picked and InputAmount must be whole yuan; empty or decimal text
            // such as "1.5" is refused before anything is sent.
            if (string.IsNullOrEmpty(AcctNo))
            {
                GameEntry.UI.OpenTipPage("请选择结算账户", TipType.Failure);
                return;
            }
            if (!int.TryParse(Model.InputAmount, out int amount))
            {
                GameEntry.UI.OpenTipPage("请输入正确金额", TipType.Failure);
                return;
            }
            serviceWithdraw(AcctNo, amount, "");
        }

        private void OnWebRequestSuccess(object sender, GameEventArgs e)
        {
            WebRequestSuccessEventArgs ne = (WebRequestSuccessEventArgs) e;
            // Loading is closed on every reply this page hears, whichever request it answers.
            GameEntry.UI.CloseLoading(this);
            if (ne.UserData.ToString() == "serviceBalance")
            {
                JObject jsonObj =
                    (JObject) JsonConvert.DeserializeObject(Converter.GetString(ne.GetWebResponseBytes()));
                if ((int) jsonObj["code"] == Constant.request_success)
                {
                    // Values are stored as the server's text, without formatting.
                    Model.availableAmount = jsonObj["data"]["available_amount"].ToString();
                    Model.currentBal = jsonObj["data"]["current_bal"].ToString();
                    Model.unAvailableAmount = jsonObj["data"]["un_available_amount"].ToString();
                    Model.inTransitAmount = jsonObj["data"]["in_transit_amount"].ToString();
                }
            }

            if (ne.UserData.ToString() == "selectMyOpenList")
            {
                JObject jsonObj =
                    (JObject) JsonConvert.DeserializeObject(Converter.GetString(ne.GetWebResponseBytes()));
                if ((int) jsonObj["code"] == Constant.request_success)
                {
                    
                    // Cleared before the rows of this reply are filled in by index.
                    Model.ChooseAcountItem.Clear();
                    for (int i = 0; i < jsonObj["data"].Count(); i++)
                    {   
                        ChooseAcountItem chooseAcountItem = Model.ChooseAcountItem.GetOrAddItem(i); 
                        chooseAcountItem.bankName = jsonObj["data"][i]["bank_name"].ToString();
                        chooseAcountItem.Name = jsonObj["data"][i]["name"].ToString();
                        // The account_no becomes the Id, the value later sent as the withdrawal
                        // account.
                        chooseAcountItem.Id = jsonObj["data"][i]["account_no"].ToString();
                        chooseAcountItem.bankAcctNo = jsonObj["data"][i]["bank_acct_no"].ToString();
                        chooseAcountItem.merchantTypes = jsonObj["data"][i]["merchant_types"].ToString();
                        chooseAcountItem.OnItemClick += chooseAcountClick;
                    }
                }
                else
                {
                    // A failed account-list reply shows the server message, while a failed balance
                    // reply shows nothing.
                    GameEntry.UI.OpenTipPage(jsonObj["message"].ToString(), TipType.Failure);
                }
            }

            if (ne.UserData.ToString() == "serviceWithdraw")
            {
                JObject jsonObj =
                    (JObject) JsonConvert.DeserializeObject(Converter.GetString(ne.GetWebResponseBytes()));
                // The server message is shown either way, marked as success or failure by the
                // code.
                GameEntry.UI.OpenTipPage(jsonObj["message"].ToString(), (int)jsonObj["code"] == Constant.request_success ? TipType.Success : TipType.Failure);
                if ((int)jsonObj["code"] == Constant.request_success)
                {
                    // Subtracts locally instead of requesting the balance again, e.g. an available
                    // amount of "500.5" minus an input of "100" shows 400.5; the other balance
                    // fields are left as they were.
                    Model.availableAmount = Text.Format("{0}",
                        System.Convert.ToSingle(Model.availableAmount) - System.Convert.ToSingle(Model.InputAmount));
                }
            }
        }

        /// <summary>
        /// The chosen account's account_no; null until a row is clicked.
        /// </summary>
        private string AcctNo;

        private void chooseAcountClick(object ItemObject)
        {
            ChooseAcountItem chooseAcountItem = (ChooseAcountItem) ItemObject;
            // The screen shows the account name, while the request uses the Id.
            Model.SettlementAccount = chooseAcountItem.Name;
            AcctNo = chooseAcountItem.Id;
            // Cleared at once, before the slide in CloseChooseAcount starts; that tween's
            // completion clears it again.
            Model.ChoicePanelActive = false;
            CloseChooseAcount();
        }

        /// <summary>
        /// 选择代付结算账号
        /// </summary>
        public void OPenChooseAcount()
        {
            // The flag is set before the move starts, while CloseChooseAcount clears it only after
            // its move ends.
            Model.ChoicePanelActive = true;
            // The move is relative to the current y, so the panel returns to its start only when
            // opens and closes alternate; each move takes 0.2 s with an InQuad ease.
            m_Acount.DOLocalMoveY(m_Acount.localPosition.y + 374f, 0.2f).SetEase(Ease.InQuad);
        }

        public void CloseChooseAcount()
        {
            m_Acount.DOLocalMoveY(m_Acount.localPosition.y - 374f, 0.2f).SetEase(Ease.InQuad).OnComplete(() =>
            {
                Model.ChoicePanelActive = false;
            });
        }

        protected override void OnClose(bool isShutdown, object userData)
        {
            base.OnClose(isShutdown, userData);
            GameEntry.Event.Unsubscribe(WebRequestSuccessEventArgs.EventId, OnWebRequestSuccess);
            // DOKill(false) stops the panel tween without completing it, so its OnComplete does
            // not run after closing; OnOpen resets the position on the next opening.
            m_Acount.DOKill(false);
        }
    }
}
