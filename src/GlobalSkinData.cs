using System;
using UnityEngine;

/// <summary>
/// Art shared by all scenes: the symbol of each level bonus type.
/// </summary>
[CreateAssetMenu(fileName = "GlobalSkin", menuName = "Calnerex/Global Skin Data", order = 100)]
public class GlobalSkinData : ScriptableObject
{
    public GlobalSkinBonusItem[] bonuses;
}

[Serializable]
public class GlobalSkinBonusItem
{
    public LevelBonusType levelBonusType;
    public Sprite imageSmall;
}
