using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The interface texts by key, read from Resources/Localization/English.json and French.json
/// (LocalizationSystem's Language data). The language follows the system's: French for French,
/// English otherwise; setting currentLanguageID switches it.
/// </summary>
public class LocalizationManager
{
    private static LocalizationManager instance;

    public static LocalizationManager Instance
    {
        get
        {
            if (instance == null)
                instance = new LocalizationManager();
            return instance;
        }
    }

    public LanguageEnum currentLanguageID;

    private Dictionary<LanguageEnum, Dictionary<string, string>> Texts = new Dictionary<LanguageEnum, Dictionary<string, string>>();

    private LocalizationManager()
    {
        foreach (string File in new[] { "English", "French" })
        {
            Language Language = JsonUtility.FromJson<Language>(Resources.Load<TextAsset>("Localization/" + File).text);
            Dictionary<string, string> Values = new Dictionary<string, string>();
            foreach (TextKeyValue Pair in Language.textKeyValueList)
                Values[Pair.key] = Pair.value;
            Texts[(LanguageEnum)Language.languageID] = Values;
        }
        currentLanguageID = Application.systemLanguage == SystemLanguage.French ? LanguageEnum.FRENCH : LanguageEnum.ENGLISH;
    }

    /// <summary>
    /// An unknown key gives the key itself, so a missing text shows rather than fails.
    /// </summary>
    public string GetText(string key)
    {
        string Value;
        return key != null && Texts[currentLanguageID].TryGetValue(key, out Value) ? Value : key;
    }
}
