/*
 * Holds the bound state for the income screen and turns its button actions into changes the page
 * reacts to. Assigning Type triggers the page's OnTypeChange request. Refresh, End and the two
 * collections are written by the page's reply handlers and read by its scroll checks. The date
 * picker flow goes StartTime or EndTime, then SureChoiceTime or CloseChoiceTime, with
 * choosingStartTime recording which bound is being edited, and Sure asks the page to query with
 * the chosen range.
 */
using UnityEngine;
using UnityGameFramework.Runtime;

namespace StarForce
{
    public class SplitIncomePageModel : UGuiFormModel<SplitIncomePage, SplitIncomePageModel>
    {
        /// <summary>
        /// True while the picker edits the start date and false while it edits the end date. It is
        /// set by StartTime and EndTime and read when the picker is confirmed or closed.
        /// </summary>
        private bool choosingStartTime;
        /// <summary>
        /// Text with two decimals, written by the page from a cents value in the balance and
        /// order-list replies.
        /// </summary>
        public Property<string> availableAmountProperty { get; } = new Property<string>();
        public string availableAmount
        {
            get { return availableAmountProperty.GetValue(); }
            set { availableAmountProperty.SetValue(value); }
        }

        /// <summary>
        /// Raw text from the amount field. The page accepts only whole numbers and clears this
        /// field after a rejected or failed withdrawal.
        /// </summary>
        public Property<string> InputAmountProperty { get; } = new Property<string>();
        public string InputAmount
        {
            get { return InputAmountProperty.GetValue(); }
            set { InputAmountProperty.SetValue(value); }
        }

        public Property<string> SettlementAccountProperty { get; } = new Property<string>();
        public string SettlementAccount
        {
            get { return SettlementAccountProperty.GetValue(); }
            set { SettlementAccountProperty.SetValue(value); }
        }

        /// <summary>
        /// Selects the view: T1 sets 1, T0 sets 2 and T1_1 sets 3, and the page resets it to 0 on
        /// close. Each change runs the page's OnTypeChange.
        /// </summary>
        public Property<int> TypeProperty { get; } = new Property<int>();
        public int Type
        {
            get { return TypeProperty.GetValue(); }
            set { TypeProperty.SetValue(value); }
        }

        /// <summary>
        /// Cleared and refilled on each successful settlement reply.
        /// </summary>
        public Collection<T1SettlementItem> T1SettlementItem { get; } = new Collection<T1SettlementItem>();


        public Property<bool> TimeActiveProperty { get; } = new Property<bool>();
        public bool TimeActive
        {
            get { return TimeActiveProperty.GetValue(); }
            set { TimeActiveProperty.SetValue(value); }
        }
        public Property<bool> ChoicePanelActiveProperty { get; } = new Property<bool>();
        public bool ChoicePanelActive
        {
            get { return ChoicePanelActiveProperty.GetValue(); }
            set { ChoicePanelActiveProperty.SetValue(value); }
        }
        /// <summary>
        /// Either a yyyy-MM-dd string or empty. When empty, SendMessage leaves the start bound out.
        /// </summary>
        public Property<string> StartTimeValueProperty { get; } = new Property<string>();
        public string StartTimeValue
        {
            get { return StartTimeValueProperty.GetValue(); }
            set { StartTimeValueProperty.SetValue(value); }
        }
        public Property<string> EndTimeValueProperty { get; } = new Property<string>();
        public string EndTimeValue
        {

            get { return EndTimeValueProperty.GetValue(); }
            set { EndTimeValueProperty.SetValue(value); }
        }
        public Property<long> StartTimeUnixProperty { get; } = new Property<long>();
        public long StartTimeUnix
        {
            get { return StartTimeUnixProperty.GetValue(); }
            set { StartTimeUnixProperty.SetValue(value); }
        }
        public Property<long> EndTimeUnixProperty { get; } = new Property<long>();
        public long EndTimeUnix
        {

            get { return EndTimeUnixProperty.GetValue(); }
            set { EndTimeUnixProperty.SetValue(value); }
        }
        /// <summary>
        /// True when the last successful settlement reply had no entries.
        /// </summary>
        public Property<bool> NullProperty { get; } = new Property<bool>();
        public bool Null
        {

            get { return NullProperty.GetValue(); }
            set { NullProperty.SetValue(value); }
        }


