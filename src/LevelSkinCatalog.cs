/*
 * Builds lookup tables from a skin catalog asset so that cells and links can be resolved by their
 * type at run time. The constructor indexes the asset's cell and link arrays once.
 * SpawnCellSkinPrefab then spawns a pooled copy of a cell's skin prefab under a given parent, and
 * GetLinkInfo returns a link's entry. Both methods throw when a type has no entry.
 */
using System;
using System.Linq;
using UnityEngine;
using Shared;
using System.Collections.Generic;


public class LevelSkinCatalog
{
    private readonly Dictionary<CellType, LevelSkinCatalogCellItem> _cellTypeInfos;
    private readonly Dictionary<LinkType, LevelSkinCatalogLinkItem> _linkTypeInfos;

    public LevelSkinCatalog(LevelSkinCatalogData levelSkinCatalogConfig)
    {
        // ToDictionary throws if two entries share a cell type, so each type may appear only once
        // in the asset; the same holds for link types below.
        _cellTypeInfos = levelSkinCatalogConfig.cells.ToDictionary(
            o => o.cellType,
            o => o);

        _linkTypeInfos = levelSkinCatalogConfig.links.ToDictionary(
            o => o.linkType,
            o => o);
    }

    public CellPrefabBase SpawnCellSkinPrefab(CellType cellType, Transform parentCellObject)
    {
        LevelSkinCatalogCellItem levelSkinCatalogCellItem;
        if (!_cellTypeInfos.TryGetValue(cellType, out levelSkinCatalogCellItem))
            throw new Exception("Can't find cell type face info in LevelSkinCatalog!");

        // Spawns through ObjectPool from the prefab's GameObject under the given parent with
        // Vector3.zero as position, then hands back its CellPrefabBase component.
        var cellPrefab = ObjectPool.Spawn(
            levelSkinCatalogCellItem.skinPrefab.gameObject,
            parentCellObject,
            Vector3.zero);

        return cellPrefab.GetComponent<CellPrefabBase>();
    }

    public LevelSkinCatalogLinkItem GetLinkInfo(LinkType linkType)
    {
        LevelSkinCatalogLinkItem item;
        if (!_linkTypeInfos.TryGetValue(linkType, out item))
            throw new Exception("Can't find link type face info in LevelSkinCatalog!");

        return item;
    }
}
