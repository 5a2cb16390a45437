/*
 * Holds the bindable state of ActiveAccountPage: a Type value set to 2 when the page opens with
 * data, the displayed name, and the amount text the user enters. Send forwards to the page, which
 * parses Amount as a decimal number of yuan.
 */
using System;
using UnityEngine;
using GameFramework;
using UnityGameFramework.Runtime;

namespace StarForce
{
    public class ActiveAccountPageModel : UGuiFormModel<ActiveAccountPage, ActiveAccountPageModel>
    {
        private readonly Property<int> _privateTypeProperty = new Property<int>();
        public Property<int> TypeProperty => _privateTypeProperty;
        public int Type
        {
            get { return _privateTypeProperty.GetValue(); }
            set { _privateTypeProperty.SetValue(value); }
        }
        private readonly Property<string> _privateNameProperty = new Property<string>();
        public Property<string> NameProperty => _privateNameProperty;
        public string Name
        {
            get { return _privateNameProperty.GetValue(); }
            set { _privateNameProperty.SetValue(value); }
        }
        private readonly Property<string> _privateAmountProperty = new Property<string>();
        public Property<string> AmountProperty => _privateAmountProperty;
        public string Amount
        {
            get { return _privateAmountProperty.GetValue(); }
            set { _privateAmountProperty.SetValue(value); }
        }
        public void Send()
        {
            Page.Send();
        }
    }
}
