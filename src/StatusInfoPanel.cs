/*
 * Drives the in-level status bar: level number, a score slider with three star markers, and a
 * bonus counter. Init reads the current level and playground limits from LevelPlayScript, sets
 * slider ranges and star positions, and only then does Update start polling score and star count
 * each frame. Levels with a non-empty bonusName switch to a bonus-only layout where the slider
 * tracks collected bonuses instead of score. Bonus progress is not polled; UpdateBonusCount must
 * be called from outside whenever the counter changes.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;


public class StatusInfoPanel : Common.SingletonMonoBehaviour<StatusInfoPanel> {
    public Text levelNameText;
    public Text levelStaticText;
    public Text scoreValueText;
    public Slider scoreSlider;
    public StatusInfoStar star1;
    public StatusInfoStar star2;
    public StatusInfoStar star3;
    public RectTransform bonusCounterPanel;
    public Image bonusImage;
    public Text bonusCountText;
    public Image bonusDoneCheckImage;

    /// <summary>
    /// Seconds passed to Mathf.SmoothDamp, so the slider eases toward a new score over roughly this
    /// time instead of jumping.
    /// </summary>
    private const float cScorePointerSmoothTime = 0.3f;
    /// <summary>
    /// Width the star offsets are scaled to, so a star limit equal to _scoreMax lands this far
    /// right of star1's starting x.
    /// </summary>
    private const int cSliderWidth = 275;
    private const int cBonusOnlySliderWidth = 350;
    private const int cBonusOnlyXPositionShift = 30;
    /// <summary>
    /// Fallback maximum, also used when the playground reports a limit of zero, which keeps
    /// GetScorePositionNormalized from dividing by zero.
    /// </summary>
    private int _scoreMax = 10000;
    private bool _initialized;
    /// <summary>
    /// Captured once in Awake before InitStarPos moves star1, so every star is placed relative to
    /// the same original left edge.
    /// </summary>
    private float _starLeftReferalPositionX;
    private bool _bonusOnlyLevel;
    private int _scoreRendered;
    private float _scoreSliderCurrentSpeed;
    private float _scoreSliderCurrentValue;
    private int _starsCountRendered;

    protected void Awake() {
        levelNameText.text = String.Empty;
        // Read here rather than in Init because InitStarPos overwrites star1's position.
        _starLeftReferalPositionX = star1.transform.localPosition.x;

        Common.ScriptLogger.Log(() => "_starLeftReferalPositionX: " + _starLeftReferalPositionX);
    }

    protected void Update() {
        // Nothing below may read LevelPlayScript until Init has loaded the limits and flipped this
        // flag.
        if (!_initialized) {
            return;
        }

        UpdateStars();
        UpdateScore(false);
    }

    public void CheckClick(Vector2 pixelsPosition, Camera cam) {
        // Converts pixels to 0..1 fractions of the camera; for example (1800, 1000) on a 2000x1080
        // camera gives (0.9, 0.93), which passes the check below.
        var touchPos = new Vector2(1f / cam.pixelWidth * pixelsPosition.x, 1f / cam.pixelHeight * pixelsPosition.y);
        Common.ScriptLogger.Log(() => "touchPos: " + touchPos);
        // Upper-right corner region, assuming a bottom-left origin as in Unity screen coordinates.
        if (touchPos.x > 0.87f && touchPos.y > 0.91f) {
            Common.SingletonMonoBehaviour<InstancesLevelPlay>.instance.levelPlayCanvas.ShowGamePlayMenu();
        }
    }

    public void Init() {
        _initialized = true;
        Common.ScriptLogger.Log("StatusInfoPanel Init");

        InitLevelInfo();
    }

    private void InitLevelInfo() {
        ProgressPathLevel level = Common.SingletonMonoBehaviour<LevelPlayScript>.instance.levelCurrent;

        if (level != null) {
            levelNameText.text = level.levelNumber.ToString(CultureInfo.InvariantCulture);
            // A non-empty bonus name marks the level as bonus-only; this must be set before
            // InitStarPositions, which hides stars for such levels.
            _bonusOnlyLevel = !String.IsNullOrEmpty(level.bonusName);
        } else {
            levelNameText.text = "0";
        }

        _scoreMax = Common.SingletonMonoBehaviour<LevelPlayScript>.instance.playground.scoreLimitMax;
        if (_scoreMax == 0) {
            _scoreMax = 10000;
        }

        scoreSlider.maxValue = _scoreMax;
        scoreSlider.minValue = 0;

        // Must follow the _scoreMax assignment, since star offsets are computed as fractions of
        // it.
        InitStarPositions();

        if (_bonusOnlyLevel) {
            levelStaticText.text = "BONUS";

            var sliderRect = scoreSlider.GetComponent<RectTransform>();
            // The wider, shifted slider takes over space left by the hidden score text and stars.
            sliderRect.sizeDelta = new Vector2(cBonusOnlySliderWidth, sliderRect.sizeDelta.y);
            sliderRect.anchoredPosition = new Vector2(sliderRect.anchoredPosition.x + cBonusOnlyXPositionShift, sliderRect.anchoredPosition.y);

            scoreValueText.gameObject.SetActive(false);

            if (level != null) {
                scoreSlider.maxValue = level.levelBonusCount;
                scoreSlider.minValue = 0;
            } else {
                // Without a level, a range of 0..10 is used so the bonus slider still has a usable
                // scale.
                scoreSlider.maxValue = 10;
                scoreSlider.minValue = 0;
            }
        }

        if (Common.SingletonMonoBehaviour<LevelPlayScript>.instance.levelBonusCounterEnabled) {
            var bonusSkinInfo = Common.SingletonMonoBehaviour<GlobalManager>.instance.globalSkin.bonuses.FirstOrDefault(o => o.levelBonusType == Common.SingletonMonoBehaviour<LevelPlayScript>.instance.levelCurrent.levelBonusType);
            if (bonusSkinInfo != null) {
                bonusImage.sprite = bonusSkinInfo.imageSmall;
            } else {
                bonusImage.enabled = false;
            }
        } else {
            bonusCounterPanel.gameObject.SetActive(false);
        }

        // Forced so the text is written even when the score still equals the initial rendered
        // value of zero.
        UpdateScore(true);
        UpdateBonusCount();
    }

    private void UpdateScore(bool force) {
        if (!_bonusOnlyLevel) {
            var scoreCurrent = Common.SingletonMonoBehaviour<LevelPlayScript>.instance.score;

            if (scoreCurrent != _scoreRendered || force) {
                _scoreRendered = scoreCurrent;

                scoreValueText.text = GameUtils.FormatScore(scoreCurrent);
                Common.ScriptLogger.Log(() => String.Format("Score value: {0}", _scoreRendered));
            }

            // Keeps easing until within half a point of the target; CeilToInt then snaps the
            // displayed value, so 4999.6 shows as 5000.
            if (Math.Abs(_scoreRendered - _scoreSliderCurrentValue) > 0.5f) {
                _scoreSliderCurrentValue = Mathf.SmoothDamp(_scoreSliderCurrentValue, _scoreRendered, ref _scoreSliderCurrentSpeed, cScorePointerSmoothTime);
                scoreSlider.value = Mathf.CeilToInt(_scoreSliderCurrentValue);
            }
        }
    }

    public void UpdateBonusCount() {
        int levelBonusCounter = Common.SingletonMonoBehaviour<LevelPlayScript>.instance.levelBonusCounter;

        // The counter holds bonuses still to collect; at zero or below the text is hidden and the
        // done check shown.
        if (levelBonusCounter > 0) {
            bonusDoneCheckImage.enabled = false;

            bonusCountText.text = GameUtils.FormatBonusCount(Common.SingletonMonoBehaviour<LevelPlayScript>.instance.levelBonusCounter);
        } else {
            bonusDoneCheckImage.enabled = true;
            bonusCountText.gameObject.SetActive(false);
        }

        if (_bonusOnlyLevel) {
            int maxValue = Mathf.CeilToInt(scoreSlider.maxValue);
            // Fills the slider by bonuses collected: max 12 with 5 left gives 7; Min caps it at
            // max if the counter goes negative.
            scoreSlider.value = Mathf.Min(maxValue, maxValue - Common.SingletonMonoBehaviour<LevelPlayScript>.instance.levelBonusCounter);
        }
    }

    private float GetScorePositionNormalized(int score) {
        // For example, a score of 2500 with _scoreMax 10000 gives 0.25, and GetScorePosition turns
        // that into 68.75.
        return (1f / _scoreMax) * score;
    }

    private float GetScorePosition(int score) {
        return GetScorePositionNormalized(score) * cSliderWidth;
    }

    private void InitStarPositions() {
        if (_bonusOnlyLevel) {
            star1.gameObject.SetActive(false);
            star2.gameObject.SetActive(false);
            star3.gameObject.SetActive(false);
            return;
        }

        LevelPlaygroundScript playground = Common.SingletonMonoBehaviour<LevelPlayScript>.instance.playground;
        InitStarPos(star1, playground.scoreLimitStar1);
        InitStarPos(star2, playground.scoreLimitStar2);
        InitStarPos(star3, playground.scoreLimitStar3);
    }

    private void InitStarPos(StatusInfoStar star, int scoreLimit) {
        float xPositionShift = 0;
        if (scoreLimit != 0) {
            xPositionShift = GetScorePosition(scoreLimit);
        }
        Common.ScriptLogger.Log(() => "xPositionShift: " + xPositionShift + " scoreLimit: " + scoreLimit);

        // A limit of zero or above _scoreMax hides the star; it is still positioned, possibly past
        // the slider's end.
        star.Init(scoreLimit != 0 && scoreLimit <= _scoreMax);
        star.transform.localPosition = new Vector3(_starLeftReferalPositionX + xPositionShift, star.transform.localPosition.y, star.transform.localPosition.z);
    }

    private void UpdateStars() {
        int starsCountCurrent = Common.SingletonMonoBehaviour<LevelPlayScript>.instance.starsCount;
        // Sound plays only on a change, so the initial count of zero plays nothing; reaching three
        // uses the full-stars clip.
        if (starsCountCurrent != _starsCountRendered) {
            _starsCountRendered = starsCountCurrent;

            SetStarsVisibility();

            if (_starsCountRendered == 3) {
                AudioManager.PlaySound(SoundClipType.StarFull);
            } else {
                AudioManager.PlaySound(SoundClipType.StarEarned);
            }
        }
    }

    /// <summary>
    /// Stars are only ever filled here, never reset to empty; Init is what sets the empty sprite.
    /// </summary>
    private void SetStarsVisibility() {
        if (_starsCountRendered > 0) {
            star1.SetFilled();
        }

        if (_starsCountRendered > 1) {
            star2.SetFilled();
        }

        if (_starsCountRendered > 2) {
            star3.SetFilled();
        }
    }
}
