/*
 * Bindable state for the password reset page: phone, code, both passwords and the resend cooldown,
 * each a Property behind a plain accessor. GetImageCode opens the image-code form and starts the
 * cooldown, which the page's OnUpdate then counts down. ChangePassword forwards to the page for
 * validation and posting.
 */
using UnityGameFramework.Runtime;

namespace StarForce
{
    public class ForgetPasswordPageModel : UGuiFormModel<ForgetPasswordPage, ForgetPasswordPageModel>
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
        /// Phone number; both GetImageCode and ChangePassword refuse to go on while it is empty.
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

        private readonly Property<string> _privateCodeProperty = new Property<string>();

        public Property<string> CodeProperty
        {
            get
            {
                return _privateCodeProperty;
            }
        }

        /// <summary>
        /// Verification code; ChangePassword requires it to be non-empty.
        /// </summary>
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

        private readonly Property<string> _privatePasswordProperty = new Property<string>();

        public Property<string> PasswordProperty
        {
            get
            {
                return _privatePasswordProperty;
            }
        }

        public string Password
        {
            get
            {
                return _privatePasswordProperty.GetValue();
            }
            set
            {
                _privatePasswordProperty.SetValue(value);
            }
        }

        private readonly Property<string> _privateConfirmPasswordProperty = new Property<string>();

        public Property<string> ConfirmPasswordProperty
        {
            get
            {
                return _privateConfirmPasswordProperty;
            }
        }

        /// <summary>
        /// Compared with Password by ChangePassword before anything is posted.
        /// </summary>
        public string ConfirmPassword
        {
            get
            {
                return _privateConfirmPasswordProperty.GetValue();
            }
            set
            {
                _privateConfirmPasswordProperty.SetValue(value);
            }
        }

        private readonly Property<string> _privateTimeOutTxtProperty = new Property<string>();

        public Property<string> TimeOutTxtProperty
        {
            get
            {
                return _privateTimeOutTxtProperty;
            }
        }

        /// <summary>
        /// Countdown label written by the page each frame while TimeOutActive is true.
        /// </summary>
        public string TimeOutTxt
        {
            get
            {
                return _privateTimeOutTxtProperty.GetValue();
            }
            set
            {
                _privateTimeOutTxtProperty.SetValue(value);
            }
        }

        private readonly Property<float> _privateTimeOutProperty = new Property<float>();

        public Property<float> TimeOutProperty
        {
            get
            {
                return _privateTimeOutProperty;
            }
        }

        /// <summary>
        /// Remaining cooldown in seconds; it starts at 180 and is reset to 180 when it goes below
        /// zero.
        /// </summary>
        public float TimeOut
        {
            get
            {
                return _privateTimeOutProperty.GetValue();
            }
            set
            {
                _privateTimeOutProperty.SetValue(value);
            }
        }

        private readonly Property<bool> _privateTimeOutActiveProperty = new Property<bool>();

        public Property<bool> TimeOutActiveProperty
        {
            get
            {
                return _privateTimeOutActiveProperty;
            }
        }

        /// <summary>
        /// True from a GetImageCode call until the countdown drops below zero.
        /// </summary>
        public bool TimeOutActive
        {
            get
            {
                return _privateTimeOutActiveProperty.GetValue();
            }
            set
            {
                _privateTimeOutActiveProperty.SetValue(value);
            }
        }

        public void GetImageCode()
        {
            if (string.IsNullOrEmpty(Tel))
            {
                GameEntry.UI.OpenTipPage("手机号不能为空", TipType.Warning);
                return;
            }

            // A call during the cooldown does nothing, so the image-code form cannot be reopened
            // early.
            if (TimeOutActive)
                return;

            TelCodeData telCodeData = new TelCodeData();
            telCodeData.Tel = Tel;
            // Type 1 is the value this form passes; the phone number goes with it.
            telCodeData.Type = 1;
            GameEntry.UI.OpenUIForm(UIFormId.ImageCodePage, telCodeData);
            // The cooldown starts as soon as the form opens, not when a code is sent.
            TimeOutActive = true;
        }

        public void ChangePassword()
        {
            Page.ChangePassword();
        }
    }
}
