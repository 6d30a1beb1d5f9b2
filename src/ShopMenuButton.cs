/*
 * Menu button action that plays the click sound and opens the shop item dialog.
 */
using UnityEngine;
using Soomla.Store;

public class ShopMenuButton : MonoBehaviour
{
    public void DoAction()
    {
        AudioManager.PlaySound(SoundClipType.ButtonClick);
        GlobalManager.instance.ShowDialog<ShopChooseItemDialog>(null);
    }
}
