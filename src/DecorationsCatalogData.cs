using UnityEngine;

[System.Serializable]
public class DecorationsCatalogItem
{
    public DecorationType type;
    public Sprite image;
}

/// <summary>
/// Sprite of each decoration type; DecorationObject looks its type up here.
/// </summary>
[CreateAssetMenu(fileName = "Decorations", menuName = "Calnerex/Decorations Catalog Data", order = 100)]
public class DecorationsCatalogData : ScriptableObject
{
    public DecorationsCatalogItem[] decorations;
}
