/*
 * Shows and spends one booster type from the store inventory during a level. InitView, called
 * before the booster menu opens, reads the current balance into the count label, greys the label
 * and disables the button at zero, and keeps the close callback. A click reaches CmdUseBooster
 * through the listener added in Awake. It re-reads the balance, enters the booster's play-control
 * modifier, takes one item, records a stat and then runs the stored callback.
 */
using System;
using Common;
using Soomla.Store;
using UnityEngine;
using UnityEngine.UI;

public class BoosterTriggerButton : MonoBehaviour
{
    public BoosterType boosterType;
    public Text countText;
    public PlayControlModifier modifierBoosterPrefab;

    private Button _buttonComponent;

    // callbacks
    Action _closeDialogCallback;

    private string storeItemId
    {
        get
        {
            return BoosterTypeHelper.GetBoosterStoreAssetItemId(boosterType);
        }
    }

    /// <summary>
    /// Looked up on first use and cached for later calls.
    /// </summary>
    protected Button buttonComponent
    {
        get
        {
            if (_buttonComponent == null) _buttonComponent = GetComponent<Button>();
            return _buttonComponent;
        }
    }

    protected void Awake()
    {
        var button = GetComponent<Button>();
        button.onClick.AddListener(CmdUseBooster);
    }

    public void InitView(Action closeDialogCallback)
    {
        _closeDialogCallback = closeDialogCallback; 

        // set count

        int itemAvailableCount = StoreInventory.GetItemBalance(storeItemId);
        countText.text = itemAvailableCount.ToString(System.Globalization.CultureInfo.InvariantCulture);
        if (itemAvailableCount > 0)
        {
            // normal
            countText.color = Color.white;
        }
        else
        {
            // no items
            countText.color = Color.grey;
        }

        // block count 0
        buttonComponent.interactable = itemAvailableCount > 0;
    }

    /// <summary>
    /// The balance is checked again here rather than trusting the button state. With zero items the
    /// click does nothing: the dialog stays open, no item is taken and no stat is counted.
    /// </summary>
    public void CmdUseBooster()
    {
        // check count - for get this item
        int itemAvailableCount = StoreInventory.GetItemBalance(storeItemId);
        if (itemAvailableCount > 0)
        {
            // booster types model a level play modifier
            SingletonMonoBehaviour<LevelPlayScript>.instance.EnterPlayControlModifier(modifierBoosterPrefab);

            // remove booster item
            StoreInventory.TakeItem(storeItemId, 1);

            // count action for result stats
            SingletonMonoBehaviour<LevelPlayScript>.instance.playStats.ActionsCounterIncrement("Booster:" + boosterType);

            // close inventory dialog -> interface freeze is off
            if (_closeDialogCallback != null) _closeDialogCallback();
        }
    }
}
