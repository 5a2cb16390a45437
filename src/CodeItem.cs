/*
 * A list-row view model for one payment-code entry. Each of its four values lives in a Property
 * wrapper and is exposed twice: once as the wrapper itself, and once as a plain property that
 * reads and writes through GetValue and SetValue. PaymentCodePage fills these rows from the
 * findMerchantPayCodeList reply, and it reads merchant_code back when a row's click event fires.
 */
using GameFramework;

namespace StarForce
{
    public class CodeItem : ItemContext
    {
        /// <summary>
        /// The field is readonly, so the wrapper object stays the same for the item's lifetime and
        /// only the value it holds changes through ShopName.
        /// </summary>
        private readonly Property<string> _privateShopNameProperty = new Property<string>();
        public Property<string> ShopNameProperty
        {
            get
            {
                return _privateShopNameProperty;
            }
        }
        public string ShopName
        {
            get
            {
                return _privateShopNameProperty.GetValue();
            }
            set
            {
                _privateShopNameProperty.SetValue(value);
            }
        }
        /// <summary>
        /// PaymentCodePage sets this flag by casting each list entry's isBind value to bool.
        /// </summary>
        private readonly Property<bool> _privateBindActiveProperty = new Property<bool>();
        public Property<bool> BindActiveProperty
        {
            get
            {
                return _privateBindActiveProperty;
            }
        }
        public bool BindActive
        {
            get
            {
                return _privateBindActiveProperty.GetValue();
            }
            set
            {
                _privateBindActiveProperty.SetValue(value);
            }
        }
        private readonly Property<string> _privateCodeProperty = new Property<string>();
        public Property<string> CodeProperty
        {
            get
            {
                return _privateCodeProperty;
            }
        }
        public string Code
        {
            get
            {
                return _privateCodeProperty.GetValue();
            }
            set
            {
                _privateCodeProperty.SetValue(value);
            }
        }
        /// <summary>
        /// PaymentCodePage stores this key when the row is clicked, and Sure later sends it as
        /// merchant_code in the bindMerchantPayCode request.
        /// </summary>
        private readonly Property<string> _privatemerchant_codeProperty = new Property<string>();
        public Property<string> merchant_codeProperty
        {
            get
            {
                return _privatemerchant_codeProperty;
            }
        }
        public string merchant_code
        {
            get
            {
                return _privatemerchant_codeProperty.GetValue();
            }
            set
            {
                _privatemerchant_codeProperty.SetValue(value);
            }
        }
    }
}
