/*
 * Fills the dialog with one row for each achievement and handles claims coming from those rows. A
 * successful claim plays the buy sound and, when a ShopCanvas is in the scene, refreshes its
 * balances.
 */
using System.Linq;
using UnityEngine;

/// <summary>
/// Lists every achievement of AchievementDefinition, in posIndex order, as a copy of the inactive
/// itemTemplate row under itemsContainer.
/// </summary>
public class AchievementsDialog : PopupDialogBase
{
    public RectTransform itemsContainer;
    public AchievementItemScript itemTemplate;

    public override void ShowDialog()
    {
        base.ShowDialog();

        foreach (AchievementInfo info in AchievementDefinition.achievements.OrderBy(a => a.posIndex))
        {
            AchievementItemScript item = Instantiate(itemTemplate, itemsContainer);
            // A copy of the inactive template starts inactive, so it has to be activated; Init
            // follows, after the row's Awake has hooked up its claim button.
            item.gameObject.SetActive(true);
            item.Init(info);
        }
    }

    public void CmdOk()
    {
        CmdClose();
    }

    public void DoClaim(AchievementItemScript item)
    {
        if (PlayerAchievementsManager.Claim(item.achievementInfo))
        {
            AudioManager.PlaySound(SoundClipType.ShopBuy);
            var shopCanvas = FindObjectOfType<ShopCanvas>();
            if (shopCanvas != null)
            {
                shopCanvas.RefreshBalances();
            }
        }
        // Refreshed even when Claim returns false, so the row always shows the current state.
        item.Refresh();
    }
}
