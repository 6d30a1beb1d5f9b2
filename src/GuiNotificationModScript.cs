/*
 * Drives one modifier icon in the HUD row. While its modifier runs, it shows the remaining time as
 * two-digit seconds plus hundredths, shrinks a bar in proportion to the time left and glides
 * toward its slot. Once the level freezes, the modifier stops or ForceDone is called, it fades
 * bar, symbol and backgrounds out over a quarter second. It then tells GuiNotificationManager to
 * drop it and destroys itself. Init must be called before it updates, and the manager supplies
 * slot indices through SetTargetPosition.
 */
using System.Globalization;
using Common;
using Shared;
using UnityEngine;

public class GuiNotificationModScript  : MonoBehaviour {
    private const float cMoveToRequestedPointMaxSpeed = 5f;
    private const float cMoveToRequestedPointSmoothTime = 0.2f;
    private const float cFadeOutTime = 0.25f;

    private bool _isDone;
    private bool _isFadeOutDone;
    private float _targetPositionIndex;
    private Vector2 _targetLocalPosition;
    private Vector3 _targetLocalPositionCurrentSpeed;

    private TextMesh _levelTimeSecTextMesh;
    private TextMesh _levelTimeFracTextMesh;
    private SpriteRenderer _symbolSpriteRenderer;
    private Transform _trBar;
    private Transform _trBarBackground;
    private Transform _trBackground;
    private PlayControlModifier _playControlModifier;

    private float _fadeOutTimeValue;

    public bool isDone {
        get { return _isDone; }
    }

    public bool isFadeOutDone {
        get { return _isFadeOutDone; }
    }

    public PlayControlModifier playControlModifier {
        get { return _playControlModifier; }
    }

    protected void Awake() {        // Get objects
        _levelTimeSecTextMesh = transform.FindChild("TextValueSec").GetComponent<TextMesh>();
        _levelTimeFracTextMesh = transform.FindChild("TextValueFrac").GetComponent<TextMesh>();
        _symbolSpriteRenderer = transform.FindChild("Symbol").GetComponent<SpriteRenderer>();
        _trBar = transform.FindChild("Bar").transform;
        _trBarBackground = transform.FindChild("BarBackground").transform;
        _trBackground = transform.FindChild("Background").transform;
        // Cache values
        _startBarScale = _trBar.localScale;
        _startBarPosition = _trBar.localPosition;
        // Field initializers have already run, so y stays -0.9 and only x moves to 0.1 in from the
        // left edge, taken as half of UiHelper.screenWidth.
        _modificationIconsTopLeft = new Vector3(-UiHelper.screenWidth * 0.5f + 0.1f, _modificationIconsTopLeft.y);
    }

