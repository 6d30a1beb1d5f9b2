using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Toggle switch.
/// </summary>
[RequireComponent(typeof(Toggle))]
public class ToggleSwitch : MonoBehaviour
{
   public  Sprite onSprite;
   public Sprite offSprite;
   public Image target;

    /// <summary>
    /// Start this instance.
    /// </summary>
    protected void Start()
    {
        Toggle toggle = GetComponent<Toggle>();
        // The listener ignores the value and reads isOn again.
        toggle.onValueChanged.AddListener((value) => OnValueChanged());
        // Sets the sprite once for the initial state, before any change event arrives.
        OnValueChanged();
    }

    /// <summary>
    /// Raises the value changed event.
    /// </summary>
    private	void OnValueChanged()
    {
        Toggle toggle = GetComponent<Toggle>();
        target.sprite = toggle.isOn ? onSprite : offSprite;
    }
}
