/*
 * Holds the bindable state of the settlement account page: account and bank fields, a bank name
 * list with a dropdown flag, merchant rows with a money figure, and the Type and Popup switches.
 * The popup and the Type view switch are toggled here directly. Confirming the popup, cashing out,
 * orders and withdrawal are passed to the page. CopyMsg and TransferGuidelines act on their own
 * without the page.
 */
using LitJson;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityGameFramework.Runtime;

namespace StarForce
{
    public class SettlementAccountMsgPageModel : UGuiFormModel<SettlementAccountMsgPage,SettlementAccountMsgPageModel>
    {

        /// <summary>
        /// Shown by PopupShow and hidden by PopupCancel.
        /// </summary>
        public Property<bool> PopupProperty => _privatePopupProperty;
        private readonly Property<bool> _privatePopupProperty = new Property<bool>();
        public bool Popup { get => _privatePopupProperty.GetValue(); set => _privatePopupProperty.SetValue(value); }
        public Property<string> nameProperty => _privatenameProperty;
        private readonly Property<string> _privatenameProperty = new Property<string>();
        public string name { get => _privatenameProperty.GetValue(); set => _privatenameProperty.SetValue(value); }

        /// <summary>
        /// Nothing in this model writes these account and bank fields or the ones below; only
        /// CopyMsg reads one of them.
        /// </summary>
        public Property<string> open_bank_nameProperty => _privateopen_bank_nameProperty;
        private readonly Property<string> _privateopen_bank_nameProperty = new Property<string>();
        public string open_bank_name { get => _privateopen_bank_nameProperty.GetValue(); set => _privateopen_bank_nameProperty.SetValue(value); }
        public Property<string> extra_account_noProperty => _privateextra_account_noProperty;
        private readonly Property<string> _privateextra_account_noProperty = new Property<string>();
        public string extra_account_no { get => _privateextra_account_noProperty.GetValue(); set => _privateextra_account_noProperty.SetValue(value); }
        public Property<string> bank_idProperty => _privatebank_idProperty;
        private readonly Property<string> _privatebank_idProperty = new Property<string>();
        public string bank_id { get => _privatebank_idProperty.GetValue(); set => _privatebank_idProperty.SetValue(value); }
        public Property<string> bank_nameProperty => _privatebank_nameProperty;
        private readonly Property<string> _privatebank_nameProperty = new Property<string>();
        public string bank_name { get => _privatebank_nameProperty.GetValue(); set => _privatebank_nameProperty.SetValue(value); }
        public Property<string> bank_account_noProperty => _privatebank_account_noProperty;
        private readonly Property<string> _privatebank_account_noProperty = new Property<string>();
        public string bank_account_no { get => _privatebank_account_noProperty.GetValue(); set => _privatebank_account_noProperty.SetValue(value); }

        public Property<string> mobileProperty => _privatemobileProperty;
        private readonly Property<string> _privatemobileProperty = new Property<string>();
        public string mobile { get => _privatemobileProperty.GetValue(); set => _privatemobileProperty.SetValue(value); }


        public Property<string> BankCardProperty => _privateBankCardProperty;
        private readonly Property<string> _privateBankCardProperty = new Property<string>();
        public string BankCard { get => _privateBankCardProperty.GetValue(); set => _privateBankCardProperty.SetValue(value); }
        public Property<string> BankProperty => _privateBankProperty;
        private readonly Property<string> _privateBankProperty = new Property<string>();
        public string Bank { get => _privateBankProperty.GetValue(); set => _privateBankProperty.SetValue(value); }
        public Property<string> BranchProperty => _privateBranchProperty;
        private readonly Property<string> _privateBranchProperty = new Property<string>();
        public string Branch { get => _privateBranchProperty.GetValue(); set => _privateBranchProperty.SetValue(value); }
        /// <summary>
        /// BranchActive is the only bool among the bank fields; like the rest, it is not set here.
        /// </summary>
        public Property<bool> BranchActiveProperty => _privateBranchActiveProperty;
        private readonly Property<bool> _privateBranchActiveProperty = new Property<bool>();
        public bool BranchActive { get => _privateBranchActiveProperty.GetValue(); set => _privateBranchActiveProperty.SetValue(value); }
        public Property<string> PhoneProperty => _privatePhoneProperty;
        private readonly Property<string> _privatePhoneProperty = new Property<string>();
        public string Phone { get => _privatePhoneProperty.GetValue(); set => _privatePhoneProperty.SetValue(value); }

