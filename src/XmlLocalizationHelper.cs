/*
 * Parses an XML localization dictionary, keeping only entries for the current language. It walks
 * the Dictionaries root, then each Dictionary element whose Language attribute equals the current
 * language, then its String elements. Each Key/Value pair is added through AddRawString, and any
 * failure makes the method return false.
 */
using System;
using UnityGameFramework.Runtime;
using System.Xml;

namespace StarForce
{
    public class XmlLocalizationHelper : DefaultLocalizationHelper
    {
        public override bool ParseDictionary(string text, object userData)
        {
            try
            {
                // The language enum's name is compared exactly, case included, with each
                // Dictionary's Language attribute.
                string language = GameEntry.Localization.Language.ToString();

                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.LoadXml(text);
                XmlNodeList dictionaryNodeList = xmlDoc.SelectSingleNode("Dictionaries").ChildNodes;
                for (int i = 0; i < dictionaryNodeList.Count; i++)
                {
                    XmlNode xmlDictionary = dictionaryNodeList.Item(i);
                    // The name check runs first, so comments and other elements are skipped before
                    // their attributes are read.
                    if (xmlDictionary.Name != "Dictionary" || xmlDictionary.Attributes.GetNamedItem("Language").Value != language)
                    {
                        continue;
                    }

                    XmlNodeList stringNodeList = xmlDictionary.ChildNodes;
                    for (int j = 0; j < stringNodeList.Count; j++)
                    {
                        XmlNode xmlString = stringNodeList.Item(j);
                        if (xmlString.Name != "String")
                        {
                            continue;
                        }

                        string key = xmlString.Attributes.GetNamedItem("Key").Value;
                        string value = xmlString.Attributes.GetNamedItem("Value").Value;
                        // A rejected pair stops parsing with false; pairs added before it stay
                        // added.
                        if (!AddRawString(key, value))
                        {
                            return false;
                        }
                    }
                }

                return true;
            }
            catch (Exception)
            {
                // Malformed XML, a missing Dictionaries root, or a missing Language, Key or Value
                // attribute all end here as false instead of throwing.
                return false;
            }
        }
    }
}
