/*
 * Holds the data behind a withdrawal-record list. CashOutRecordItem is one row, with name, time
 * and money in Property holders and the trade number in a plain field. CashOutOrderPageModel keeps
 * the filter: start and end dates (each as display text and as a Unix value), a status code, an
 * order number to search for, flags for the date picker and filter panel, and the collection of
 * rows. StartTime or EndTime shows the picker and records which end is being chosen.
 * SureChoiceTime writes the picker's date to that end, CloseChoiceTime clears it, and both hide
 * the picker. SureChoice and SearchOrderNumber both hand over to the page's SureChoice.
 */
using GameFramework;
using GameFramework.Event;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using UnityGameFramework.Runtime;

namespace StarForce
{
    public class CashOutRecordItem : ItemContext
    {
        private readonly Property<string> _privateNameProperty = new Property<string>();
        private readonly Property<string> _privateTimeProperty = new Property<string>();
        private readonly Property<string> _privateMoneyProperty = new Property<string>();
        /// <summary>
        /// A plain field rather than a Property holder, so it has no holder for the view to bind
        /// to.
        /// </summary>
        private string out_trade_no;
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

        public string OutTradeNo
        {
            get
            {
                return out_trade_no;
            }
            set
            {
                out_trade_no = value;
            }
        }

    }
    public class CashOutOrderPageModel : UGuiFormModel<CashOutOrderPage, CashOutOrderPageModel>
    {
        private readonly Property<bool> _privateTimeActiveProperty = new Property<bool>();
        private readonly Property<string> _privateStartTimeValueProperty = new Property<string>();
        private readonly Property<string> _privateEndTimeValueProperty = new Property<string>();
        private readonly Property<long> _privateStartTimeUnixProperty = new Property<long>();
        private readonly Property<long> _privateEndTimeUnixProperty = new Property<long>();
        /// <summary>
        /// Rows of the list, one CashOutRecordItem each; this model only exposes the collection and
        /// adds no rows itself.
        /// </summary>
        private readonly Collection<CashOutRecordItem> _privateCashOutRecordItemCollection = new Collection<CashOutRecordItem>();
        private readonly Property<bool> _privateIsHasNallProperty = new Property<bool>();
        private readonly Property<bool> _privateChoicePanelActiveProperty = new Property<bool>();
        private readonly Property<int> _privateTransactionStateProperty = new Property<int>();
        private readonly Property<string> _privateSerachOrderIDProperty = new Property<string>();
        private readonly Property<bool> _privateRefreshProperty = new Property<bool>();
        private readonly Property<bool> _privateEndProperty = new Property<bool>();
        /// <summary>
        /// Set true by StartTime and false by EndTime, then read by SureChoiceTime and
        /// CloseChoiceTime. It starts false, so a picker confirmed without either call writes the
        /// end date.
        /// </summary>
        private bool choosingStartTime;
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
        /// The start date is kept twice, as text for display and as StartTimeUnix. SureChoiceTime,
        /// CloseChoiceTime and ReastChioce each set both together, so the two stay in step.
        /// </summary>
        public Property<string> StartTimeValueProperty
        {
            get
            {
                return _privateStartTimeValueProperty;
            }
        }
        public string StartTimeValue
        {
            get
            {
                return _privateStartTimeValueProperty.GetValue();
            }
            set
            {
                _privateStartTimeValueProperty.SetValue(value);
            }
        }
        public Property<string> EndTimeValueProperty
        {
            get
            {
                return _privateEndTimeValueProperty;
            }
        }
        public string EndTimeValue
        {
            get
            {
                return _privateEndTimeValueProperty.GetValue();
            }
            set
            {
                _privateEndTimeValueProperty.SetValue(value);
            }
        }

        public Property<long> StartTimeUnixProperty
        {
            get
            {
                return _privateStartTimeUnixProperty;
            }
        }
        public long StartTimeUnix
        {
            get
            {
                return _privateStartTimeUnixProperty.GetValue();
            }
            set
            {
                _privateStartTimeUnixProperty.SetValue(value);
            }
        }
        public Property<long> EndTimeUnixProperty
        {
            get
            {
                return _privateEndTimeUnixProperty;
            }
        }
        public long EndTimeUnix
        {
            get
            {
                return _privateEndTimeUnixProperty.GetValue();
            }
            set
            {
                _privateEndTimeUnixProperty.SetValue(value);
            }
        }

        public Collection<CashOutRecordItem> CashOutRecordItem
        {
            get
            {
                return _privateCashOutRecordItemCollection;
            }
        }


        public Property<bool> IsHasNallProperty
        {
            get
            {
                return _privateIsHasNallProperty;
            }
        }
        public bool IsHasNall
        {
            get
            {
                return _privateIsHasNallProperty.GetValue();
            }
            set
            {
                _privateIsHasNallProperty.SetValue(value);
            }
        }


        public Property<bool> ChoicePanelActiveProperty
        {
            get
            {
                return _privateChoicePanelActiveProperty;
            }
        }
        public bool ChoicePanelActive
        {
            get
            {
                return _privateChoicePanelActiveProperty.GetValue();
            }
            set
            {
                _privateChoicePanelActiveProperty.SetValue(value);
            }
        }