    protected void Update() {
        if (_playControlModifier == null) { return; }

        // Main modifier code block
        if (!isDone && !isFadeOutDone) {
            // A frozen level ends the icon at once and skips this frame's timer and bar update.
            if (LevelPlayScript.instance.isFrozen) {
                _isDone = true;
                _fadeOutTimeValue = cFadeOutTime;
                return;
            }

            // An inactive modifier starts the fade but still gets this last timer, bar and
            // position update.
            if (!_playControlModifier.isActive) {
                _isDone = true;
                _fadeOutTimeValue = cFadeOutTime;
            }

            // Set timer values
            var secText = Mathf.FloorToInt(_playControlModifier.timeRest).ToString(CultureInfo.InvariantCulture );
            // E.g. timeRest 7.456 gives "07" here; below, 0.456 formats as "0.46", so Substring(2)
            // leaves "46".
            if (secText.Length == 1) {
                secText = "0" + secText;
            }
            var fracValue = _playControlModifier.timeRest - Mathf.Floor(_playControlModifier.timeRest);
            var fracText = fracValue.ToString("0.00").Substring(2);
            _levelTimeSecTextMesh.text = secText;
            _levelTimeFracTextMesh.text = fracText;

            var barToValue = 0f;
            // A timeOut of about zero leaves the bar empty instead of dividing by it.
            if (Mathf.Abs(_playControlModifier.timeOut) > 0.0001f) {
                barToValue = Mathf.Clamp(_playControlModifier.timeRest / _playControlModifier.timeOut, 0, 1);
            } 
            _trBar.localScale = new Vector3(_startBarScale.x * barToValue, _startBarScale.y, _startBarScale.z);
            // Moving the centre by half the scaled width keeps one edge fixed: scale.x 2 at ratio
            // 0.5 gives width 1 centred at 0.5.
            _trBar.localPosition = new Vector3(_startBarScale.x * barToValue * 0.5f, _startBarPosition.y,
                _startBarPosition.z);
            // Only live icons move, so a fading icon stays where it stopped.
            transform.localPosition = Vector3.SmoothDamp(transform.localPosition, _targetLocalPosition,
                ref _targetLocalPositionCurrentSpeed, cMoveToRequestedPointSmoothTime, cMoveToRequestedPointMaxSpeed);
        }

        if (isDone && !isFadeOutDone) {
            _fadeOutTimeValue -= Time.deltaTime;
            if (_fadeOutTimeValue < 0) {
                _fadeOutTimeValue = 0;
                _isFadeOutDone = true;
            }

            // Alpha follows the time left: 0.125 of 0.25 seconds gives 0.5.
            var fadeOutValue = _fadeOutTimeValue / cFadeOutTime;
            var barMat = _trBar.GetComponent<MeshRenderer>().GetComponent<Renderer>().material;
            barMat.color = new Color(barMat.color.r, barMat.color.g, barMat.color.b, fadeOutValue);

            _symbolSpriteRenderer.color = new Color(_symbolSpriteRenderer.color.r, _symbolSpriteRenderer.color.g,
                _symbolSpriteRenderer.color.b, fadeOutValue);

            var barBackMat = _trBarBackground.GetComponent<MeshRenderer>().GetComponent<Renderer>().material;
            barBackMat.color = new Color(barBackMat.color.r, barBackMat.color.g,
                barBackMat.color.b, fadeOutValue);

            // The background fades from its shared material's own alpha rather than from 1, so a
            // half-transparent background still reaches 0 in proportion.
            var backMatShared =
                _trBackground.GetComponent<MeshRenderer>().GetComponent<Renderer>().sharedMaterial;
            var backMat = _trBackground.GetComponent<MeshRenderer>().GetComponent<Renderer>().material;
            backMat.color = new Color(backMat.color.r, backMat.color.g,
                backMat.color.b, backMatShared.color.a * fadeOutValue);
        }

        if (isFadeOutDone) {
            // Removing itself first lets the manager repack the remaining icons.
            GuiNotificationManager.instance.ModDestroyed(this);
            // The material copies made by the fade are not freed with the game object.
            Destroy(_trBar.GetComponent<Renderer>().material);
            Destroy(_trBarBackground.GetComponent<Renderer>().material);
            Destroy(_trBackground.GetComponent<Renderer>().material);
            Destroy(gameObject);
        }
	}
    
    public void Init(PlayControlModifier aModifier) {
        _playControlModifier = aModifier;
        _isDone = false;
        _isFadeOutDone = false;
        // Only modifiers implementing IPlayControlModifierImage set the symbol; otherwise the
        // prefab's sprite stays.
        var iconProviderModifier = aModifier as IPlayControlModifierImage;

        if (iconProviderModifier != null) {
            _symbolSpriteRenderer.sprite = iconProviderModifier.image;
        }
    }

    public void SetTargetPosition(float targetPositionIndex, bool immediate) {
        _targetPositionIndex = targetPositionIndex;
        // The slot index is multiplied by 0.9 on x: index 2 sits 1.8 right of the row start, at z
        // -1.
        _targetLocalPosition = new Vector3(_modificationIconsTopLeft.x, _modificationIconsTopLeft.y, -1) +
                               _modificationIconDistance * _targetPositionIndex;
        // A new icon is placed at once; otherwise Update's SmoothDamp moves it at most 5 units per
        // second.
        if (immediate) {
            transform.localPosition = _targetLocalPosition;
        }
    }

    public void ForceDone() {
        // _fadeOutTimeValue keeps its current value, so the fade starts from there; at its initial
        // 0 the icon finishes fading on its next Update.
        _isDone = true;
    }

    private readonly Vector3 _modificationIconDistance = new Vector2(0.9f, 0f);
    private Vector3 _modificationIconsTopLeft = new Vector2(-2.8f, -0.9f);
    private Vector3 _startBarScale;
    private Vector3 _startBarPosition;
}
