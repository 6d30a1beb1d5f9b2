/*
 * A timed play modifier that exposes the SlowDown flag and a sprite, and also marks itself as a
 * speed modifier. Entering calls Activate(5). Each activation first has the level clear speed
 * modifiers, then registers with the notification GUI, with the message and sound only on a first
 * activation. Nothing happens on finish.
 */
using UnityEngine;

using Common;

public class ModifierSlowDown : PlayControlModifier, IPlayControlModifierPlayControlFlags, IPlayControlModifierImage, IPlayControlModifierSpeed
{
    public Sprite image;

    Sprite IPlayControlModifierImage.image
    {
        get { return image; }
    }

    PlayControlFlags IPlayControlModifierPlayControlFlags.playControlFlags
    {
        get { return PlayControlFlags.SlowDown; }
    }

    protected override bool CheckCanSubtractTime()
    {
        // Answers false while the active cell is a slow-down cell, and true otherwise or when
        // there is no level or no active cell.
        if (SingletonMonoBehaviour<LevelPlayScript>.instanceExists && SingletonMonoBehaviour<LevelPlayScript>.instance.activeCell != null && SingletonMonoBehaviour<LevelPlayScript>.instance.activeCell.cellTypeObject.cellType == CellType.SlowDown)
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
            SingletonMonoBehaviour<LevelPlayScript>.instance.NotificationText(GlobalManager.Localization.GetText("ModificatorSlowDown"), 0.4f, 100);
            AudioManager.PlaySound(SoundClipType.SlowDown);
        }
    }
    protected override void OnDone()
    {

    }
}
