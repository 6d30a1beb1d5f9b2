/*
 * Hides this button when achievements are turned off. Otherwise a click plays the button sound and
 * opens the achievements dialog, and UpdateEffect shows the effect only while some achievement is
 * still unclaimed.
 */
using UnityEngine;
using UnityEngine.UI;

// ReSharper disable once CheckNamespace
public class AchievementServiceButton : MonoBehaviour
{
    public EffectTriggerUi effect;

    // Use this for initialization
    protected void Start()
    {
        if (!Constants.showAchievements)
        {
            gameObject.SetActive(false);
        }
        else
        {
            UpdateEffect();
        }
    }

    public void DoAction()
    {
        AudioManager.PlaySound(SoundClipType.ButtonClick);
        GlobalManager.instance.ShowDialog<AchievementsDialog>();
    }

    public void UpdateEffect()
    {
        if (Constants.showAchievements)
        {
            effect.gameObject.SetActive(PlayerAchievementsManager.CheckHasNotClaimedAchievements());
        }
    }
}
