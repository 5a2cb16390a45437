/*
 * Shows and edits the settlement bank account for one account number, which arrives in a
 * SettleMessage. OnOpen posts a zBankAccountInfo request and shows the loading view.
 * OnWebRequestSuccess sorts the replies by their UserData tag: zBankAccountInfo fills the account
 * fields, balance and merchant list, getBankNo fills the branch dropdown, and updateNo reports the
 * save made by PopupDetermine. Change and Branch are attached to the model's bank and branch
 * properties between OnOpen and OnClose, and they keep the picked branch m_BranchBank in step with
 * the typed text. The remaining public methods open AccountNoPage with different messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameFramework.Event;
using GameFramework.Resource;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityGameFramework.Runtime;
using DG.Tweening;
using GameFramework;
using UnityEngine.Rendering;
using Coffee.UIExtensions;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using Utility = GameFramework.Utility;

namespace StarForce
{
    public class SettlementAccountMsgPage : UGuiFormPage<SettlementAccountMsgPage, SettlementAccountMsgPageModel>
    {
        /// <summary>
        /// Branch picked from the dropdown. Its ID and No are what PopupDetermine sends as bank_id
        /// and bank_no.
        /// </summary>
        BranchBank m_BranchBank;
        /// <summary>
        /// Set only from a SettleMessage in OnOpen, and used as the key for every request and every
        /// AccountNoPage message. Any other userData leaves it unchanged.
        /// </summary>
        string account_no;
        protected override void OnOpen(object userData)
        {
            base.OnOpen(userData);
            if (userData != null)
            {
                SettleMessage message;
                switch (userData)
                {
                    case SettleMessage _:
                        message = (SettleMessage)userData;
                        account_no = message.account_no;
                        Model.merchant_types = message.merchant_types;
                        break;
                }
            }
            // The account info is requested even when no SettleMessage arrived, using whatever
            // account_no holds. Its reply is handled under the zBankAccountInfo tag.
            WebUtility.Post(new Dictionary<string, object> { { "account_no", account_no } }, "zBankAccountInfo",false);
            GameEntry.UI.OpenLoading();
            // The handlers are added on each open and removed in OnClose. These two must stay
            // paired, or Change and Branch would run more than once per edit.
            Model.BankProperty.OnValueChange += Change;
            Model.BranchProperty.OnValueChange += Branch;
            Model.BankNameDown = false;
            Model.BranchActive = false;
            Model.Type = 1;
            // The handler hears every successful web request. It acts only on the three tags below
            // and ignores the rest.
            GameEntry.Event.Subscribe(WebRequestSuccessEventArgs.EventId, OnWebRequestSuccess);

        }

        protected override void OnClose(bool isShutdown, object userData)
        {
            base.OnClose(isShutdown, userData);
            Model.BankProperty.OnValueChange -= Change;
            Model.BranchProperty.OnValueChange -= Branch;
            GameEntry.Event.Unsubscribe(WebRequestSuccessEventArgs.EventId, OnWebRequestSuccess);
        }
        private void OnWebRequestSuccess(object sender, GameEventArgs e)
        {
            WebRequestSuccessEventArgs ne = (WebRequestSuccessEventArgs)e;
            // The dropdown is rebuilt on each successful reply: it is cleared and one BankNameItem
            // is added per row. A failed code leaves the old entries in place.
            if (ne.UserData.ToString() == "getBankNo")
            {
                JObject json = (JObject)JsonConvert.DeserializeObject(Utility.Converter.GetString(ne.GetWebResponseBytes()));
                if ((int)json["code"] == Constant.request_success)
                {
                    // The payload's data field is parsed again from its text, so the rows are read
                    // from the nested data.rows.
                    JObject data = (JObject)JsonConvert.DeserializeObject(json["data"].ToString());
                    Model.BankNameItem.Clear();
                    for (int i = 0; i < data["data"]["rows"].Count(); i++)
                    {
                        BankNameItem item = new BankNameItem();
                        item.BranchBank = new BranchBank(data["data"]["rows"][i]["name"].ToString(), data["data"]["rows"][i]["code"].ToString(), data["data"]["rows"][i]["license_code"].ToString());
                        item.Text = item.BranchBank.Name;
                        item.OnItemClick += Select;
                        Model.BankNameItem.Add(item);
                    }
                }
            }
            if (ne.UserData.ToString() == "zBankAccountInfo")
            {
                JObject json = (JObject)JsonConvert.DeserializeObject(Utility.Converter.GetString(ne.GetWebResponseBytes()));
                // The loading view closes on any reply with this tag, whether or not the code
                // reports success.
                GameEntry.UI.CloseLoading();
                if ((int)json["code"] == Constant.request_success)
                {
                    Model.bank_id = json["data"]["bank_id"].ToString();
                    Model.open_bank_name = json["data"]["open_bank_name"].ToString();
                    Model.bank_account_no = json["data"]["bank_account_no"].ToString();
                    Model.extra_account_no = json["data"]["extra_account_no"].ToString();
                    Model.mobile = json["data"]["mobile"].ToString();
                    Model.name = json["data"]["name"].ToString();
                    Model.bank_name = json["data"]["bank_name"].ToString();
                    // amount is an integer in hundredths. For example, 12345 becomes the text
                    // "123.45".
                    Model.Money =  ((int)json["data"]["amount"] / 100.0f).ToString("f2");
                    // The merchant list is cleared on every successful reply. Because of this, the
                    // re-fetch after updateNo replaces the list instead of adding to it.
                    Model.SettleMerchantItem.Clear();
                    if (json["data"]["list"].Any())
                    {
                        for (int i = 0; i < json["data"]["list"].Count(); i++)
                        {
                            SettleMerchantItem item = new SettleMerchantItem();
                            item.Name = json["data"]["list"][i]["full_name"].ToString();
                            // available_amount is parsed as a float and scaled the same way, so
                            // "5000" gives "50.00".
                            item.Money =(float.Parse( json["data"]["list"][i]["available_amount"].ToString())/100.0f).ToString("f2");
                            item.MerchantCode = json["data"]["list"][i]["merchant_code"].ToString();
                            item.OnItemClick += Merchant;
                            Model.SettleMerchantItem.Add(item);
                        }
                    }
                }
            }
            // On success the popup closes and the account info is fetched again, so the page shows
            // the new card. On failure the server's message is shown and the popup stays open.
            if (ne.UserData.ToString() == "updateNo")
            {
                JObject json = (JObject)JsonConvert.DeserializeObject(Utility.Converter.GetString(ne.GetWebResponseBytes()));
                if ((int)json["code"] == Constant.request_success)
                {
                    GameEntry.UI.OpenTipPage("修改银行卡成功", TipType.Success);
                    Model.Popup = false;
                    WebUtility.Post(new Dictionary<string, object> { { "account_no", account_no } }, "zBankAccountInfo",false);
                }
                else
                {
                    GameEntry.UI.OpenTipPage(json["message"].ToString(), TipType.Failure);
                }
            }
        }
        private void Merchant(ItemContext obj)
        {
            SettleMerchantItem item = obj as SettleMerchantItem;
            if (item != null)
            {
                // Opens AccountNoPage for the clicked merchant's code. Clicks from any other item
                // type do nothing.
                GameEntry.UI.OpenUIForm(UIFormId.AccountNoPage, new WithdrawalMessage(item.MerchantCode));
            }
        }
        private void Select(ItemContext obj)
        {
            BankNameItem item = obj as BankNameItem;
            // m_BranchBank is set only here, and Change and Branch clear it; PopupDetermine refuses
            // it until a branch has been picked.
            m_BranchBank = item.BranchBank;
            // m_BranchBank is assigned before Branch. So if setting Branch fires the Branch
            // handler, the text equals m_BranchBank.Name and the pick is kept. The dropdown is
            // closed after that handler has run.
            Model.Branch = item.Text;
            Model.BankNameDown = false;
        }
        /// <summary>
        /// Runs when the bank name changes. It drops the branch picked for the previous bank.
        /// Clearing the bank hides and clears the branch field; a non-empty branch with the new
        /// bank triggers a new lookup.
        /// </summary>
        private void Change()
        {
            m_BranchBank = default;
            // An empty bank name hides the branch field.
            Model.BranchActive = Model.Bank.Length > 0;
            if (!Model.BranchActive)
            {
                Model.Branch = null;
            }
            // For example, bank "A" with branch "B" already typed posts "A B" for getBankNo.
            if (!string.IsNullOrEmpty(Model.Branch))
            {
                //h获取银行支行信息
                WebUtility.Post(new Dictionary<string, object> { { "bankName", Model.Bank + " " + Model.Branch } }, "getBankNo",false);
            }
        }
        /// <summary>
        /// Runs on each branch text change. Text other than the picked branch's name drops the
        /// pick. Empty text closes the dropdown; any other text opens it and queries branches for
        /// "bank branch".
        /// </summary>
        private void Branch()
        {
            // The comparison is exact string equality, so any edit, even an added space, drops the
            // pick.
            if (Model.Branch != m_BranchBank.Name)
            {
                m_BranchBank = default;
            }
            if (Model.Branch == null || Model.Branch.Length <= 0)
            {
                Model.BankNameDown = false;
            }
            else
            {
                Model.BankNameDown = true;
                //h获取银行支行信息
                WebUtility.Post(new Dictionary<string, object> { { "bankName", Model.Bank + " " + Model.Branch } }, "getBankNo",false);
            }
        }
        /// <summary>
        /// Checks the card, the picked branch and the phone, in that order, and shows only the
        /// first failure. The reply comes back under the updateNo tag.
        /// </summary>
        public void PopupDetermine()
        {
            if (string.IsNullOrEmpty(Model.BankCard)) {
                GameEntry.UI.OpenTipPage("银行卡号不能为空", TipType.Failure);
                return;
            }
            if (string.IsNullOrEmpty(m_BranchBank.ID))
            {
                GameEntry.UI.OpenTipPage("请选择分行", TipType.Failure);
                return;
            }
            if (string.IsNullOrEmpty(Model.Phone))
            {
                GameEntry.UI.OpenTipPage("电话号码不能为空", TipType.Failure);
                return;
            }
            // merchant_types is the value that came with the SettleMessage in OnOpen.
            WebUtility.Post(new Dictionary<string, object> { { "account_no", account_no }, { "bank_acct_no", Model.BankCard }, { "bank_id", m_BranchBank.ID }, { "bank_no", m_BranchBank.No }, { "mobile", Model.Phone },{ "merchant_types", Model.merchant_types } }, "updateNo",true);
        }
        public void CashOut()
        {
            // CashOut and Order send the same message except for the first argument, which is 1
            // here and 2 in Order.
            GameEntry.UI.OpenUIForm(UIFormId.AccountNoPage, new AccountNoMessage(1,account_no, Model.merchant_types));
        }
        public void Order()
        {
            GameEntry.UI.OpenUIForm(UIFormId.AccountNoPage, new AccountNoMessage(2, account_no, Model.merchant_types));
        }
        public void Withdrawal()
        {
            // Money is the two-decimal text built from amount, so the withdrawal receives, for
            // example, 123.45.
            GameEntry.UI.OpenUIForm(UIFormId.AccountNoPage, new WithdrawalMessage(account_no, float.Parse(Model.Money)));
        }
    }
}
