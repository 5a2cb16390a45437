/*
 * Bindable row data for an order list: money, time and date text, and a CanTiXian flag. Each value
 * sits in a readonly Property exposed as XProperty, with a plain accessor that reads and writes
 * through GetValue and SetValue.
 */
using UnityGameFramework.Runtime;

namespace StarForce
{
    public class OrderItem : ItemContext
    {
        private readonly Property<string> _privateMoneyProperty = new Property<string>();
        public Property<string> MoneyProperty
        {
            get
            {
                return _privateMoneyProperty;
            }
        }
        /// <summary>
        /// Held as text, so any number formatting happens before the value is set.
        /// </summary>
        public string Money
        {
            get
            {
                return _privateMoneyProperty.GetValue();
            }
            set
            {
                _privateMoneyProperty.SetValue(value);
            }
        }

        private readonly Property<string> _privateTimeProperty = new Property<string>();
        public Property<string> TimeProperty
        {
            get
            {
                return _privateTimeProperty;
            }
        }
        /// <summary>
        /// Time and DateStr are separate strings; this type does not derive one from the other.
        /// </summary>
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

        private readonly Property<bool> _privateCanTiXianProperty = new Property<bool>();
        public Property<bool> CanTiXianProperty
        {
            get
            {
                return _privateCanTiXianProperty;
            }
        }
        /// <summary>
        /// A plain flag stored like the other fields; this type never sets it itself.
        /// </summary>
        public bool CanTiXian
        {
            get
            {
                return _privateCanTiXianProperty.GetValue();
            }
            set
            {
                _privateCanTiXianProperty.SetValue(value);
            }
        }

        private readonly Property<string> _privateDateStrProperty = new Property<string>();
        public Property<string> DateStrProperty
        {
            get
            {
                return _privateDateStrProperty;
            }
        }
        public string DateStr
        {
            get
            {
                return _privateDateStrProperty.GetValue();
            }
            set
            {
                _privateDateStrProperty.SetValue(value);
            }
        }
    }
}
