/*
 * Starts a level in a test scene: Awake points the level loader at an optional file, builds the
 * gameplay objects and can freeze scrolling, and Update maps keypad keys to control modifiers and
 * notification texts so they can be checked by hand.
 */
using Common;
using UnityEngine;

public class LevelPlayTesting : MonoBehaviour
{
    public string levelFile;
    public bool createEnvironment = true;
    public bool guiEnabled = true;
    public bool createPlayerPointController = true;
    public bool notMove;
    public bool debugEnabled = true;
    public ModifierMirrorControl modifierMirrorControlPrefab;
    public ModifierSlowDown modifierSlowDownPrefab;
    public ModifierTurboSpeed modifierTurboSpeedPrefab;

    protected void Awake()
    {
        // An empty field keeps whatever file LevelLoadingStaticData already names.
        if (!string.IsNullOrEmpty(levelFile))
        {
            LevelLoadingStaticData.loadLevelFile = levelFile;
        }

        SingletonMonoBehaviour<InstancesLevelPlay>.instance.CreateGamePlayObjects(createEnvironment, createPlayerPointController, guiEnabled, debugEnabled, false);

        var playground = FindObjectOfType<LevelPlaygroundScript>();
        if (notMove)
        {
            // The value is -1 rather than 0 because AfterLevelContentLoad turns values below -0.01
            // into 0 but raises anything from -0.01 up to 0.01 to 0.5, so 0 would still scroll.
            playground.scrollSpeed = -1;
        }
    }

    protected void Update()
    {
        // Each key is tested on its own, so several keys pressed in one frame all fire; keys 1 to
        // 3 apply the assigned modifier prefabs and 7 to 9 show localized notices.
        if (Input.GetKeyDown(KeyCode.Keypad1))
        {
            SingletonMonoBehaviour<LevelPlayScript>.instance.EnterPlayControlModifier(modifierMirrorControlPrefab);
        }

        if (Input.GetKeyDown(KeyCode.Keypad2))
        {
            SingletonMonoBehaviour<LevelPlayScript>.instance.EnterPlayControlModifier(modifierSlowDownPrefab);
        }

        if (Input.GetKeyDown(KeyCode.Keypad3))
        {
            SingletonMonoBehaviour<LevelPlayScript>.instance.EnterPlayControlModifier(modifierTurboSpeedPrefab);
        }

        if (Input.GetKeyDown(KeyCode.Keypad7))
        {
            SingletonMonoBehaviour<LevelPlayScript>.instance.NotificationText(GlobalManager.Localization.GetText("NotiExcelentTiming"), 0.4f, 100);
        }

        if (Input.GetKeyDown(KeyCode.Keypad8))
        {
            SingletonMonoBehaviour<LevelPlayScript>.instance.NotificationText(GlobalManager.Localization.GetText("NotiBonusCompleted"), 0.4f, 100);
        }

        if (Input.GetKeyDown(KeyCode.Keypad9))
        {
            SingletonMonoBehaviour<LevelPlayScript>.instance.NotificationText(GlobalManager.Localization.GetText("NotiGreatAccuracy"), 0.4f, 100);
        }
    }
}
