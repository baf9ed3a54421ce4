/*
 * Parses localization XML into the framework's raw string table for the current language. It
 * expects a root Dictionaries element with Dictionary children that carry a Language attribute.
 * Only the dictionary whose Language matches GameEntry.Localization.Language contributes the Key
 * and Value attributes of its String children through AddRawString.
 */
using System;
using System.Xml;
using UnityEngine;
using UnityGameFramework.Runtime;

namespace melnera
{
    public class XmlLocalizationHelper : DefaultLocalizationHelper
    {
        public override bool ParseDictionary(string text, object userData)
        {
            try
            {
                string language = GameEntry.Localization.Language.ToString();
                XmlDocument xmlDocument = new XmlDocument();
                // A null resolver keeps LoadXml from fetching external DTDs or entities.
                xmlDocument.XmlResolver = null;
                xmlDocument.LoadXml(text);
                XmlNodeList dictionaryNodeList = xmlDocument.SelectSingleNode("Dictionaries").ChildNodes;
                for (int i = 0; i < dictionaryNodeList.Count; i++)
                {
                    XmlNode dictionaryNode = dictionaryNodeList.Item(i);
                    // Nodes not named Dictionary, comments included, are skipped; a Dictionary
                    // without a Language attribute throws here, and the catch turns that into
                    // false.
                    if (dictionaryNode.Name != "Dictionary" ||
                        dictionaryNode.Attributes.GetNamedItem("Language").Value != language)
                    {
                        continue;
                    }

                    XmlNodeList stringNodeList = dictionaryNode.ChildNodes;
                    for (int j = 0; j < stringNodeList.Count; j++)
                    {
                        XmlNode stringNode = stringNodeList.Item(j);
                        if (stringNode.Name != "String")
                        {
                            continue;
                        }

                        string key = stringNode.Attributes.GetNamedItem("Key").Value;
                        string value = stringNode.Attributes.GetNamedItem("Value").Value;
                        // A false result from AddRawString stops the parse at once and returns
                        // false without reading further strings.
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
                // Any exception, such as from malformed XML, a missing Dictionaries root or a
                // missing Key or Value attribute, becomes a false return.
                return false;
            }
        }
    }
}
