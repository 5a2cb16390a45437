/*
 * Holds the bindable state of the account deletion page: whether the second step is shown, and
 * three server flags that block deletion while any of them is true. ApplyBtn and ApplyBtnSecond
 * forward to AccountOutPage. CloseSecond only hides the second step and leaves the flags
 * unchanged.
 */
using GameFramework.Event;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using UnityEngine;
using GameFramework;
using UnityGameFramework.Runtime;
using GameFramework.Resource;

namespace StarForce
{
    public class AccountOutPageModel : UGuiFormModel<AccountOutPage, AccountOutPageModel>
    {
        private readonly Property<bool> _privateSecondActiveProperty = new Property<bool>();
        public Property<bool> SecondActiveProperty => _privateSecondActiveProperty;
        /// <summary>
        /// False on open, true after ApplyBtn, and false again after CloseSecond.
        /// </summary>
        public bool SecondActive
        {
            get { return _privateSecondActiveProperty.GetValue(); }
            set { _privateSecondActiveProperty.SetValue(value); }
        }

        private readonly Property<bool> _privateisXftAccountProperty = new Property<bool>();
        public Property<bool> isXftAccountProperty => _privateisXftAccountProperty;
        public bool isXftAccount
        {
            get { return _privateisXftAccountProperty.GetValue(); }
            set { _privateisXftAccountProperty.SetValue(value); }
        }
        private readonly Property<bool> _privateisMerchantProperty = new Property<bool>();
        public Property<bool> isMerchantProperty => _privateisMerchantProperty;
        public bool isMerchant
        {
            get { return _privateisMerchantProperty.GetValue(); }
            set { _privateisMerchantProperty.SetValue(value); }
        }
        private readonly Property<bool> _privateisServiceProperty = new Property<bool>();
        public Property<bool> isServiceProperty => _privateisServiceProperty;
        public bool isService
        {
            get { return _privateisServiceProperty.GetValue(); }
            set { _privateisServiceProperty.SetValue(value); }
        }

        public void ApplyBtn()
        {
            Page.ApplyBtn();
        }
        public void CloseSecond()
        {
            SecondActive = false;
        }
        public void ApplyBtnSecond()
        {
            Page.ApplyBtnSecond();
        }
    }
}