        /// <summary>
        /// The bank name items and BankNameDown are likewise neither filled nor read by this
        /// model's methods.
        /// </summary>
        public Collection<BankNameItem> BankNameItem => _privateBankNameItemCollection;
        private readonly Collection<BankNameItem> _privateBankNameItemCollection = new Collection<BankNameItem>();
        public Property<bool> BankNameDownProperty => _privateBankNameDownProperty;
        private readonly Property<bool> _privateBankNameDownProperty = new Property<bool>();
        public bool BankNameDown { get => _privateBankNameDownProperty.GetValue(); set => _privateBankNameDownProperty.SetValue(value); }

        /// <summary>
        /// Each SettleMerchantItem row holds a name, a money string and a plain merchant code.
        /// </summary>
        public Collection<SettleMerchantItem> SettleMerchantItem => _privateSettleMerchantItemCollection;
        private readonly Collection<SettleMerchantItem> _privateSettleMerchantItemCollection = new Collection<SettleMerchantItem>();
        /// <summary>
        /// This Money is a single figure for the whole page, separate from each row's Money.
        /// </summary>
        public Property<string> MoneyProperty => _privateMoneyProperty;
        private readonly Property<string> _privateMoneyProperty = new Property<string>();
        public string Money { get => _privateMoneyProperty.GetValue(); set => _privateMoneyProperty.SetValue(value); }

        /// <summary>
        /// Details sets 2 and Return sets 1; no other method here changes it.
        /// </summary>
        public Property<int> TypeProperty => _privateTypeProperty;
        private readonly Property<int> _privateTypeProperty = new Property<int>();
        public int Type { get => _privateTypeProperty.GetValue(); set => _privateTypeProperty.SetValue(value); }

        /// <summary>
        /// Stored as an int; nothing in this model sets or reads it.
        /// </summary>
        public Property<int> merchant_typesProperty => _privatemerchant_typesProperty;
        private readonly Property<int> _privatemerchant_typesProperty = new Property<int>();
        public int merchant_types { get => _privatemerchant_typesProperty.GetValue(); set => _privatemerchant_typesProperty.SetValue(value); }

        /// <summary>
        /// PopupShow and PopupCancel change only the flag and post no request.
        /// </summary>
        public void PopupShow()
        {
            Popup = true;
        }
        /// <summary>
        /// Confirmation is handed to the page; this method itself does not close the popup.
        /// </summary>
        public void PopupDetermine()
        {
            Page.PopupDetermine();
        }
        public void PopupCancel()
        {
            Popup = false;
        }
        /// <summary>
        /// Opens a fixed external address through Application.OpenURL; the address does not depend
        /// on any state in this model.
        /// </summary>
        public void TransferGuidelines()
        {
            Application.OpenURL("http://direct2.test.z-bank.com:8091/portal/OtherBankOperateGuide/OtherBankOperateGuidePre.html?from=timeline");
        }

        public void Details()
        {
            Type = 2;
        }
        public void Return()
        {
            Type = 1;
        }
        public void CashOut()
        {
            Page.CashOut();
        }
        public void Order()
        {
            Page.Order();
        }
        public void Withdrawal()
        {
            Page.Withdrawal();
        }
        /// <summary>
        /// Puts extra_account_no on the system clipboard through GUIUtility.systemCopyBuffer and
        /// shows the success tip whatever value it held.
        /// </summary>
        public void CopyMsg()
        {
            GUIUtility.systemCopyBuffer = extra_account_no;
            GameEntry.UI.OpenTipPage("复制成功", TipType.Success);
        }
    }
}
