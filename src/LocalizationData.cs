/*
 * Stores localized strings as an editor-created asset, where each key holds items pairing a
 * language string with its text.
 */
using UnityEngine;

[System.Serializable]
public class LocalizationTextItem
{
    public string lang;
    public string text;
}

[System.Serializable]
public class LocalizationTextKey
{
    public string key;
    public LocalizationTextItem[] items;
}

[CreateAssetMenu(fileName = "Localization", menuName = "Calnerex/Localization Data", order = 100)]
public class LocalizationData : ScriptableObject
{
    public LocalizationTextKey[] keys;
}
