/*
 * A row of the merchant reward message list, filled by MessageListPage from one
 * selectMerchantFreesInfoList entry. Every field is a readonly Property wrapped by a plain
 * accessor that goes through GetValue and SetValue. Most fields hold text the page has already
 * formatted rather than raw numbers, so any change to the display format belongs in the page, not
 * here.
 */
using System;
using UnityGameFramework.Runtime;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using UnityEngine;
using GameFramework.Event;

namespace StarForce
{
    public class MessageItem : ItemContext
    {
        private readonly Property<bool> _privateis_readProperty = new Property<bool>();
        public Property<bool> is_readProperty
        {
            get
            {
                return _privateis_readProperty;
            }
        }
        /// <summary>
        /// True only when the server's is_read value reads "1"; any other value counts as unread.
        /// </summary>
        public bool is_read
        {
            get
            {
                return _privateis_readProperty.GetValue();
            }
            set
            {
                _privateis_readProperty.SetValue(value);
            }
        }

        private readonly Property<string> _privateamountProperty = new Property<string>();
        public Property<string> amountProperty
        {
            get
            {
                return _privateamountProperty;
            }
        }
        /// <summary>
        /// Finished display text built by the page from the server amount divided by 100 and the
        /// rate divided by 10.
        /// </summary>
        public string amount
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

        private readonly Property<string> _privaterate_amountProperty = new Property<string>();
        public Property<string> rate_amountProperty
        {
            get
            {
                return _privaterate_amountProperty;
            }
        }
        /// <summary>
        /// Whole-number text: the server's rate_amount after integer division by 1000000, so
        /// 2500000 shows as "2" and 999999 as "0".
        /// </summary>
        public string rate_amount
        {
            get
            {
                return _privaterate_amountProperty.GetValue();
            }
            set
            {
                _privaterate_amountProperty.SetValue(value);
            }
        }

        private readonly Property<string> _privatetypeProperty = new Property<string>();
        public Property<string> typeProperty
        {
            get
            {
                return _privatetypeProperty;
            }
        }
        /// <summary>
        /// type and frees are copied as strings, exactly as the server sent them.
        /// </summary>
        public string type
        {
            get
            {
                return _privatetypeProperty.GetValue();
            }
            set
            {
                _privatetypeProperty.SetValue(value);
            }
        }

        private readonly Property<string> _privatefreesProperty = new Property<string>();
        public Property<string> freesProperty
        {
            get
            {
                return _privatefreesProperty;
            }
        }
        public string frees
        {
            get
            {
                return _privatefreesProperty.GetValue();
            }
            set
            {
                _privatefreesProperty.SetValue(value);
            }
        }

        private readonly Property<DateTime> _privatedateProperty = new Property<DateTime>();
        public Property<DateTime> dateProperty
        {
            get
            {
                return _privatedateProperty;
            }
        }
        /// <summary>
        /// Converted from the server's date stamp by DateUtility.StampToDateTime.
        /// </summary>
        public DateTime date
        {
            get
            {
                return _privatedateProperty.GetValue();
            }
            set
            {
                _privatedateProperty.SetValue(value);
            }
        }
    }
}
