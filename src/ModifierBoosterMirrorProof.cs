/*
 * Booster modifier that starts itself on entry and, on each activation, ends any running mirror
 * control and registers with the GUI notification manager. Only the first activation shows the
 * booster's name text and plays its sound.
 */
using UnityEngine;

using Common;

public class ModifierBoosterMirrorProof : PlayControlModifier, IPlayControlModifierImage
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
        // A running mirror control ends; mirror cells do not start it again while this is active.
        SingletonMonoBehaviour<LevelPlayScript>.instance.ClearModifiersByInterface(typeof(ModifierMirrorControl), this);

        SingletonMonoBehaviour<GuiNotificationManager>.instance.AddPlayControlModifier(this);

        // A reactivation skips the name text and the sound, so they come only once per run of this
        // booster.
        if (!reactivated)
        {
            SingletonMonoBehaviour<LevelPlayScript>.instance.NotificationText(GlobalManager.Localization.GetText("BoosterMirrorProofName"), 0.4f, 100);
            AudioManager.PlaySound(SoundClipType.BoosterMirrorProof);
        }
    }
    protected override void OnDone()
    {

    }
}
