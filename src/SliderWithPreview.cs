/*
 * Mirrors a slider's value into a text label as a formatted number with an optional unit, and
 * offers step buttons and int or float readouts.
 */
using UnityEngine;
using UnityEngine.UI;

public class SliderWithPreview : MonoBehaviour
{
    public Slider slider;
    public Text previewText;

    public int previewDecimals = 0;
    public string unit;
    public float incrementStep = 1f;

    #region unity events

    protected void OnEnable()
    {
        slider.onValueChanged.AddListener(SliderValueChanged);

        SliderValueChanged(slider.value); // preview init value
    }

    protected void OnDisable()
    {
        slider.onValueChanged.RemoveListener(SliderValueChanged);
    }

    #endregion

    private void SliderValueChanged(float value)
    {
        // Formats with the current culture and the given decimals: 1234.567 with previewDecimals 1
        // shows "1,234.6" under an English culture.
        string textValue = value.ToString("n" + previewDecimals);
        if (!string.IsNullOrEmpty(unit)) textValue = textValue + " " + unit;
        previewText.text = textValue;
    }

    public int ValueInt
    {
        // Mathf.RoundToInt rounds halves to even, so 2.5 gives 2 and 3.5 gives 4.
        get { return Mathf.RoundToInt(slider.value); }
    }

    public float Value
    {
        get { return slider.value; }
    }

    #region commands

    public void CmdIncrement()
    {
        slider.value += incrementStep;
    }

    public void CmdDecrement()
    {
        slider.value -= incrementStep;
    }

    #endregion
}
