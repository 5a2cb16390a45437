/*
 * Holds the bindable state of the cash-out page: the balance text and the typed amount. Each value
 * has a plain accessor and an accessor that returns its Property for binding. Its button handlers
 * close the form, open the record page or hand the withdrawal to the page.
 */
using UnityGameFramework.Runtime;

namespace StarForce
{
    public class ExtensionCashOutPageModel : UGuiFormModel<ExtensionCashOutPage, ExtensionCashOutPageModel>
    {
        private readonly Property<string> _privateavailableAmountProperty = new Property<string>();

        public Property<string> availableAmountProperty
        {
            get
            {
                return _privateavailableAmountProperty;
            }
        }

        public string availableAmount
        {
            get
            {
                return _privateavailableAmountProperty.GetValue();
            }
            set
            {
                _privateavailableAmountProperty.SetValue(value);
            }
        }

        private readonly Property<string> _privateInputAmountProperty = new Property<string>();

        public Property<string> InputAmountProperty
        {
            get
            {
                return _privateInputAmountProperty;
            }
        }

        public string InputAmount
        {
            get
            {
                return _privateInputAmountProperty.GetValue();
            }
            set
            {
                _privateInputAmountProperty.SetValue(value);
            }
        }

        public void GetBack()
        {
            OnTapClose();
        }

        public void OpenCashOutRecord()
        {
            // The model itself is passed as userData to the cash-out order form.
            GameEntry.UI.OpenUIForm(UIFormId.CashOutOrderPage, this);
        }

        public void GetWithdraw()
        {
            // Page.GetWithdraw posts only the date stored when the page opened. InputAmount is not
            // part of that request.
            Page.GetWithdraw();
        }
    }
}
