/*
 * A single star marker: Init shows or hides it and resets it to the empty sprite, SetFilled swaps
 * to the filled sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class StatusInfoStar : MonoBehaviour {

    public Sprite starEmpty;
    public Sprite starFilled;

    public void Init(bool show) {
        gameObject.SetActive(show);
        _starImage.sprite = starEmpty;
    }

    public void SetFilled() {
        _starImage.sprite = starFilled;
    }

    /// <summary>
    /// Cached in Awake; Init and SetFilled rely on it being set first.
    /// </summary>
    private Image _starImage;

    protected void Awake() {
        _starImage = GetComponent<Image>();
    }
}
