/*
 * A timed play modifier for the TurboSpeed flag, with a sprite and the speed-modifier interface it
 * shares with the slow-down modifier. Activate(5) runs on entering. Each activation asks the level
 * to clear speed modifiers, passing itself, then registers with the notification GUI, and a first
 * activation adds the message and sound. Finishing does nothing.
 */
using UnityEngine;

using Common;

public class ModifierTurboSpeed : PlayControlModifier, IPlayControlModifierPlayControlFlags, IPlayControlModifierImage, IPlayControlModifierSpeed
{
    public Sprite image;

    Sprite IPlayControlModifierImage.image
    {
        get { return image; }
    }

    PlayControlFlags IPlayControlModifierPlayControlFlags.playControlFlags
    {
        get { return PlayControlFlags.TurboSpeed; }
    }

    protected override bool CheckCanSubtractTime()
    {
        // Returns false while the active cell is a turbo-speed cell, and true otherwise, including
        // when there is no level or no active cell.
        if (SingletonMonoBehaviour<LevelPlayScript>.instanceExists && SingletonMonoBehaviour<LevelPlayScript>.instance.activeCell != null && SingletonMonoBehaviour<LevelPlayScript>.instance.activeCell.cellTypeObject.cellType == CellType.TurboSpeed)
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
        SingletonMonoBehaviour<LevelPlayScript>.instance.ClearModifiersByInterface(typeof(IPlayControlModifierSpeed), this);

        SingletonMonoBehaviour<GuiNotificationManager>.instance.AddPlayControlModifier(this);

        if (!reactivated)
        {
            SingletonMonoBehaviour<LevelPlayScript>.instance.NotificationText(GlobalManager.Localization.GetText("ModificatorTurboSpeed"), 0.4f, 100);
            AudioManager.PlaySound(SoundClipType.TurboSpeed);
        }
    }
    protected override void OnDone()
    {

    }
}
