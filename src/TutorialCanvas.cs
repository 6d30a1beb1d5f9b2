/*
 * Shows the tutorial's title text, a message billboard and an end panel, all driven from outside
 * through the public methods. Awake binds the UI camera and hides the billboard. Start fills the
 * title from LevelTutorial's language key in upper case. Skip and Continue both ask LevelTutorial
 * to load the level that follows the tutorial.
 */
using Common;
using HutongGames.PlayMaker;
using Shared;
using UnityEngine;
using UnityEngine.UI;
using Event = UnityEngine.Event;

public class TutorialCanvas : MonoBehaviour
{
    public Text panelTitleText;
    public Button panelSkipButton;

    public RectTransform tutorialBillboardPanel;
    public Text billboardTextTitle;
    public Text billboardTextMessage;
    public Image billboardImage;

    public RectTransform tutorialEndPanel;
    public Text endTextTitle;
    public Text endTextMessage;
    public Button endContinuteButton;

    #region unity events

    protected void Awake()
    {
        // setting camera
        Canvas canvas = GetComponent<Canvas>();
        canvas.worldCamera = GlobalManager.GetUiCamera();
        
        // default no visible panels
        HideBillboardPanel();

        gameObject.SetActive(true);
    }

    protected void Start()
    {
        panelTitleText.text = TextStyleTypeUtils.ForceTextStyle(GlobalManager.Localization.GetText(SingletonMonoBehaviour<LevelTutorial>.instance.tutorialNameLangKey), TextStyleType.UpperCase);
    }

    #endregion

    #region others

    private void HideBillboardPanel()
    {
        tutorialBillboardPanel.gameObject.SetActive(false);
    }

    #endregion

    #region billboard

    public void ShowBillboard(string title, string message, GameObject contextCell, Sprite contextSprite, bool showImmediately, bool showContinueButton)
    {
        // preparing data
        billboardTextTitle.text = title;
        billboardTextMessage.text = message;
        // A null sprite keeps whatever image the billboard showed before.
        if (contextSprite != null) billboardImage.sprite = contextSprite;

        // showing panel
        float delay = showImmediately ? 0f : 0.5f;
        // The chosen value is passed as the fade duration after a zero delay: 0 seconds when
        // showImmediately is set, otherwise 0.5.
        StartCoroutine(UiHelper.PanelFadeIn(tutorialBillboardPanel, 0f, delay));
    }

    public void HideBillboard()
    {
        StartCoroutine(UiHelper.PanelFadeOut(tutorialBillboardPanel, 0f, 0.5f));
    }

    #endregion

    #region tutorial end panel

    public void ShowEnd(string title, string message)
    {
        endTextTitle.text = title;
        endTextMessage.text = message;

        panelSkipButton.gameObject.SetActive(false);
        StartCoroutine(UiHelper.PanelFadeIn(tutorialEndPanel, 0f, 0.5f));
    }

    #endregion

    #region commands

    public void CmdSkip()
    {
        SingletonMonoBehaviour<LevelTutorial>.instance.LoadLevelAfterTutorial();
    }

    public void CmdContinue()
    {
        SingletonMonoBehaviour<LevelTutorial>.instance.LoadLevelAfterTutorial();
    }

    #endregion
}
