using Soomla.Store;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shop strip of a scene: the coins balance and a ShopBoosterScript (with its Button) per booster.
/// A booster button opens ShopAddBoosterDialog for that booster, the coins button opens
/// ShopChooseItemDialog.
/// </summary>
public class ShopCanvas : MonoBehaviour
{
    public Text coinsBalanceText;
    public Button addCoinsButton;

    private ShopBoosterScript[] _boosters;

    protected void Awake()
    {
        _boosters = GetComponentsInChildren<ShopBoosterScript>(true);
        foreach (ShopBoosterScript booster in _boosters)
        {
            booster.GetComponent<Button>().onClick.AddListener(() => CmdAddBooster(booster));
        }
        addCoinsButton.onClick.AddListener(CmdAddCoins);
    }

    protected void Start()
    {
        RefreshBalances();
    }

    public void RefreshBalances()
    {
        coinsBalanceText.text = GameUtils.FormatPrice(StoreInventory.GetItemBalance(StoreAssets.CALNEREX_CURRENCY_ITEM_ID));
        foreach (ShopBoosterScript booster in _boosters)
        {
            booster.RefreshCount();
        }
    }

    void CmdAddBooster(ShopBoosterScript booster)
    {
        AudioManager.PlaySound(SoundClipType.ButtonClick);
        GlobalManager.instance.ShowDialog<ShopAddBoosterDialog>(d => d.Init(booster.boosterType, booster.boosterImage.sprite));
    }

    void CmdAddCoins()
    {
        AudioManager.PlaySound(SoundClipType.ButtonClick);
        // A coins pack bought in the dialog changes the balance shown here.
        GlobalManager.instance.ShowDialog<ShopChooseItemDialog>(d => d.actionAfterDone = r => RefreshBalances());
    }
}
