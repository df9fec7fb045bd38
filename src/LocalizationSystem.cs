/*
 * Serializable data for localized text: a language name, an ID and a list of key/value string
 * pairs.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Language
{
    public string languageString;
    public int languageID;
    public List<TextKeyValue> textKeyValueList = new List<TextKeyValue>();
}

[System.Serializable]
public class TextKeyValue
{
    public string key;
    public string value;
}
