/*
 * Loads one XML resource of translated strings for the device's short locale into two lookup
 * tables: single phrases and ordered phrase lists. Awake fills both tables. After that, the static
 * getters read them through the singleton instance, and a missing key is logged rather than
 * thrown.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using BraviNor;

public class Localization : Singleton<Localization> {

    private Dictionary<string, string> phrases = new Dictionary<string, string>();
    private Dictionary<string, List<string>> phrasesArraysDict = new Dictionary<string, List<string>>();

    void Awake()
    {
        LoadLanguage();
    }

    private void LoadLanguage()
    {
        string language = PlatformUtils.Common.GetDeviceShortLocale();

        phrases.Clear();
        phrasesArraysDict.Clear();

        string langXML;

        XmlDocument xmldoc = new XmlDocument();

        try
        {
            // A missing resource makes the cast yield null and the .text access throw, which
            // switches to the en file.
            langXML = (Resources.Load("Languages/" + language + "/strings", typeof(TextAsset)) as TextAsset).text;
        }
        catch (System.Exception e)
        {
            langXML = (Resources.Load("Languages/en/strings", typeof(TextAsset)) as TextAsset).text;
        }

        xmldoc.LoadXml(langXML);

        //Getting Strings
        XmlNodeList nodes = xmldoc.GetElementsByTagName("string");

        foreach(XmlNode node in nodes)
        {
            // The key is the element's first attribute; a later duplicate overwrites the earlier
            // one, and a literal backslash-n becomes a newline.
            phrases[node.Attributes[0].InnerText] = node.InnerText.Replace("\\n", "\n");
        }

        
        //Getting string-array
        nodes = xmldoc.GetElementsByTagName("string-array");

        foreach (XmlNode node in nodes)
        {
            foreach (XmlNode childNode in node.ChildNodes)
            {
                // The list is created only when a child exists, so an array with no children gets
                // no entry; repeated array names append to one list.
                if (!phrasesArraysDict.ContainsKey(node.Attributes[0].InnerText))
                    phrasesArraysDict.Add(node.Attributes[0].InnerText, new List<string>());
                phrasesArraysDict[node.Attributes[0].InnerText].Add(childNode.InnerText.Replace("\\n", "\n"));
            }
        }
    }

    public string this[string key]
    {
        get { return GetText(key); }
    }

    public static string GetText(string key_name)
    {
        if (!inst.phrases.ContainsKey(key_name))
        {
            Debug.LogError("phrase not found in translation list: " + key_name);
            // Falls back to the key itself, so a missing phrase shows its key instead of failing.
            return key_name;
        }
        return inst.phrases[key_name];
    }

    public static List<string> GetStringsList(string key)
    {
        if (!inst.phrasesArraysDict.ContainsKey(key))
        {
            Debug.LogError("phrase array not found in translation list: " + key);
            return null;
        }
        return inst.phrasesArraysDict[key];
    }
}
