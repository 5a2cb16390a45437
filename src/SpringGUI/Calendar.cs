using System.Collections.Generic;
using UnityEngine;

namespace SpringGUI
{
    // placeholder until issue 8
    public class Calendar : MonoBehaviour
    {
        public string merchant_code;
        public Dictionary<string, string> m_Day = new Dictionary<string, string>();
        public Dictionary<string, string> m_Month = new Dictionary<string, string>();
        public void Refresh(bool request) { }
    }
}
