/*
 * Holds the display text of the payment detail page. Each value is a readonly Property exposed as
 * XProperty, beside a plain accessor that reads and writes through GetValue and SetValue.
 * OrderMsgPage fills these fields from one GetLiRecordItem when it opens, with PayStyle set only
 * for known products. GetBack closes the page through OnTapClose. The fields are all strings, so
 * every amount arrives here already as text and no arithmetic happens in this model.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityGameFramework.Runtime;

namespace StarForce
{
    public class OrderMsgPageModel : UGuiFormModel<OrderMsgPage, OrderMsgPageModel>
    {
        private readonly Property<string> _privateTitleMoneyProperty = new Property<string>();
        public Property<string> TitleMoneyProperty
        {
            get
            {
                return _privateTitleMoneyProperty;
            }
        }
        /// <summary>
        /// Heading amount: the record's RealMoney, formatted as text with the pattern "{0}".
        /// </summary>
        public string TitleMoney
        {
            get
            {
                return _privateTitleMoneyProperty.GetValue();
            }
            set
            {
                _privateTitleMoneyProperty.SetValue(value);
            }
        }

        private readonly Property<string> _privateAmountProperty = new Property<string>();
        public Property<string> AmountProperty
        {
            get
            {
                return _privateAmountProperty;
            }
        }
        /// <summary>
        /// The record's TotalMoney, copied as given.
        /// </summary>
        public string Amount
        {
            get
            {
                return _privateAmountProperty.GetValue();
            }
            set
            {
                _privateAmountProperty.SetValue(value);
            }
        }

        private readonly Property<string> _privateFeesProperty = new Property<string>();
        public Property<string> FeesProperty
        {
            get
            {
                return _privateFeesProperty;
            }
        }
        /// <summary>
        /// The record's FormalitiesMoney, copied as given.
        /// </summary>
        public string Fees
        {
            get
            {
                return _privateFeesProperty.GetValue();
            }
            set
            {
                _privateFeesProperty.SetValue(value);
            }
        }

        private readonly Property<string> _privateRealMoneyProperty = new Property<string>();
        public Property<string> RealMoneyProperty
        {
            get
            {
                return _privateRealMoneyProperty;
            }
        }
        /// <summary>
        /// Comes from the same RealMoney as TitleMoney, but is stored without passing through the
        /// formatter.
        /// </summary>
        public string RealMoney
        {
            get
            {
                return _privateRealMoneyProperty.GetValue();
            }
            set
            {
                _privateRealMoneyProperty.SetValue(value);
            }
        }

        private readonly Property<string> _privaterateProperty = new Property<string>();
        public Property<string> rateProperty
        {
            get
            {
                return _privaterateProperty;
            }
        }
        /// <summary>
        /// Fee rate text that already carries the per-mille sign, for example "6‰".
        /// </summary>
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
        /// Text for the payment state; empty for state codes with no label.
        /// </summary>
        private readonly Property<string> _privateNowStateProperty = new Property<string>();
        public Property<string> NowStateProperty
        {
            get
            {
                return _privateNowStateProperty;
            }
        }
        public string NowState
        {
            get
            {
                return _privateNowStateProperty.GetValue();
            }
            set
            {
                _privateNowStateProperty.SetValue(value);
            }
        }

        private readonly Property<string> _privatePayStyleProperty = new Property<string>();
        public Property<string> PayStyleProperty
        {
            get
            {
                return _privatePayStyleProperty;
            }
        }
        /// <summary>
        /// Label for the payment product. It is set only for the two scan-code products and
        /// otherwise keeps its earlier value.
        /// </summary>
        public string PayStyle
        {
            get
            {
                return _privatePayStyleProperty.GetValue();
            }
            set
            {
                _privatePayStyleProperty.SetValue(value);
            }
        }

        private readonly Property<string> _privateGetDateProperty = new Property<string>();
        public Property<string> GetDateProperty
        {
            get
            {
                return _privateGetDateProperty;
            }
        }
        /// <summary>
        /// The record's Time value, copied as given.
        /// </summary>
        public string GetDate
        {
            get
            {
                return _privateGetDateProperty.GetValue();
            }
            set
            {
                _privateGetDateProperty.SetValue(value);
            }
        }

        private readonly Property<string> _privateOutradeNoProperty = new Property<string>();
        public Property<string> OutradeNoProperty
        {
            get
            {
                return _privateOutradeNoProperty;
            }
        }
        /// <summary>
        /// The record's outTradeNo value, shown as the order number.
        /// </summary>
        public string OutradeNo
        {
            get
            {
                return _privateOutradeNoProperty.GetValue();
            }
            set
            {
                _privateOutradeNoProperty.SetValue(value);
            }
        }

        /// <summary>
        /// Back button handler; it closes the page through the base class's OnTapClose.
        /// </summary>
        public void GetBack()
        {
            OnTapClose();
        }
    }
}
