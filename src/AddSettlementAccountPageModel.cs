/*
 * Holds the bindable state of the settlement-account page. Personal and Enterprise set Type to 1
 * and 2, so the chosen account kind is held in one value; Select is a separate bindable flag.
 * OnTapClose is overridden to hand the close tap to the page.
 */
using GameFramework.Event;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System;
using UnityEngine;
using GameFramework;
using UnityGameFramework.Runtime;
using GameFramework.Resource;

namespace StarForce
{
    public class AddSettlementAccountPageModel : UGuiFormModel<AddSettlementAccountPage, AddSettlementAccountPageModel>
    {
        private readonly Property<int> _privateTypeProperty = new Property<int>();
        public Property<int> TypeProperty => _privateTypeProperty;
        public int Type
        {
            get { return _privateTypeProperty.GetValue(); }
            set { _privateTypeProperty.SetValue(value); }
        }


        private readonly Property<bool> _privateSelectProperty = new Property<bool>();
        public Property<bool> SelectProperty => _privateSelectProperty;
        public bool Select
        {
            get { return _privateSelectProperty.GetValue(); }
            set { _privateSelectProperty.SetValue(value); }
        }
        public void Personal()
        {
            Type = 1;
        }
        public void Enterprise()
        {
            Type = 2;
        }

        public override void OnTapClose()
        {
            Page.OnTapClose();
        }
    }
}
