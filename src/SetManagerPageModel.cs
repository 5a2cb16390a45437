/*
 * Holds the administrator list and the Type and Tel state for the manager page, and forwards the
 * add actions to it. Type is 1 after opening or a successful change and 2 after AddManager; a
 * close tap while Type is 2 returns to 1 instead of closing the form.
 */
using LitJson;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityGameFramework.Runtime;
namespace StarForce
{
    public class SetManagerPageModel : UGuiFormModel<SetManagerPage,SetManagerPageModel>
    {
        public Collection<ManagerItem> ManagerItem => _privateManagerItemCollection;
        private readonly Collection<ManagerItem> _privateManagerItemCollection = new Collection<ManagerItem>();
        public Property<int> TypeProperty => _privateTypeProperty;
        private readonly Property<int> _privateTypeProperty = new Property<int>();
        public int Type { get => _privateTypeProperty.GetValue(); set => _privateTypeProperty.SetValue(value); }
        public Property<string> TelProperty => _privateTelProperty;
        private readonly Property<string> _privateTelProperty = new Property<string>();
        public string Tel { get => _privateTelProperty.GetValue(); set => _privateTelProperty.SetValue(value); }

        public void AddManager()
        {
            Page.AddManager();
        }
        public void Add()
        {
            Page.Add();
        }
        /// <summary>
        /// Any Type other than 2 closes the form through the base handler.
        /// </summary>
        public override void OnTapClose()
        {
            if (Type == 2)
            {
                Type = 1;
            }
            else
            {
                base.OnTapClose();
            }
        }
    }
}
