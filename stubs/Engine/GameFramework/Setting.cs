// Stand-in for UnityGameFramework.Runtime.SettingComponent (UGF), written from the app's calls.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace UnityGameFramework.Runtime
{
    // Values kept as strings in <persistentDataPath>/settings.json, loaded in Awake and saved at each change.
    public sealed class SettingComponent : GameFrameworkComponent
    {
        private Dictionary<string, string> m_Settings = new Dictionary<string, string>();

        private static string FilePath => Path.Combine(Application.persistentDataPath, "settings.json");

        protected override void Awake()
        {
            base.Awake();
            try
            {
                if (File.Exists(FilePath))
                {
                    m_Settings = JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) ?? new Dictionary<string, string>();
                }
            }
            catch (Exception exception)
            {
                Debug.LogWarning("Can not load settings: " + exception.Message);
            }
        }

        /// <summary>
        /// A null name gets the dictionary's ArgumentNullException and an empty one works like any
        /// other, where UGF throws a GameFrameworkException for both.
        /// </summary>
        public bool HasSetting(string settingName) => m_Settings.ContainsKey(settingName);

        public void RemoveSetting(string settingName)
        {
            if (m_Settings.Remove(settingName))
            {
                Save();
            }
        }

        public bool GetBool(string settingName) => GetBool(settingName, false);

        public bool GetBool(string settingName, bool defaultValue)
        {
            return m_Settings.TryGetValue(settingName, out string value) && bool.TryParse(value, out bool result) ? result : defaultValue;
        }

        public void SetBool(string settingName, bool value) => Set(settingName, value ? "true" : "false");

        public int GetInt(string settingName) => GetInt(settingName, 0);

        public int GetInt(string settingName, int defaultValue)
        {
            return m_Settings.TryGetValue(settingName, out string value) && int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int result) ? result : defaultValue;
        }

        public void SetInt(string settingName, int value) => Set(settingName, value.ToString(CultureInfo.InvariantCulture));

        public string GetString(string settingName) => GetString(settingName, null);

        public string GetString(string settingName, string defaultValue)
        {
            return m_Settings.TryGetValue(settingName, out string value) ? value : defaultValue;
        }

        public void SetString(string settingName, string value) => Set(settingName, value);

        public void Save()
        {
            File.WriteAllText(FilePath, JsonSerializer.Serialize(m_Settings, new JsonSerializerOptions { WriteIndented = true }));
        }

        private void Set(string settingName, string value)
        {
            m_Settings[settingName] = value;
            Save();
        }
    }
}
