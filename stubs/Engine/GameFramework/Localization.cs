// Stand-in for the UGF localization component (UnityGameFramework.Runtime LocalizationComponent, DefaultLocalizationHelper, LoadType), written from the app's calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameFramework.Localization;
using UnityEngine;

namespace GameFramework.Localization
{
    public enum Language
    {
        Unspecified,
        ChineseSimplified,
        ChineseTraditional,
        English,
    }
}

namespace UnityGameFramework.Runtime
{
    public enum LoadType
    {
        Text,
        Bytes,
        Stream,
    }

    // Parses dictionary text into raw strings; the app supplies a subclass for its format.
    public class DefaultLocalizationHelper
    {
        internal Dictionary<string, string> Strings;

        public virtual bool ParseDictionary(string text, object userData)
        {
            return false;
        }

        protected bool AddRawString(string key, string value)
        {
            if (key == null || Strings == null || Strings.ContainsKey(key))
            {
                return false;
            }

            Strings.Add(key, value);
            return true;
        }
    }

    public sealed class LocalizationComponent : GameFrameworkComponent
    {
        private readonly Dictionary<string, string> m_Strings = new Dictionary<string, string>();
        private DefaultLocalizationHelper m_Helper;

        public Language Language { get; set; } = Language.ChineseSimplified;

        // The asset is read as a file when one exists at that path, and parsed by the app's helper subclass
        // (the only non-abstract one loaded), else by the default helper.
        public void LoadDictionary(string dictionaryName, string dictionaryAssetName, LoadType loadType, int priority, object userData)
        {
            if (!File.Exists(dictionaryAssetName ?? string.Empty))
            {
                Debug.LogWarning("Dictionary '" + dictionaryName + "' asset '" + dictionaryAssetName + "' does not exist.");
                return;
            }

            if (m_Helper == null)
            {
                Type helperType = AssetLoader.AllTypes().FirstOrDefault(t => t.IsSubclassOf(typeof(DefaultLocalizationHelper)) && !t.IsAbstract) ?? typeof(DefaultLocalizationHelper);
                m_Helper = (DefaultLocalizationHelper)Activator.CreateInstance(helperType);
                m_Helper.Strings = m_Strings;
            }

            if (!m_Helper.ParseDictionary(File.ReadAllText(dictionaryAssetName), userData))
            {
                Debug.LogWarning("Can not parse dictionary '" + dictionaryName + "'.");
            }
        }
    }
}