        public Property<int> TransactionStateProperty
        {
            get
            {
                return _privateTransactionStateProperty;
            }
        }
        /// <summary>
        /// Defaults to 0, the same code that ChoiseTransactionSuccess and ReastChioce set.
        /// </summary>
        public int TransactionState
        {
            get
            {
                return _privateTransactionStateProperty.GetValue();
            }
            set
            {
                _privateTransactionStateProperty.SetValue(value);
            }
        }
        /// <summary>
        /// ReastChioce clears this to null rather than to an empty string.
        /// </summary>
        public Property<string> SerachOrderIDProperty
        {
            get
            {
                return _privateSerachOrderIDProperty;
            }
        }
        public string SerachOrderID
        {
            get
            {
                return _privateSerachOrderIDProperty.GetValue();
            }
            set
            {
                _privateSerachOrderIDProperty.SetValue(value);
            }
        }

        public Property<bool> RefreshProperty
        {
            get
            {
                return _privateRefreshProperty;
            }
        }
        public bool Refresh
        {
            get
            {
                return _privateRefreshProperty.GetValue();
            }
            set
            {
                _privateRefreshProperty.SetValue(value);
            }
        }
        public Property<bool> EndProperty
        {
            get
            {
                return _privateEndProperty;
            }
        }
        public bool End
        {
            get
            {
                return _privateEndProperty.GetValue();
            }
            set
            {
                _privateEndProperty.SetValue(value);
            }
        }
        /// <summary>
        /// Closes through OnTapClose, inherited from the model base type.
        /// </summary>
        public void getBack()
        {
            OnTapClose();
        }
        /// <summary>
        /// Cancelling the picker clears only the date that was being chosen, both the shown one
        /// and the one that is sent.
        /// </summary>
        public void CloseChoiceTime()
        {
            TimeActive = false;
            if (choosingStartTime)
            {
                StartTimeValue = string.Empty;
                StartTimeUnix = 0;
            }
            else
            {
                EndTimeValue = string.Empty;
                EndTimeUnix = 0;
            }
        }
        public void SureChoiceTime()
        {
            if (choosingStartTime)
            {
                // Reads the static DatePickerGroup._selectTime, the picker's latest choice. The
                // text is zero-padded yyyy-MM-dd, and the Unix value comes from
                // TimeUtility.StampToUnix on the same DateTime.
                StartTimeValue = DatePickerGroup._selectTime.ToString("yyyy-MM-dd");
                StartTimeUnix = TimeUtility.StampToUnix(DatePickerGroup._selectTime);
                // A formatted year beginning "000" means a year below 10, such as the default
                // DateTime whose year 1 prints as "0001". Today's date then replaces both the text
                // and the Unix value.
                if (DatePickerGroup._selectTime.ToString("yyyy-MM-dd").Substring(0, 3) == "000")
                {
                    StartTimeValue = System.DateTime.Now.ToString("yyyy-MM-dd");
                    StartTimeUnix = TimeUtility.StampToUnix(System.DateTime.Now);
                }
            }
            else
            {
                EndTimeValue = DatePickerGroup._selectTime.ToString("yyyy-MM-dd");
                EndTimeUnix = TimeUtility.StampToUnix(DatePickerGroup._selectTime);
                if (DatePickerGroup._selectTime.ToString("yyyy-MM-dd").Substring(0, 3) == "000")
                {
                    EndTimeValue = System.DateTime.Now.ToString("yyyy-MM-dd");
                    EndTimeUnix = TimeUtility.StampToUnix(System.DateTime.Now);
                }
            }
            // The picker is hidden only after the chosen values have been written.
            TimeActive = false;

        }
        /// <summary>
        /// Must be called before SureChoiceTime for the confirmed date to land on the start of the
        /// range.
        /// </summary>
        public void StartTime()
        {
            TimeActive = true;
            choosingStartTime = true;
        }
        public void EndTime()
        {
            TimeActive = true;
            choosingStartTime = false;
        }
        public void OpenChoicePanel()
        {
            ChoicePanelActive = true;
        }
        public void CloseChoicePanel()
        {
            ChoicePanelActive = false;
        }
        /// <summary>
        /// The three status buttons each set one fixed code: 0 here, 9 and 1 in the two below.
        /// </summary>
        public void ChoiseTransactionSuccess()
        {
            TransactionState = 0;
        }
        public void ChoiseTransactionWait()
        {
            TransactionState = 9;
        }
        public void ChoiceTransactionFail()
        {
            TransactionState = 1;
        }
        /// <summary>
        /// SureChoice and SearchOrderNumber both call the same page method, so applying the filter
        /// and searching by order number share one path.
        /// </summary>
        public void SureChoice()
        {
            Page.SureChoice();
        }
        /// <summary>
        /// Clears the dates, shown and sent, and the order number, and restores the default status 0.
        /// </summary>
        public void ReastChioce()
        {
            EndTimeValue = string.Empty;
            StartTimeValue = string.Empty;
            EndTimeUnix = 0;
            StartTimeUnix = 0;
            TransactionState = 0;
            SerachOrderID = null;
        }
        public void SearchOrderNumber()
        {
            Page.SureChoice();
        }
    }
}
