/*
 * Holds a phone number and a Calculation string as bindable properties. Next and ChangeCode
 * forward to the page.
 */
using UnityGameFramework.Runtime;

namespace StarForce
{
    public class ImageCodePageModel : UGuiFormModel<ImageCodePage, ImageCodePageModel>
    {
        private readonly Property<string> _privateTelProperty = new Property<string>();

        public Property<string> TelProperty
        {
            get
            {
                return _privateTelProperty;
            }
        }

        /// <summary>
        /// ForgetPasswordPageModel opens this form with a TelCodeData carrying the phone number.
        /// </summary>
        public string Tel
        {
            get
            {
                return _privateTelProperty.GetValue();
            }
            set
            {
                _privateTelProperty.SetValue(value);
            }
        }

        private readonly Property<string> _privateCalculationProperty = new Property<string>();

        public Property<string> CalculationProperty
        {
            get
            {
                return _privateCalculationProperty;
            }
        }

        public string Calculation
        {
            get
            {
                return _privateCalculationProperty.GetValue();
            }
            set
            {
                _privateCalculationProperty.SetValue(value);
            }
        }

        /// <summary>
        /// Forwards to the page's Next.
        /// </summary>
        public void Next()
        {
            Page.Next();
        }

        /// <summary>
        /// Forwards to the page's ChangeCode.
        /// </summary>
        public void ChangeCode()
        {
            Page.ChangeCode();
        }
    }
}
