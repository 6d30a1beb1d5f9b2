/*
 * Converts text to lower or upper case using the current culture's rules, as the style requires.
 * Other styles return the text unchanged, and null gives null.
 */
using System;
using System.Globalization;

public static class TextStyleTypeUtils {
  public static string ForceTextStyle(string text, TextStyleType textStyleType) {
    if (text == null) {
      return null;
    }

    switch (textStyleType) {
      case TextStyleType.LowerCase:
        return text.ToLower(CultureInfo.CurrentCulture);
      case TextStyleType.UpperCase:
        return text.ToUpper(CultureInfo.CurrentCulture);
      default:
        return text;
    }
  }
}
