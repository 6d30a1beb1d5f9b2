/*
 * Applies the current level skin's sprite and colours for a symbol type to a symbol sprite and its
 * back glow.
 */
using System.Linq;
using Common;
using UnityEngine;

public static class CellSymbolTypeUtils
{
	public const int cSymbolsCount = 5;

	public static void SetSymbolSkin(CellSymbolType symbolType, SpriteRenderer symbolSprite, SpriteRenderer backGlowSprite)
	{
		LevelSkinCatalogSymbolItem levelSkinCatalogSymbolItem = SingletonMonoBehaviour<InstancesLevelPlay>.instance.levelSkinData.symbols.FirstOrDefault((LevelSkinCatalogSymbolItem o) => o.symbol == symbolType);
		// If the skin has no entry for the symbol, both renderers keep their current sprite and
		// colours.
		if (levelSkinCatalogSymbolItem != null)
		{
			symbolSprite.sprite = levelSkinCatalogSymbolItem.sprite;
			// The symbol tint is halfway between the skin colour and white, a lighter shade of the
			// glow colour.
			symbolSprite.color = Color.Lerp(levelSkinCatalogSymbolItem.color, Color.white, 0.5f);
			backGlowSprite.color = levelSkinCatalogSymbolItem.color;
		}
	}
}
