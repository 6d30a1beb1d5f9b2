/*
 * On Start, fills the Text component on the same object with the translation of localizationKey,
 * optionally with rich-text formatting, forced to the chosen letter case and wrapped in prefix and
 * suffix. Nothing happens without a Text component.
 */
using Shared;
using UnityEngine;
using UnityEngine.UI;

public class LocalizationText : MonoBehaviour {
  public string localizationKey = null;
  public TextStyleType textStyle;
  public string suffix;
  public string prefix;
  public bool richTextFormating;

  protected void Start() {
    var text = GetComponent<Text>();
    if (text != null) {
      var locText = GlobalManager.Localization.GetText(localizationKey);
      if (richTextFormating) {
        locText = Utility.RichTextFormating(locText);
        text.supportRichText = true;
      }
      text.text = prefix + TextStyleTypeUtils.ForceTextStyle(locText, textStyle) + suffix;
    }
  }
}
