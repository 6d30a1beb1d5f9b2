/*
 * Looks up translated text by key for the device language. The constructor indexes the keys once.
 * GetText maps the language to a code, then returns the text in that language, else the English
 * text, else the key itself, so missing translations show the key.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LocalizationManager {
  private readonly Dictionary<string, LocalizationTextKey> _keys = new Dictionary<string, LocalizationTextKey>();

  private const string cDefaultLang = "en";

  public LocalizationManager(LocalizationData localizationData) {
    for (var i = 0; i < localizationData.keys.Length; i++) {
      var key = localizationData.keys[i];
      // If a key appears more than once, the last entry wins.
      _keys[key.key] = key;
    }
  }

  /// <summary>
  /// Languages not listed here fall back to "en".
  /// </summary>
  private string GetLangCodeFromLanguage(SystemLanguage language) {
    switch (language) {
      case SystemLanguage.Polish:
        return "pl";
      case SystemLanguage.Russian:
        return "ru";
      case SystemLanguage.Czech:
        return "cs";
      case SystemLanguage.Dutch:
        return "nl";
      case SystemLanguage.Spanish:
        return "es";
      default:
        return cDefaultLang;
    }
  }

  public string GetText(string key) {
    return GetText(key, Application.systemLanguage);
  }

  public string GetTextIfPrefixed(string key) {
    if (key == null) {
      return null;
    }
    // Only strings starting with ":" are translated, without the colon; for example, ":menu" looks
    // up "menu". Any other string is returned as is.
    return key.StartsWith(":") ? GetText(key.Substring(1)) : key; 
  }

  public string GetText(string key, SystemLanguage language) {
    var langCode = GetLangCodeFromLanguage(language);
    LocalizationTextKey keyObj;
    if (!_keys.TryGetValue(key, out keyObj)) {
      return key;
    }

    if ((keyObj.items == null) || (keyObj.items.Length == 0)) {
      return key;
    }

    string defaultText = null;
    
    // Returns the first item in the requested language. For example, a Polish lookup on items en
    // and ru returns the en text. When several "en" items exist, the last one is used.
    foreach( LocalizationTextItem item in keyObj.items ) {
      if (item.lang == cDefaultLang) {
        defaultText = item.text;
      }
      if (item.lang == langCode) {
        return item.text;
      }
    }
    return defaultText ?? key;
  }
}
