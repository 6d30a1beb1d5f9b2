/*
 * A timed play modifier that exposes the MirrorControl flag and a sprite through explicit
 * interfaces. Entering calls Activate(5). Every activation registers it with the notification GUI,
 * and only a first activation shows the effect panel, a localized message and a sound. Finishing
 * hides the panel and plays the disable sound.
 */
using UnityEngine;

using Common;

public class ModifierMirrorControl : PlayControlModifier, IPlayControlModifierPlayControlFlags, IPlayControlModifierImage
{
    public Sprite image;

    Sprite IPlayControlModifierImage.image
    {
        get { return image; }
    }

    PlayControlFlags IPlayControlModifierPlayControlFlags.playControlFlags
    {
        get { return PlayControlFlags.MirrorControl; }
    }

    protected override bool CheckCanSubtractTime()
    {
        // Returns false while the active cell is itself a mirror-control cell, and true when there
        // is no level script or no active cell.
        if (SingletonMonoBehaviour<LevelPlayScript>.instanceExists && SingletonMonoBehaviour<LevelPlayScript>.instance.activeCell != null && SingletonMonoBehaviour<LevelPlayScript>.instance.activeCell.cellTypeObject.cellType == CellType.MirrorControl)
        {
            return false;
        }

        return true;
    }

    protected override void OnEnter()
    {
        Activate(5);
    }
    protected override void OnActivate(bool reactivated)
    {
        SingletonMonoBehaviour<GuiNotificationManager>.instance.AddPlayControlModifier(this);

        if (!reactivated)
        {
            // The panel is optional in the scene, so it is checked before use.
            if (SingletonMonoBehaviour<MirrorControlEffectPanel>.instanceExists)
            {
                SingletonMonoBehaviour<MirrorControlEffectPanel>.instance.Show();
            }

            SingletonMonoBehaviour<LevelPlayScript>.instance.NotificationText(GlobalManager.Localization.GetText("ModificatorMirror"), 0.4f, 100);
            AudioManager.PlaySound(SoundClipType.MirrorEnabled);
        }
    }
    protected override void OnDone()
    {
        if (SingletonMonoBehaviour<MirrorControlEffectPanel>.instanceExists)
        {
            SingletonMonoBehaviour<MirrorControlEffectPanel>.instance.Hide();
        }

        AudioManager.PlaySound(SoundClipType.MirrorDisabled);
    }
}
