/*
 * Holds the data for one row of a merchant list: a name, an id, an amount kept as text and a flag.
 * Each value is stored in a Property object. The object is exposed through the XxxProperty
 * accessor and the value through a plain getter and setter that call GetValue and SetValue.
 */
using GameFramework.Event;
using GameFramework.Localization;
using GameFramework.ObjectPool;

namespace StarForce
{
	/// <summary>
	/// Derives from ItemContext like AccountItem does, so a row of this kind can also carry the
	/// OnItemClick handler that ItemContext provides.
	/// </summary>
	public class SerMerchantItem : ItemContext
	{
        private readonly Property<string> _privateNameProperty = new Property<string>();
        public Property<string> NameProperty
        {
            get
            {
                return _privateNameProperty;
            }
        }

        public string Name
        {
            get
            {
                return _privateNameProperty.GetValue();
            }
            set
            {
                _privateNameProperty.SetValue(value);
            }
        }

        private readonly Property<string> _privateIdProperty = new Property<string>();
        public Property<string> IdProperty
        {
            get
            {
                return _privateIdProperty;
            }
        }

        public string Id
        {
            get
            {
                return _privateIdProperty.GetValue();
            }
            set
            {
                _privateIdProperty.SetValue(value);
            }
        }

        /// <summary>
        /// Kept as a string, so any number formatting is done by whoever sets it, and no arithmetic
        /// happens in this class.
        /// </summary>
        private readonly Property<string> _privateMoneyProperty = new Property<string>();
        public Property<string> MoneyProperty
        {
            get
            {
                return _privateMoneyProperty;
            }
        }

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
        /// <summary>
        /// Nothing in this class sets the flag; its value comes only from callers.
        /// </summary>
        private readonly Property<bool> _privateFlagActiveProperty = new Property<bool>();
        public Property<bool> FlagActiveProperty
        {
            get
            {
                return _privateFlagActiveProperty;
            }
        }

        public bool FlagActive
        {
            get
            {
                return _privateFlagActiveProperty.GetValue();
            }
            set
            {
                _privateFlagActiveProperty.SetValue(value);
            }
        }




    }
}
