/*
 * Shield booster modifier that starts itself on entry and registers with the GUI notification
 * manager on each activation. Its time is held while the player stands on a lethal cell, so the
 * shield outlasts such a cell.
 */
using UnityEngine;

using Common;

public class ModifierBoosterShield : PlayControlModifier, IPlayControlModifierImage
{
    public Sprite image;

    Sprite IPlayControlModifierImage.image
    {
        get { return image; }
    }

    /// <summary>
    /// Returning false holds the remaining time. If there is no LevelPlayScript instance or no
    /// active cell, it returns true and time runs down as usual.
    /// </summary>
    protected override bool CheckCanSubtractTime()
    {
        // The shield does not run out while the player stands on a lethal cell.
        if (SingletonMonoBehaviour<LevelPlayScript>.instanceExists && SingletonMonoBehaviour<LevelPlayScript>.instance.activeCell != null && SingletonMonoBehaviour<LevelPlayScript>.instance.activeCell.cellTypeObject.isLethal)
        {
            return false;
        }

        return true;
    }

    protected override void OnEnter()
    {
        Activate(10);
    }
    protected override void OnActivate(bool reactivated)
    {
        SingletonMonoBehaviour<GuiNotificationManager>.instance.AddPlayControlModifier(this);

        // Only the first activation shows the name text and plays the sound; a reactivation only
        // registers again.
        if (!reactivated)
        {
            SingletonMonoBehaviour<LevelPlayScript>.instance.NotificationText(GlobalManager.Localization.GetText("BoosterShieldName"), 0.4f, 100);
            AudioManager.PlaySound(SoundClipType.BoosterShield);
        }
    }
    protected override void OnDone()
    {

    }
}
