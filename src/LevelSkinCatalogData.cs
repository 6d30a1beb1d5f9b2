/*
 * Defines the serializable entries and the asset that make up a level skin. It holds skin prefabs
 * per cell type, materials and sizing per link type, and symbol sprites with a colour. It also
 * holds prefabs for the background, star field, active point, notifications and both play
 * canvases. LevelSkinCatalog indexes the cells and links arrays by type.
 */
using UnityEngine;

[System.Serializable]
public class LevelSkinCatalogSymbolItem
{
    public CellSymbolType symbol;
    public Sprite sprite;
    /// <summary>
    /// Defaults to white unless the asset sets another colour.
    /// </summary>
    public Color color = Color.white;
}

[System.Serializable]
public class LevelSkinCatalogCellItem
{
    public CellType cellType;
    public CellPrefabBase skinPrefab;
}

[System.Serializable]
public class LevelSkinCatalogLinkItem
{
    public LinkType linkType;
    public Material material;
    public float xStretchFactor = 32f;  // Если элемент рисуется стелываемым краем и не слева направо, то StretchFactor должен быть = Widht игрового поля
    public float linkThickness = 0.5f;
}

/// <summary>
/// CreateAssetMenu lets instances of this asset be created from the editor's Create menu under the
/// given path.
/// </summary>
[CreateAssetMenu(fileName = "LevelSkin", menuName = "Calnerex/Level Skin Catalog Data", order = 100)]
public class LevelSkinCatalogData : ScriptableObject {

    public LevelSkinCatalogCellItem[] cells;
    public LevelSkinCatalogLinkItem[] links;

    public LevelSkinCatalogSymbolItem[] symbols;

    public GameObject backgroundBasePrefab;
    public GameObject starFieldPrefab;
    public GameObject activePointPrefab;

    public GameObject notificationControlMod;
    public GameObject notificationText;

    public LevelPlayInfoCanvas levelPlayInfoCanvasPrefab;
    public LevelPlayCanvas levelPlayCanvasPrefab;

}
