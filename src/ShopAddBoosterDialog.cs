/*
 * Lets the player buy a chosen number of one booster type with coins. Init reads the coin balance
 * and the unit price, then shows either the purchase panel, with a slider capped by what the
 * balance affords, or the not-enough-coins panel. Slider changes refresh the count, the total and
 * the button states. Buying checks the total again against the balance read at Init, then
 * refreshes the shop balances and closes.
 */
using Shared;
using Soomla.Store;
using System;
using UnityEngine;
using UnityEngine.UI;

public class ShopAddBoosterDialog : PopupDialogBase
{
    public Image boosterSymbolImage;
    public Slider boosterCountSlider;
    public Text coinsAmountText;
    public Text boosterCountText;
    public Text unitPriceText;
    public Text unitPrice2Text;
    public Text nameText;
    public Text descriptionText;
    public Button plusButton;
    public Button minusButton;
    public Button addBoosterButton;
    public Button addCoinsButton;
    public RectTransform addBoosterPanel;
    public RectTransform notEnoughCoinsPanel;

    private int _activeCoinsBlance;
    private BoosterType _boosterType;

    protected override void Awake()
    {
        base.Awake();
        plusButton.onClick.AddListener(CmdAddBoosterPlus);
        minusButton.onClick.AddListener(CmdAddBoosterMinus);
        addBoosterButton.onClick.AddListener(CmdAddBoosterButton);
        addCoinsButton.onClick.AddListener(CmsAddCoins);
    }

    /// <summary>
    /// Coin price of one unit of the current booster, read fresh on each call.
    /// </summary>
    int ActiveBoosterPrice()
    {
        return BoosterTypeHelper.GetBoosterStoreAssetCoinsPrice(_boosterType);
    }

    public void Init(BoosterType boosterType, Sprite sprite)
    {
        _boosterType = boosterType;
        // Every slider change, including those from the plus and minus buttons, refreshes the
        // texts and buttons.
        boosterCountSlider.onValueChanged.AddListener(a => BoosterCountSliderValueChanged());
        int coinsBalance = Soomla.Store.StoreInventory.GetItemBalance("currency_calnerex");
        int unitPrice = ActiveBoosterPrice();
        unitPriceText.text = GameUtils.FormatPrice(unitPrice);
        unitPrice2Text.text = GameUtils.FormatPrice(unitPrice);
        AudioManager.PlaySound(SoundClipType.ShowDialog);
        _activeCoinsBlance = coinsBalance;
        boosterSymbolImage.sprite = sprite;
        nameText.text = Utility.RichTextFormating(GlobalManager.Localization.GetText("Booster" + _boosterType + "Name"));
        descriptionText.text = Utility.RichTextFormating(GlobalManager.Localization.GetText("Booster" + _boosterType + "Desc"));

        // A balance of at least one unit price gets the purchase panel.
        if(coinsBalance >= unitPrice)
        {
            // The cap is the number of whole boosters the balance affords, at most 50. At 100
            // coins each, a balance of 730 allows 7 and a balance of 10000 allows 50.
            int maxBoosters = Math.Min(coinsBalance / unitPrice, 50);
            boosterCountSlider.value = 1;
            boosterCountSlider.maxValue = maxBoosters;
            UpdateBoosterCountSliderValue();
            addBoosterPanel.gameObject.SetActive(true);
            notEnoughCoinsPanel.gameObject.SetActive(false);
        }
        else
        {
            addBoosterPanel.gameObject.SetActive(false);
            notEnoughCoinsPanel.gameObject.SetActive(true);
        }
    }

    void BoosterCountSliderValueChanged()
    {
        UpdateBoosterCountSliderValue();
    }

    void UpdateBoosterCountSliderValue()
    {
        // Rounded because the slider holds a float. At value 3 and price 100 it shows "3 x" and a
        // total of 300.
        int boostersCount = Mathf.RoundToInt(boosterCountSlider.value);
        boosterCountText.text = boostersCount + " x";

        int totalCost = boostersCount * ActiveBoosterPrice();
        coinsAmountText.text = totalCost.ToString();

        // Minus is disabled at one booster and plus at the slider's maximum; buy is disabled when
        // the total exceeds the balance.
        minusButton.interactable = boostersCount > 1;
        plusButton.interactable = boostersCount < boosterCountSlider.maxValue;
        addBoosterButton.interactable = totalCost <= _activeCoinsBlance;
    }

    void CallRefreshBalances()
    {
        var shopCanvas = FindObjectOfType<ShopCanvas>();
        if (shopCanvas != null)
        {
            shopCanvas.RefreshBalances();
        }
    }

    public void CmdAddBoosterButton()
    {
        int boostersCount = Mathf.RoundToInt(boosterCountSlider.value);
        int totalCost = boostersCount * ActiveBoosterPrice();
        // Uses the balance captured in Init, not a fresh read from the store.
        if (totalCost <= _activeCoinsBlance)
        {
            StoreHelper.BuyBooster(_boosterType, boostersCount, totalCost);
            AudioManager.PlaySound(SoundClipType.ShopBuy);
        }
        // Balances are refreshed and the dialog closes even when no purchase was made.
        CallRefreshBalances();
        CmdClose();
    }

    public void CmdAddBoosterPlus()
    {
        // The slider clamps its value to its range, and its change event then updates the display.
        boosterCountSlider.value += 1.0f;
    }

    public void CmdAddBoosterMinus()
    {
        boosterCountSlider.value -= 1.0f;
    }

    void CmsAddCoins()
    {
        // Sets the inherited actionAfterDone to open the coin shop dialog, then closes this one.
        actionAfterDone = a => 
        {
            GlobalManager.instance.ShowDialog<ShopChooseItemDialog>(null);
        };
        CmdClose();
    }
}
