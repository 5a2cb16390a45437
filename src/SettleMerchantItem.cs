/*
 * Holds one merchant row for the settlement account model: Name and Money are bindable properties,
 * while MerchantCode is a plain field kept alongside them for code to read back from the item.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;
namespace StarForce
{
    public class SettleMerchantItem : ItemContext
    {
        private string merchant_code;
        public Property<string> NameProperty => _privateNameProperty;
        private readonly Property<string> _privateNameProperty = new Property<string>();
        public string Name { get => _privateNameProperty.GetValue(); set => _privateNameProperty.SetValue(value); }
        public Property<string> MoneyProperty => _privateMoneyProperty;
        private readonly Property<string> _privateMoneyProperty = new Property<string>();
        public string Money { get => _privateMoneyProperty.GetValue(); set => _privateMoneyProperty.SetValue(value); }

        public string MerchantCode { get => merchant_code; set => merchant_code = value; }
    }
}
