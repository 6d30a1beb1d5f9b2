/*
 * Creates a dialog from the prefab whose exact runtime type is T. Null entries are skipped, a
 * prefab of a subclass does not match, and a type with no prefab throws.
 */
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Prefabs of the dialogs, one for each dialog class.
/// </summary>
[CreateAssetMenu(fileName = "Dialogs", menuName = "Calnerex/Dialog Types Data", order = 100)]
public class DialogTypesData : ScriptableObject
{
    public PopupDialogBase[] dialogPrefabs;

    public T InstantiateDialog<T>(RectTransform parent) where T : PopupDialogBase
    {
        var prefab = dialogPrefabs.FirstOrDefault(d => d != null && d.GetType() == typeof(T));
        if (prefab == null)
        {
            throw new Exception("Dialog prefab is not defined: " + typeof(T).Name);
        }
        return (T)Instantiate(prefab, parent);
    }
}
