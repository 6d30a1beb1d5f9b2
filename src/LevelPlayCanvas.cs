/*
 * Drives the in-level pause menu, the booster selection menu and the end-of-level navigation
 * buttons. Showing either menu first resets both panels with DisableAll, pauses the level and
 * enables UI input; hiding reverses all three. The navigation commands record in
 * LevelLoadingStaticData where the main scene should start and stop the music if an AudioManager
 * exists. They then load a scene through the after-play actions or, in tester builds, after the
 * ranking dialog closes.
 */
using System.Collections;
using Common;
using Soomla.Store;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelPlayCanvas : MonoBehaviour
{
    public RectTransform panelGamePlayMenu;
    public RectTransform panelBoosterSelectMenu;

    public BoosterTriggerButton[] boosterTriggerButtons;

    #region unity events

    /// <summary>
    /// The canvas object starts inactive, so its Update and Escape handling run only while a menu
    /// is shown.
    /// </summary>
    protected void Awake()
    {
        DisableAll();
    }

    protected void Start()
    {
        GetComponent<Canvas>().worldCamera = GlobalManager.GetUiCamera();
    }

    /// <summary>
    /// The booster menu is checked first, and hiding it also deactivates the game-play panel, so
    /// one Escape press hides at most one menu.
    /// </summary>
    protected void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (panelBoosterSelectMenu.gameObject.activeSelf) HideBoostersSelectMenu();
            if (panelGamePlayMenu.gameObject.activeSelf) HideGamePlayMenu();
        }
    }

    #endregion

    /// <summary>
    /// This deactivates the canvas itself as well, so each Show method must reactivate it
    /// afterwards.
    /// </summary>
    private void DisableAll()
    {
        panelBoosterSelectMenu.gameObject.SetActive(false);
        panelGamePlayMenu.gameObject.SetActive(false);
        gameObject.SetActive(false);
    }

    public void ShowGamePlayMenu()
    {
        DisableAll();
        gameObject.SetActive(true);

        GlobalManager.EventSystemEnable();
        SingletonMonoBehaviour<LevelPlayScript>.instance.SetPause(true);

        panelGamePlayMenu.gameObject.SetActive(true);
        // Alpha is forced to 1 so the panel is visible whatever value its CanvasGroup held before.
        panelGamePlayMenu.GetComponent<CanvasGroup>().alpha = 1f;
    }

    public void HideGamePlayMenu()
    {
        DisableAll();
        gameObject.SetActive(false);

        GlobalManager.EventSystemDisable();
        SingletonMonoBehaviour<LevelPlayScript>.instance.SetPause(false);
    }

    /// <summary>
    /// The success flag is read before SaveLevelTryAgain runs. The current scene is reloaded by
    /// name once the after-play actions finish.
    /// </summary>
    public void CommandTryAgain()
    {
        bool gameEndSuccess = SingletonMonoBehaviour<LevelPlayScript>.instance.gameEndReason == GameEndReason.Success;

        if (SingletonMonoBehaviour<AudioManager>.instanceExists) // Can be deleted when user make 'Try again' on GameEnd Scene
        {
            SingletonMonoBehaviour<AudioManager>.instance.StopMusic();
        }

        SingletonMonoBehaviour<LevelPlayScript>.instance.SaveLevelTryAgain();

        AfterPlayActionsManager.DoAfterPlayActions(gameEndSuccess, true, () =>
        {
            GlobalManager.LoadingProgressShow(LevelLoadingShowType.InitPlain);
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        });
    }

    /// <summary>
    /// Always stores SelectedLevelOrNextIfNotPlayedYet with this level's id. Unlike
    /// CommandMainMenu, the tester ranking dialog here does not depend on success.
    /// </summary>
    public void CommandContinueNextLevel()
    {
        bool gameEndSuccess = SingletonMonoBehaviour<LevelPlayScript>.instance.gameEndReason == GameEndReason.Success;

        LevelLoadingStaticData.mainStartInSelectedLevelId = SingletonMonoBehaviour<LevelPlayScript>.instance.levelId;
        LevelLoadingStaticData.mainSceneStartType = MainSceneStartType.SelectedLevelOrNextIfNotPlayedYet;

        if (SingletonMonoBehaviour<AudioManager>.instanceExists) // Can be deleted when user make 'Try again' on GameEnd Scene
        {
            SingletonMonoBehaviour<AudioManager>.instance.StopMusic();
        }

        if (Constants.isTesterBuild && Constants.showRankingDialog)
        {
            SingletonMonoBehaviour<GlobalManager>.instance.ShowDialog<LevelRankingDialogTags>(d =>
            {
                d.InitDialog(SingletonMonoBehaviour<LevelPlayScript>.instance.levelCurrent);
                d.actionAfterDone = a =>
                {
                    SceneManager.LoadScene("ProgressPath");
                };
            });
        }
        else AfterPlayActionsManager.DoAfterPlayActions(gameEndSuccess, false, () => SceneManager.LoadScene("ProgressPath"));
    }

    /// <summary>
    /// Success needs both a Success end reason and a frozen level. A Success reason with isFrozen
    /// false counts as failure: it picks SelectedLevel and skips the tester ranking dialog.
    /// </summary>
    public void CommandMainMenu()
    {
        bool gameEndSuccess = SingletonMonoBehaviour<LevelPlayScript>.instance.gameEndReason == GameEndReason.Success && SingletonMonoBehaviour<LevelPlayScript>.instance.isFrozen;

        if (gameEndSuccess)
            LevelLoadingStaticData.mainSceneStartType = MainSceneStartType.SelectedLevelOrNextIfNotPlayedYet;
        else
            LevelLoadingStaticData.mainSceneStartType = MainSceneStartType.SelectedLevel;

        LevelLoadingStaticData.mainStartInSelectedLevelId = SingletonMonoBehaviour<LevelPlayScript>.instance.levelId;

        if (SingletonMonoBehaviour<AudioManager>.instanceExists) // Can be deleted when user make 'Try again' on GameEnd Scene
        {
            SingletonMonoBehaviour<AudioManager>.instance.StopMusic();
        }

        if (Constants.isTesterBuild && Constants.showRankingDialog && gameEndSuccess)
        {
            SingletonMonoBehaviour<GlobalManager>.instance.ShowDialog<LevelRankingDialogTags>(d =>
            {
                d.InitDialog(SingletonMonoBehaviour<LevelPlayScript>.instance.levelCurrent);
                d.actionAfterDone = a =>
                {
                    SceneManager.LoadScene("ProgressPath");
                };
            });
        }
        else AfterPlayActionsManager.DoAfterPlayActions(gameEndSuccess, false, () => SceneManager.LoadScene("ProgressPath"));
    }

    /// <summary>
    /// Each button refreshes its count first and receives a callback that hides this menu once a
    /// booster is used. The coroutine starts only after the canvas is active, because Unity cannot
    /// start a coroutine on an inactive object.
    /// </summary>
    public void ShowBoostersSelectMenu()
    {
        DisableAll();

        // show
        foreach (BoosterTriggerButton modifierButton in boosterTriggerButtons)
        {
            modifierButton.InitView(() => HideBoostersSelectMenu());
        }

        gameObject.SetActive(true);
        StartCoroutine(EnableEventSystemAfterNoTouch());
        SingletonMonoBehaviour<LevelPlayScript>.instance.SetPause(true);

        panelBoosterSelectMenu.gameObject.SetActive(true);
        panelBoosterSelectMenu.GetComponent<CanvasGroup>().alpha = 1f;
    }

    /// <summary>
    /// Polled at the end of each frame. UI input is enabled only once no touch is held and neither
    /// the left nor the right mouse button is down, so a still-held press cannot act on the new
    /// buttons.
    /// </summary>
    private IEnumerator EnableEventSystemAfterNoTouch()
    {
        while (Input.touchCount > 0 || Input.GetMouseButton(0) || Input.GetMouseButton(1))
        {
            yield return new WaitForEndOfFrame();
        }

        GlobalManager.EventSystemEnable();
    }

    public void HideBoostersSelectMenu()
    {
        DisableAll();
        gameObject.SetActive(false);

        GlobalManager.EventSystemDisable();
        SingletonMonoBehaviour<LevelPlayScript>.instance.SetPause(false);
    }
}
