/*
 * Holds one administrator row: Name and Tel are bindable properties filled from the account and
 * telephone reply fields, and UserId keeps the user_id that the delete request later parses into
 * an integer.
 */
using LitJson;
using UnityEngine;
using UnityEngine.UI;
namespace StarForce
{
    public class ManagerItem : ItemContext
    {

        private string user_id;

        public Property<string> NameProperty => _privateNameProperty;
        private readonly Property<string> _privateNameProperty = new Property<string>();
        public string Name { get => _privateNameProperty.GetValue(); set => _privateNameProperty.SetValue(value); }
        public Property<string> TelProperty => _privateTelProperty;
        private readonly Property<string> _privateTelProperty = new Property<string>();
        public string Tel { get => _privateTelProperty.GetValue(); set => _privateTelProperty.SetValue(value); }

        public string UserId { get => user_id; set => user_id = value; }
    }
}
