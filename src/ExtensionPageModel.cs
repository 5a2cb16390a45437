/*
 * Bindable state for ExtensionPage. Each value is a Property behind a plain get/set accessor, with
 * a second accessor that returns the Property itself for binding. Button handlers either flip
 * panel flags directly or forward to the page. The tips panel is animated with DOTween on Scale:
 * Open sets Tips and grows Scale from zero to one over one second. Mask shrinks it back and clears
 * Tips only when the shrink finishes.
 */
using GameFramework;
using GameFramework.Event;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using UnityEngine;
using UnityGameFramework.Runtime;
using DG.Tweening;
namespace StarForce
{
    public class ExtensionPageModel : UGuiFormModel<ExtensionPage, ExtensionPageModel>
    {
        /// <summary>
        /// Set true on open and when "promote" returns null data. Set false once earnings arrive or
        /// a license code is accepted.
        /// </summary>
        private readonly Property<bool> _privateNoActiveProperty = new Property<bool>();

        public Property<bool> NoActiveProperty
        {
            get
            {
                return _privateNoActiveProperty;
            }
        }

        public bool NoActive
        {
            get
            {
                return _privateNoActiveProperty.GetValue();
            }
            set
            {
                _privateNoActiveProperty.SetValue(value);
            }
        }

        /// <summary>
        /// Share panel visibility: cleared on open, set by OpenShare and cleared by CloseShare.
        /// </summary>
        private readonly Property<bool> _privateShareActiveProperty = new Property<bool>();

        public Property<bool> ShareActiveProperty
        {
            get
            {
                return _privateShareActiveProperty;
            }
        }

        public bool ShareActive
        {
            get
            {
                return _privateShareActiveProperty.GetValue();
            }
            set
            {
                _privateShareActiveProperty.SetValue(value);
            }
        }

        /// <summary>
        /// Income as a yuan string already converted from cents by the page.
        /// </summary>
        private readonly Property<string> _privateincomeProperty = new Property<string>();

        public Property<string> incomeProperty
        {
            get
            {
                return _privateincomeProperty;
            }
        }

        public string income
        {
            get
            {
                return _privateincomeProperty.GetValue();
            }
            set
            {
                _privateincomeProperty.SetValue(value);
            }
        }

        /// <summary>
        /// Raw integer copied from the "amount" field of the promote reply.
        /// </summary>
        private readonly Property<int> _privateamountProperty = new Property<int>();

        public Property<int> amountProperty
        {
            get
            {
                return _privateamountProperty;
            }
        }

        public int amount
        {
            get
            {
                return _privateamountProperty.GetValue();
            }
            set
            {
                _privateamountProperty.SetValue(value);
            }
        }

        /// <summary>
        /// Promotion code text, already including its label prefix.
        /// </summary>
        private readonly Property<string> _privatecodeProperty = new Property<string>();

        public Property<string> codeProperty
        {
            get
            {
                return _privatecodeProperty;
            }
        }

        public string code
        {
            get
            {
                return _privatecodeProperty.GetValue();
            }
            set
            {
                _privatecodeProperty.SetValue(value);
            }
        }

        /// <summary>
        /// Rate text with a per-mille sign, formatted from the raw server number.
        /// </summary>
        private readonly Property<string> _privaterateProperty = new Property<string>();

        public Property<string> rateProperty
        {
            get
            {
                return _privaterateProperty;
            }
        }

        public string rate
        {
            get
            {
                return _privaterateProperty.GetValue();
            }
            set
            {
                _privaterateProperty.SetValue(value);
            }
        }

        /// <summary>
        /// The server's is_withdraw value kept as its string form.
        /// </summary>
        private readonly Property<string> _privateis_withdrawProperty = new Property<string>();

        public Property<string> is_withdrawProperty
        {
            get
            {
                return _privateis_withdrawProperty;
            }
        }

        public string is_withdraw
        {
            get
            {
                return _privateis_withdrawProperty.GetValue();
            }
            set
            {
                _privateis_withdrawProperty.SetValue(value);
            }
        }

        /// <summary>
        /// Two-decimal yuan text the page computes from income, rate and promoteIncome. It is not
        /// the server's own available_amount field.
        /// </summary>
        private readonly Property<string> _privateavailable_amountProperty = new Property<string>();

        public Property<string> available_amountProperty
        {
            get
            {
                return _privateavailable_amountProperty;
            }
        }

        public string available_amount
        {
            get
            {
                return _privateavailable_amountProperty.GetValue();
            }
            set
            {
                _privateavailable_amountProperty.SetValue(value);
            }
        }

        /// <summary>
        /// Promotion income in yuan, converted from cents.
        /// </summary>
        private readonly Property<string> _privatepromoteIncomeProperty = new Property<string>();

        public Property<string> promoteIncomeProperty
        {
            get
            {
                return _privatepromoteIncomeProperty;
            }
        }

        public string promoteIncome
        {
            get
            {
                return _privatepromoteIncomeProperty.GetValue();
            }
            set
            {
                _privatepromoteIncomeProperty.SetValue(value);
            }
        }

        /// <summary>
        /// Referral count text with its label prefix.
        /// </summary>
        private readonly Property<string> _privaterefereeNumProperty = new Property<string>();

        public Property<string> refereeNumProperty
        {
            get
            {
                return _privaterefereeNumProperty;
            }
        }

