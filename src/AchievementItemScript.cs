using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of AchievementsDialog: name, progress between the previous tier and this one, reward
/// coins, and the claim button while the achievement is reached but not claimed.
/// </summary>
public class AchievementItemScript : MonoBehaviour
{
    public Text nameText;
    public Text progressText;
    public Slider progressSlider;
    public Text rewardText;
    public Button claimButton;
    public RectTransform claimedMark;

    public AchievementInfo achievementInfo { get; private set; }

    protected void Awake()
    {
        claimButton.onClick.AddListener(CmdClaim);
    }

    public void Init(AchievementInfo info)
    {
        achievementInfo = info;
        Refresh();
    }

    public void Refresh()
    {
        bool reached = PlayerAchievementsManager.IsReached(achievementInfo.achievementId);
        bool claimed = PlayerAchievementsManager.IsClaimed(achievementInfo.achievementId);

        // A single event has no count: it goes from 0 to 1.
        int required = System.Math.Max(achievementInfo.countRequired, 1);
        int count = Mathf.Min(PlayerAchievementsManager.GetProgressCount(achievementInfo), required);

        nameText.text = achievementInfo.GetDisplayName();
        progressText.text = GameUtils.FormatCounter(count) + " / " + GameUtils.FormatCounter(required);
        progressSlider.value = reached ? 1f :
            Mathf.Clamp01((float)(count - achievementInfo.countPrevLevel) / (required - achievementInfo.countPrevLevel));
        rewardText.text = GameUtils.FormatRewardCoins(achievementInfo.rewardCoins);
        claimButton.gameObject.SetActive(reached && !claimed);
        claimedMark.gameObject.SetActive(claimed);
    }

    public void CmdClaim()
    {
        GetComponentInParent<AchievementsDialog>().DoClaim(this);
    }
}
