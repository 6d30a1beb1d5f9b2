using UnityEngine;

using Common;

/// <summary>
/// While it is active the level scrolls at half speed (LevelPlayScript.scrollSpeedCoef); the
/// player's moves keep their speed.
/// </summary>
public class ModifierBoosterTimeAnomaly : PlayControlModifier, IPlayControlModifierImage
{
    public Sprite image;

    Sprite IPlayControlModifierImage.image
    {
        get { return image; }
    }

    protected override void OnEnter()
    {
        Activate(10);
    }
    protected override void OnActivate(bool reactivated)
    {
        SingletonMonoBehaviour<GuiNotificationManager>.instance.AddPlayControlModifier(this);

        if (!reactivated)
        {
            SingletonMonoBehaviour<LevelPlayScript>.instance.NotificationText(GlobalManager.Localization.GetText("BoosterTimeAnomalyName"), 0.4f, 100);
            AudioManager.PlaySound(SoundClipType.BoosterTimeAnomaly);
        }
    }
    protected override void OnDone()
    {

    }
}
