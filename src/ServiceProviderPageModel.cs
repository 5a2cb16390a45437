/*
 * Holds the service-provider page's bindable state: provider figures and income totals as
 * display-ready strings, the list and provider flags, and the merchant item collection, all
 * written by the page from its request replies. Its public methods are the view's entry points:
 * list open and close are passed to the page, three others open further forms with this model as
 * their user data, and AddServer changes only local state.
 */
using GameFramework.Localization;
using UnityEngine;
using UnityGameFramework.Runtime;
using UnityEngine.Events;
using GameFramework.Resource;
using UnityEngine.UI;
using GameFramework.Network;
using ICSharpCode.SharpZipLib.Zip;
using Aliyun.OSS;
using UnityEngine.Networking;
using LitJson;
using DG.Tweening;
using GameFramework;
using GameFramework.Event;
using Newtonsoft.Json.Linq;

namespace StarForce
{
    public class ServiceProviderPageModel : UGuiFormModel<ServiceProviderPage,ServiceProviderPageModel>
    {
        /// <summary>
        /// True from OpenList onward, and set false by CloseList only after its slide-out tween
        /// completes.
        /// </summary>
        public Property<bool> MerChantListActiveProperty => _privateMerChantListActiveProperty;
        private readonly Property<bool> _privateMerChantListActiveProperty = new Property<bool>();
        public bool MerChantListActive { get => _privateMerChantListActiveProperty.GetValue(); set => _privateMerChantListActiveProperty.SetValue(value); }
        /// <summary>
        /// Set true by a promotion-info reply with state 3, recomputed as serviceNum == "0" by a
        /// provider-info reply, and cleared by AddServer.
        /// </summary>
        public Property<bool> IsNotServerProperty => _privateIsNotServerProperty;
        private readonly Property<bool> _privateIsNotServerProperty = new Property<bool>();
        public bool IsNotServer { get => _privateIsNotServerProperty.GetValue(); set => _privateIsNotServerProperty.SetValue(value); }
        /// <summary>
        /// A copy of serviceNum, set from the same reply; nothing else here writes it.
        /// </summary>
        public Property<string> MerChantLengthProperty => _privateMerChantLengthProperty;
        private readonly Property<string> _privateMerChantLengthProperty = new Property<string>();
        public string MerChantLength { get => _privateMerChantLengthProperty.GetValue(); set => _privateMerChantLengthProperty.SetValue(value); }

        /// <summary>
        /// serviceNum, day_quota, income, total and quota hold the reply values' text unchanged.
        /// </summary>
        public Property<string> serviceNumProperty => _privateserviceNumProperty;
        private readonly Property<string> _privateserviceNumProperty = new Property<string>();
        public string serviceNum { get => _privateserviceNumProperty.GetValue(); set => _privateserviceNumProperty.SetValue(value); }

        public Property<string> totalProperty => _privatetotalProperty;
        private readonly Property<string> _privatetotalProperty = new Property<string>();
        public string total { get => _privatetotalProperty.GetValue(); set => _privatetotalProperty.SetValue(value); }

        /// <summary>
        /// Already formatted as a percentage from the reply value divided by 10.
        /// </summary>
        public Property<string> rateProperty => _privaterateProperty;
        private readonly Property<string> _privaterateProperty = new Property<string>();
        public string rate { get => _privaterateProperty.GetValue(); set => _privaterateProperty.SetValue(value); }

        public Property<string> quotaProperty => _privatequotaProperty;
        private readonly Property<string> _privatequotaProperty = new Property<string>();
        public string quota { get => _privatequotaProperty.GetValue(); set => _privatequotaProperty.SetValue(value); }

        public Property<string> incomeProperty => _privateincomeProperty;
        private readonly Property<string> _privateincomeProperty = new Property<string>();
        public string income { get => _privateincomeProperty.GetValue(); set => _privateincomeProperty.SetValue(value); }

        /// <summary>
        /// Display text of the form "ID:" plus the id; the page keeps the bare id separately for
        /// its requests.
        /// </summary>
        public Property<string> facilitator_idProperty => _privatefacilitator_idProperty;
        private readonly Property<string> _privatefacilitator_idProperty = new Property<string>();
        public string facilitator_id { get => _privatefacilitator_idProperty.GetValue(); set => _privatefacilitator_idProperty.SetValue(value); }
        public Property<string> day_quotaProperty => _privateday_quotaProperty;
        private readonly Property<string> _privateday_quotaProperty = new Property<string>();
        public string day_quota { get => _privateday_quotaProperty.GetValue(); set => _privateday_quotaProperty.SetValue(value); }
        /// <summary>
        /// available_amount and the three income figures are the reply values divided by 100, with
        /// a ￥ prefix.
        /// </summary>
        public Property<string> available_amountProperty => _privateavailable_amountProperty;
        private readonly Property<string> _privateavailable_amountProperty = new Property<string>();
        public string available_amount { get => _privateavailable_amountProperty.GetValue(); set => _privateavailable_amountProperty.SetValue(value); }

        public Property<string> monthIncomeProperty => _privatemonthIncomeProperty;
        private readonly Property<string> _privatemonthIncomeProperty = new Property<string>();
        public string monthIncome { get => _privatemonthIncomeProperty.GetValue(); set => _privatemonthIncomeProperty.SetValue(value); }

        public Property<string> todayIncomeProperty => _privatetodayIncomeProperty;
        private readonly Property<string> _privatetodayIncomeProperty = new Property<string>();
        public string todayIncome { get => _privatetodayIncomeProperty.GetValue(); set => _privatetodayIncomeProperty.SetValue(value); }

        public Property<string> totalIncomeProperty => _privatetotalIncomeProperty;
        private readonly Property<string> _privatetotalIncomeProperty = new Property<string>();
        public string totalIncome { get => _privatetotalIncomeProperty.GetValue(); set => _privatetotalIncomeProperty.SetValue(value); }

        /// <summary>
        /// Filled by the page from the merchant list reply; the page finds items again by index
        /// when toggle replies arrive.
        /// </summary>
        public Collection<SerMerchantItem> SerMerchantItem => _privateSerMerchantItemCollection;
        private readonly Collection<SerMerchantItem> _privateSerMerchantItemCollection = new Collection<SerMerchantItem>();
        
        /// <summary>
        /// Forwards to the page, which owns the list's tween and its request.
        /// </summary>
        public void OpenList()
        {
            Page.OpenList();
        }
        public void CloseList()
        {
            Page.CloseList();
        }
        public void OpenApi()
        {
            GameEntry.UI.OpenUIForm(UIFormId.ProviderAPIPage,this);
        }
        public void openMore()
        {
            GameEntry.UI.OpenUIForm(UIFormId.OrderRecordPage, this);
        }
        public void Withdraw()
        {
            GameEntry.UI.OpenUIForm(UIFormId.CashOutPage, this);
        }
        /// <summary>
        /// Only flips the flag locally; no request is posted, so a later provider-info reply
        /// recomputes it.
        /// </summary>
        public void AddServer()
        {
            IsNotServer = false;
        }
    }
}
