/*
 * Declares the bindable data behind AccountNoPage: a row type for withdrawal records and the page
 * model itself. Each value sits in a Property<T>, which the public property reads and writes
 * through GetValue and SetValue. The matching ...Property accessor exposes that Property<T>,
 * including the OnValueChange event that AccountNoPage hooks on InputAmount. The page writes these
 * values from its server handlers, and the model's GetWithdraw hands the withdraw action back to
 * the page.
 */
using GameFramework.Event;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System;
using UnityEngine;
using GameFramework;
using UnityGameFramework.Runtime;
using GameFramework.Resource;

namespace StarForce
{
    /// <summary>
    /// One withdrawal record row, created with new and added to AccountNoPageModel.CollectionItem
    /// by the page's withdrawal-list handler.
    /// </summary>
    public class CollectionItem : ItemContext
    {
        private readonly Property<string> _privateTimeProperty = new Property<string>();
        public Property<string> TimeProperty => _privateTimeProperty;
        public string Time
        {
            get { return _privateTimeProperty.GetValue(); }
            set { _privateTimeProperty.SetValue(value); }
        }
        private readonly Property<string> _privatePayAccountProperty = new Property<string>();
        public Property<string> PayAccountProperty => _privatePayAccountProperty;
        /// <summary>
        /// Holds the masked form: "***" followed by the last six characters of the trade number.
        /// </summary>
        public string PayAccount
        {
            get { return _privatePayAccountProperty.GetValue(); }
            set { _privatePayAccountProperty.SetValue(value); }
        }
        private readonly Property<string> _privateMoneyProperty = new Property<string>();
        public Property<string> MoneyProperty => _privateMoneyProperty;
        /// <summary>
        /// Already formatted by the page with a currency sign and two decimals, such as "￥12.50",
        /// not a number.
        /// </summary>
        public string Money
        {
            get { return _privateMoneyProperty.GetValue(); }
            set { _privateMoneyProperty.SetValue(value); }
        }

        private readonly Property<string> _privateaccountNameProperty = new Property<string>();
        public Property<string> accountNameProperty => _privateaccountNameProperty;
        public string accountName
        {
            get { return _privateaccountNameProperty.GetValue(); }
            set { _privateaccountNameProperty.SetValue(value); }
        }
        private readonly Property<string> _privateNowStateProperty = new Property<string>();
        public Property<string> NowStateProperty => _privateNowStateProperty;
        /// <summary>
        /// The page sets the same fixed success text on every row it builds.
        /// </summary>
        public string NowState
        {
            get { return _privateNowStateProperty.GetValue(); }
            set { _privateNowStateProperty.SetValue(value); }
        }
        /// <summary>
        /// The page sets 0 on every row it builds.
        /// </summary>
        private readonly Property<int> _privateColorSizeProperty = new Property<int>();
        public Property<int> ColorSizeProperty => _privateColorSizeProperty;
        public int ColorSize
        {
            get { return _privateColorSizeProperty.GetValue(); }
            set { _privateColorSizeProperty.SetValue(value); }
        }
    }
    public class AccountNoPageModel : UGuiFormModel<AccountNoPage, AccountNoPageModel>
    {
        /// <summary>
        /// Rows for the recharge list, cleared in the page's OnOpen and filled by index through
        /// GetOrAddItem.
        /// </summary>
        private readonly Collection<CashOutRecordItem> _privateCashOutRecordItemCollection = new Collection<CashOutRecordItem>();
        public Collection<CashOutRecordItem> CashOutRecordItem => _privateCashOutRecordItemCollection;
        /// <summary>
        /// Rows for the withdrawal list, cleared and rebuilt on each successful reply that has
        /// data.
        /// </summary>
        private readonly Collection<CollectionItem> _privateCollectionItemCollection = new Collection<CollectionItem>();
        public Collection<CollectionItem> CollectionItem => _privateCollectionItemCollection;


        private readonly Property<bool> _privateIsHasNallProperty = new Property<bool>();
        public Property<bool> IsHasNallProperty => _privateIsHasNallProperty;
        /// <summary>
        /// True after a list reply whose "data" array is empty; both list modes write it.
        /// </summary>
        public bool IsHasNall
        {
            get { return _privateIsHasNallProperty.GetValue(); }
            set { _privateIsHasNallProperty.SetValue(value); }
        }
        private readonly Property<int> _privateTypeProperty = new Property<int>();
        public Property<int> TypeProperty => _privateTypeProperty;
        /// <summary>
        /// 1 in record-list mode and 2 in withdrawal mode; AccountNoPage sets it in OnOpen.
        /// </summary>
        public int Type
        {
            get { return _privateTypeProperty.GetValue(); }
            set { _privateTypeProperty.SetValue(value); }
        }

        private readonly Property<string> _privateavailableAmountProperty = new Property<string>();
        public Property<string> availableAmountProperty => _privateavailableAmountProperty;
        /// <summary>
        /// Balance text with two decimals. The page parses it back with double.Parse after an
        /// account withdrawal succeeds, so it must stay numeric text.
        /// </summary>
        public string availableAmount
        {
            get { return _privateavailableAmountProperty.GetValue(); }
            set { _privateavailableAmountProperty.SetValue(value); }
        }
        private readonly Property<string> _privateInputAmountProperty = new Property<string>();
        public Property<string> InputAmountProperty => _privateInputAmountProperty;
        /// <summary>
        /// Set to empty when the withdrawal mode opens, and to null after a withdrawal reply or an
        /// invalid entry.
        /// </summary>
        public string InputAmount
        {
            get { return _privateInputAmountProperty.GetValue(); }
            set { _privateInputAmountProperty.SetValue(value); }
        }
        private readonly Property<string> _privateTextProperty = new Property<string>();
        public Property<string> TextProperty => _privateTextProperty;
        /// <summary>
        /// Title for the current mode, chosen by the message type in OnOpen.
        /// </summary>
        public string Text
        {
            get { return _privateTextProperty.GetValue(); }
            set { _privateTextProperty.SetValue(value); }
        }
        /// <summary>
        /// Forwards to AccountNoPage.GetWithdraw, which does the validation and posting.
        /// </summary>
        public void GetWithdraw()
        {
            Page.GetWithdraw();
        }

    }
}