        public Property<string> T1IncomeProperty { get; } = new Property<string>();
        public string T1Income
        {
            get { return T1IncomeProperty.GetValue(); }
            set { T1IncomeProperty.SetValue(value); }
        }

        public Property<string> T0IncomeProperty { get; } = new Property<string>();
        public string T0Income
        {
            get { return T0IncomeProperty.GetValue(); }
            set { T0IncomeProperty.SetValue(value); }
        }

        /// <summary>
        /// Opens the picker and marks the start bound as the one being edited; EndTime does the
        /// same for the end bound.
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

        /// <summary>
        /// Clears both bounds, so the next Sure sends a query with no date range.
        /// </summary>
        public void ReastChioce()
        {
            EndTimeValue = string.Empty;
            StartTimeValue = string.Empty;
        }

        /// <summary>
        /// Sends the query first and then hides the filter panel.
        /// </summary>
        public void Sure()
        {
            Page.SendMessage();
            ChoicePanelActive = false;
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
        /// Closing the picker without confirming empties whichever bound was being edited, rather
        /// than keeping its earlier value.
        /// </summary>
        public void CloseChoiceTime()
        {
            TimeActive = false;
            if (choosingStartTime)
                StartTimeValue = string.Empty;
            else
                EndTimeValue = string.Empty;
        }

        /// <summary>
        /// Copies the picker's selected time into the bound being edited, as a yyyy-MM-dd string
        /// and as a value from TimeUtility.StampToUnix, then hides the picker.
        /// </summary>
        public void SureChoiceTime()
        {
            if (choosingStartTime)
            {
                StartTimeValue = DatePickerGroup._selectTime.ToString("yyyy-MM-dd");
                StartTimeUnix = TimeUtility.StampToUnix(DatePickerGroup._selectTime);
                // A year below 1000 counts as no selection; for example, DateTime.MinValue formats
                // as "0001-01-01" and starts with "000". In that case the current date is used
                // instead.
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
            TimeActive = false;
        }


        /// <summary>
        /// Order rows appended by the singleBalance branch page by page, and cleared whenever
        /// paging restarts.
        /// </summary>
        public Collection<GetLiRecordItem> T1singleSettlementItem { get; } = new Collection<GetLiRecordItem>();

        /// <summary>
        /// True while an order-list request is awaiting its reply. It blocks next-page requests in
        /// the meantime.
        /// </summary>
        public Property<bool> RefreshProperty { get; } = new Property<bool>();
        public bool Refresh
        {
            get { return RefreshProperty.GetValue(); }
            set { RefreshProperty.SetValue(value); }
        }
        /// <summary>
        /// True once a page came back empty or with fewer than five rows. Paging stops until a
        /// reload resets it.
        /// </summary>
        public Property<bool> EndProperty { get; } = new Property<bool>();
        public bool End
        {
            get { return EndProperty.GetValue(); }
            set { EndProperty.SetValue(value); }
        }
        public void SingleGetWithdraw()
        {
            Page.SingleGetWithdraw();
        }
        /// <summary>
        /// Closes the form through the base model's OnTapClose.
        /// </summary>
        public void GetBack()
        {
            OnTapClose();
        }
        public void GetWithdraw()
        {
            Page.GetWithdraw();
        }

        public void OpenChooseAcount()
        {
            Page.OpenChooseAcount();
        }
        public void CashOutOrder()
        {
            Page.CashOutOrder();
        }
        public void SingeCashOutOrder()
        {
            Page.SingeCashOutOrder();
        }
        public void GetCode()
        {
            Page.GetCode();
        }
        /// <summary>
        /// T1, T0 and T1_1 only set Type; the page's change handler does the fetching.
        /// </summary>
        public void T1()
        {
            Type = 1;
        }
        public void T0()
        {
            Type = 2;
        }
        public void T1_1()
        {
            Type = 3;
        }


        public void CloseChoose()
        {
            ChoicePanelActive = false;
        }
    }

}
