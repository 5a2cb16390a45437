using System;
using System.Collections.Generic;
using System.IO;
using GameFramework;

namespace StarForce
{
    /// <summary>
    /// The province and city picker. A city is chosen by its four-digit code or by its names;
    /// the choice reaches the page as a ProvincesEvent.
    /// </summary>
    public class RoomStyleAndType
    {
        private static RoomStyleAndType s_Instance;

        // code, province, city; from DataTables/Cities.txt.
        private readonly List<string[]> m_Cities = new List<string[]>();

        public static RoomStyleAndType Instance
        {
            get { return s_Instance ?? (s_Instance = new RoomStyleAndType()); }
        }

        private RoomStyleAndType()
        {
            foreach (string line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "DataTables", "Cities.txt")))
            {
                string[] columns = line.Split('\t');
                if (columns.Length == 3 && !line.StartsWith("#"))
                {
                    m_Cities.Add(columns);
                }
            }
        }

        public void GetCode(string code)
        {
            Choose(m_Cities.Find(city => city[0] == code));
        }

        /// <summary>
        /// What the picker's wheels confirm.
        /// </summary>
        public void Choose(string province, string city)
        {
            Choose(m_Cities.Find(c => c[1] == province && c[2] == city));
        }

        private void Choose(string[] city)
        {
            if (city != null)
            {
                GameEntry.Event.Fire(this, ReferencePool.Acquire<ProvincesEvent>().Fill(city[1], city[2], city[0]));
            }
        }
    }
}
