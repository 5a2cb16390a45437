/*
 * Defines two list-row types built on ItemContext: MerchantItem for merchant entries and
 * SettlementItem for settlement account entries. Some values are held in Property<T> objects,
 * which carry an OnValueChange event that observers can use. The rest are plain fields, which
 * notify nothing when set. Neither class has logic of its own; whoever builds a row assigns its
 * values.
 */
using GameFramework.Event;
using LitJson;
using Newtonsoft.Json;
using UnityEngine;
using UnityGameFramework.Runtime;

namespace StarForce
{
    /// <summary>
    /// 用于下拉列表显示存储类。
    /// </summary>
    public class MerchantItem : ItemContext
    {
        /// <summary>
        /// Name, MerchantCode, Type and IsCommit each pair a Property&lt;T&gt; with a value
        /// accessor that reads and writes through it. Code can bind to the Property object or use
        /// the plain accessor, and both see the same value.
        /// </summary>
        private readonly Property<string> _privateNameProperty = new Property<string>();
        public Property<string> NameProperty
        {
            get { return _privateNameProperty; }
        }

        public string Name
        {
            get { return _privateNameProperty.GetValue(); }
            set { _privateNameProperty.SetValue(value); }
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
        private readonly Property<int> _privateTypeProperty = new Property<int>();
        public Property<int> TypeProperty
        {
            get { return _privateTypeProperty; }
        }

        public int Type
        {
            get { return _privateTypeProperty.GetValue(); }
            set { _privateTypeProperty.SetValue(value); }
        }
        private readonly Property<bool> _privateIsCommitProperty = new Property<bool>();
        public Property<bool> IsCommitProperty
        {
            get { return _privateIsCommitProperty; }
        }

        public bool IsCommit
        {
            get { return _privateIsCommitProperty.GetValue(); }
            set { _privateIsCommitProperty.SetValue(value); }
        }
        /// <summary>
        /// These four are plain fields, so setting them writes the field directly. A change made
        /// after a row is shown is not announced through any Property.
        /// </summary>
        private string createTime;
        private string out_trade_no;
        private string msg;
        private string merchant_types;

        public string CreateTime { get => createTime; set => createTime = value; }
        public string OutTradeNo { get => out_trade_no; set => out_trade_no = value; }
        public string Msg { get => msg; set => msg = value; }
        public string MerchantTypes { get => merchant_types; set => merchant_types = value; }

    }
    /// <summary>
    /// 用于下拉列表显示存储类。
    /// </summary>
    public class SettlementItem : ItemContext
    {
        private readonly Property<string> _privateNameProperty = new Property<string>();
        public Property<string> NameProperty
        {
            get { return _privateNameProperty; }
        }

        public string Name
        {
            get { return _privateNameProperty.GetValue(); }
            set { _privateNameProperty.SetValue(value); }
        }
        private readonly Property<string> _privateAccountProperty = new Property<string>();
        public Property<string> AccountProperty
        {
            get { return _privateAccountProperty; }
        }

        public string Account
        {
            get { return _privateAccountProperty.GetValue(); }
            set { _privateAccountProperty.SetValue(value); }
        }
        /// <summary>
        /// MerchantType and Type are separate integer properties, and nothing in this class ties
        /// one to the other.
        /// </summary>
        private readonly Property<int> _privateMerchantTypeProperty = new Property<int>();
        public Property<int> MerchantTypeProperty
        {
            get { return _privateMerchantTypeProperty; }
        }

        public int MerchantType
        {
            get { return _privateMerchantTypeProperty.GetValue(); }
            set { _privateMerchantTypeProperty.SetValue(value); }
        }
        private readonly Property<int> _privateTypeProperty = new Property<int>();
        public Property<int> TypeProperty
        {
            get { return _privateTypeProperty; }
        }

        public int Type
        {
            get { return _privateTypeProperty.GetValue(); }
            set { _privateTypeProperty.SetValue(value); }
        }
        /// <summary>
        /// These are plain fields, as in MerchantItem. OutTradeNo is declared in both row types
        /// with the same backing name.
        /// </summary>
        private string out_trade_no;
        private string license_no;
        private string fullname;

        public string OutTradeNo { get => out_trade_no; set => out_trade_no = value; }
        public string LicenseNo { get => license_no; set => license_no = value; }
        public string Fullname { get => fullname; set => fullname = value; }
    }
}
