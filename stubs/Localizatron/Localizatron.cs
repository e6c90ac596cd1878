// Stand-in for the Localizatron localisation plug-in: the strings of a language from Resources/Localizatron/Locale/<language>.txt (key=value lines), with {name} parameters filled in; a missing key gives the key back.
using System.Collections.Generic;
using UnityEngine;

public class Localizatron : MonoBehaviour
{
    private static Localizatron m_Instance;

    private string m_Language = "en_US";
    private Dictionary<string, string> m_Strings;

    public static Localizatron Instance
    {
        get
        {
            if (m_Instance == null)
            {
                m_Instance = FindObjectOfType<Localizatron>();
                if (m_Instance == null)
                {
                    m_Instance = new GameObject("Localizatron").AddComponent<Localizatron>();
                }
            }
            return m_Instance;
        }
    }

    void Awake()
    {
        m_Instance = this;
    }

    public string GetCurrentLanguage()
    {
        return m_Language;
    }

    public void SetLanguage(string language)
    {
        m_Language = language;
        m_Strings = null;
    }

    public string Translate(string key)
    {
        if (m_Strings == null)
        {
            m_Strings = Load(m_Language);
        }
        string value;
        return m_Strings.TryGetValue(key, out value) ? value : key;
    }

    public string Translate(string key, string paramKey, string paramValue)
    {
        return Translate(key).Replace("{" + paramKey + "}", paramValue);
    }

    public string Translate(string key, string[] paramKeys, string[] paramValues)
    {
        string text = Translate(key);
        for (int i = 0; i < paramKeys.Length; i++)
        {
            text = text.Replace("{" + paramKeys[i] + "}", paramValues[i]);
        }
        return text;
    }

    private static Dictionary<string, string> Load(string language)
    {
        Dictionary<string, string> strings = new Dictionary<string, string>();
        TextAsset file = Resources.Load<TextAsset>("Localizatron/Locale/" + language);
        if (file == null)
        {
            Debug.LogWarning("Localizatron: no strings for " + language);
            return strings;
        }
        foreach (string line in file.text.Split('\n'))
        {
            int equals = line.IndexOf('=');
            if (equals > 0)
            {
                strings[line.Substring(0, equals).Trim()] = line.Substring(equals + 1).TrimEnd('\r').Replace("\\n", "\n");
            }
        }
        return strings;
    }
}
