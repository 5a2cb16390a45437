using System;
using System.Collections.Generic;
using GameFramework;
using StarForce;
using UnityEngine;
using UnityEngine.UI;

namespace SpringGUI
{
    /// <summary>
    /// The commission calendar: the days of this month, or the months of this year, each with its
    /// reward. It asks the server for them (selectFreesList), and fires ChangeTypeEvent when it is
    /// switched between days and months.
    /// </summary>
    public class Calendar : MonoBehaviour
    {
        public string merchant_code;
        public readonly Dictionary<string, string> m_Day = new Dictionary<string, string>();
        public readonly Dictionary<string, string> m_Month = new Dictionary<string, string>();

        [SerializeField]
        private Text m_Title;
        private E_CalendarType m_CalendarType = E_CalendarType.Day;
        private readonly List<string> m_Cells = new List<string>();

        /// <summary>
        /// The cells as drawn: each day (or month) with its reward, "" where there is none.
        /// </summary>
        public IList<string> Cells
        {
            get { return m_Cells; }
        }

        /// <summary>
        /// request: asks for the rewards of the days (or months) shown; otherwise draws the cells
        /// from m_Day (or m_Month).
        /// </summary>
        public void Refresh(bool request)
        {
            DateTime today = DateTime.Today;
            bool day = m_CalendarType == E_CalendarType.Day;
            m_Title.text = day ? today.ToString("yyyy年M月") : today.ToString("yyyy年");
            if (request)
            {
                Dictionary<string, object> form = new Dictionary<string, object>();
                form.Add("merchant_code", merchant_code);
                form.Add("type", day ? 1 : 2);
                form.Add("date", today.ToString(day ? "yyyy-MM" : "yyyy"));
                WebUtility.Post(form, "selectFreesList");
                return;
            }
            m_Cells.Clear();
            int count = day ? DateTime.DaysInMonth(today.Year, today.Month) : 12;
            for (int i = 1; i <= count; i++)
            {
                string key = day ? new DateTime(today.Year, today.Month, i).ToString("yyyy-MM-dd") : new DateTime(today.Year, i, 1).ToString("yyyy-MM");
                m_Cells.Add(Utility.Text.Format(day ? "{0}日 {1}" : "{0}月 {1}", i, (day ? m_Day : m_Month).TryGetValue(key, out string money) ? money : string.Empty));
            }
        }

        /// <summary>
        /// The switch between days and months.
        /// </summary>
        public void ChangeType()
        {
            m_CalendarType = m_CalendarType == E_CalendarType.Day ? E_CalendarType.Month : E_CalendarType.Day;
            GameEntry.Event.Fire(this, ReferencePool.Acquire<ChangeTypeEvent>().Fill(m_CalendarType == E_CalendarType.Day));
            Refresh(true);
        }
    }
}
