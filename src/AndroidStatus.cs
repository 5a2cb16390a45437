/*
 * Keeps the last status-bar state that was set and passes its name to the phone on every set;
 * reading it returns that stored value, not the phone's.
 */
using UnityEngine;

namespace StarForce
{
    /// <summary>
    /// The phone's status bar.
    /// </summary>
    public static class AndroidStatus
    {
        public enum States
        {
            Visible,
        }

        private static States s_StatusBarState;

        public static States statusBarState
        {
            get { return s_StatusBarState; }
            set
            {
                s_StatusBarState = value;
                Phone.SetStatusBar(value.ToString());
            }
        }
    }
}
