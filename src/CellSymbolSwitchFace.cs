/*
 * Skin of a symbol switch cell. InitSymbol applies the symbol's sprites and clears the activated
 * look; Activate shows that look and sets the animator's Activated flag.
 */
using UnityEngine;

public class CellSymbolSwitchFace : CellPrefabBase, ICellSymbolSwitchSkin {

	static readonly int _hashActivated = Animator.StringToHash("Activated");

	public SpriteRenderer symbolSprite;
	public SpriteRenderer backGlowSprite;
	// Shown once the switch has been used.
	public GameObject activatedSign;

	public CellSymbolSwitchFace() : base() {
	}

	public void InitSymbol(CellSymbolType symbol) {
		CellSymbolTypeUtils.SetSymbolSkin(symbol, symbolSprite, backGlowSprite);
		activatedSign.SetActive(false);
	}

	public void Activate() {
		activatedSign.SetActive(true);
		GetComponent<Animator>().SetBool(_hashActivated, true);
	}
}