        public string refereeNum
        {
            get
            {
                return _privaterefereeNumProperty.GetValue();
            }
            set
            {
                _privaterefereeNumProperty.SetValue(value);
            }
        }

        /// <summary>
        /// Year-month text. It is unpadded when set on open and yyyy-MM after ChooseTime.
        /// </summary>
        private readonly Property<string> _privateTimeProperty = new Property<string>();

        public Property<string> TimeProperty
        {
            get
            {
                return _privateTimeProperty;
            }
        }

        public string Time
        {
            get
            {
                return _privateTimeProperty.GetValue();
            }
            set
            {
                _privateTimeProperty.SetValue(value);
            }
        }

        /// <summary>
        /// Date picker visibility: cleared on open and after a choice, set by OpenTimeChoose.
        /// </summary>
        private readonly Property<bool> _privateTimeActiveProperty = new Property<bool>();

        public Property<bool> TimeActiveProperty
        {
            get
            {
                return _privateTimeActiveProperty;
            }
        }

        public bool TimeActive
        {
            get
            {
                return _privateTimeActiveProperty.GetValue();
            }
            set
            {
                _privateTimeActiveProperty.SetValue(value);
            }
        }

        /// <summary>
        /// Rebuilt on each account-list reply. Select changes the items' State values in place.
        /// </summary>
        private readonly Collection<AccountItem> _privateAccountItemCollection = new Collection<AccountItem>();

        public Collection<AccountItem> AccountItem
        {
            get
            {
                return _privateAccountItemCollection;
            }
        }

        /// <summary>
        /// Set to 0 on open, on earnings and on an empty list; 1 for a non-empty list; 2 after a
        /// pick.
        /// </summary>
        private readonly Property<int> _privateTypeProperty = new Property<int>();

        public Property<int> TypeProperty
        {
            get
            {
                return _privateTypeProperty;
            }
        }

        public int Type
        {
            get
            {
                return _privateTypeProperty.GetValue();
            }
            set
            {
                _privateTypeProperty.SetValue(value);
            }
        }

        /// <summary>
        /// True while the tips panel is shown. Only the shrink's completion callback sets it back
        /// to false.
        /// </summary>
        private readonly Property<bool> _privateTipsProperty = new Property<bool>();

        public Property<bool> TipsProperty
        {
            get
            {
                return _privateTipsProperty;
            }
        }

        public bool Tips
        {
            get
            {
                return _privateTipsProperty.GetValue();
            }
            set
            {
                _privateTipsProperty.SetValue(value);
            }
        }

        /// <summary>
        /// Driven by the Open and Mask tweens through getter and setter lambdas, so each tween step
        /// goes through SetValue.
        /// </summary>
        private readonly Property<Vector3> _privateScaleProperty = new Property<Vector3>();

        public Property<Vector3> ScaleProperty
        {
            get
            {
                return _privateScaleProperty;
            }
        }

        public Vector3 Scale
        {
            get
            {
                return _privateScaleProperty.GetValue();
            }
            set
            {
                _privateScaleProperty.SetValue(value);
            }
        }

        /// <summary>
        /// Handle to the running grow tween, checked by Mask.
        /// </summary>
        Tweener m_Open;
        /// <summary>
        /// Handle to the running shrink tween, killed by Open and checked by Mask.
        /// </summary>
        Tweener m_Close;
        public void Open()
        {
            // A shrink still running would hide the panel when it ends.
            m_Close?.Kill();
            Tips = true;
            // Starting from zero makes every open grow from nothing, whatever scale an earlier
            // tween left.
            Scale = Vector3.zero;
            m_Open = DOTween.To(() => Scale, x => Scale = x, Vector3.one, 1);
        }
        public void Mask()
        {
            // Taps are ignored while either tween is playing, so no second tween competes for
            // Scale. Because && binds tighter than ||, each null check guards only its own tween.
            if (m_Open != null && m_Open.IsPlaying() || m_Close != null && m_Close.IsPlaying())
                return;
            // Tips turns false only once the one-second shrink completes, so the panel stays
            // visible while it shrinks.
            m_Close= DOTween.To(() => Scale, x => Scale = x, Vector3.zero, 1).OnComplete(() => Tips = false);
        }

        public void OpenOrderPage()
        {
            Page.OpenOrderPage();
        }

        /// <summary>
        /// The page opens the cash-out form with a seconds stamp of the current time.
        /// </summary>
        public void OpenCaseOutPage()
        {
            Page.OpenCaseOutPage();
        }

        public void OpenInNetRecord()
        {
            Page.OpenInNetRecord();
        }

        public void OpenCashOutOrderPage()
        {
            Page.OpenCashOutOrderPage();
        }

        public void OpenShare()
        {
            ShareActive = true;
        }

        public void CloseShare()
        {
            ShareActive = false;
        }

        public void SaveShare()
        {
            Page.SaveShare();
        }

        public void OpenTimeChoose()
        {
            TimeActive = true;
        }

        public void CloseTimeChoose()
        {
            TimeActive = false;
        }

        /// <summary>
        /// The page reads the picker's selection, updates Time and requests data for that month.
        /// </summary>
        public void ChooseTime()
        {
            Page.ChooseTime();
        }

        public void MerchantAccount()
        {
            Page.MerchantAccount();
        }

        /// <summary>
        /// Binds the account stored by the last Select; its success reloads the chosen month.
        /// </summary>
        public void Next()
        {
            Page.Next();
        }
    }
}
