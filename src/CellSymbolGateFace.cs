/*
 * Skin of a symbol gate cell. Init stores the required count and shows the lock, InitSymbol
 * applies the symbol's sprites, and UpdateSymbolsCount shows progress. SetUnlocked hides the lock
 * and opens the gate, and BounceBackMove plays the bounce. Init has to run before any count
 * update, because the text is built from the stored required count.
 */
using System.Globalization;
using UnityEngine;

public class CellSymbolGateFace : CellPrefabBase, ICellSymbolGateSkin {

	static readonly int _hashUnlocked = Animator.StringToHash("Unlocked");
	static readonly int _hashBounceBack = Animator.StringToHash("BounceBack");
	static readonly int _hashStateUnlocked = Animator.StringToHash("GateUnlocked");

	public SpriteRenderer symbolSprite;
	public SpriteRenderer backGlowSprite;
	// Shows the progress as "collected/required", e.g. "1/3".
	public TextMesh countText;
	// The lock is hidden once the gate opens.
	public GameObject lockSign;

	int _symbolsCountRequired;

	Animator _animator;

	public CellSymbolGateFace() : base() {
	}

	Animator animator {
		get {
			if (_animator == null) {
				_animator = GetComponent<Animator>();
			}
			return _animator;
		}
	}

	public void Init(int symbolsCountRequired) {
		_symbolsCountRequired = symbolsCountRequired;
		lockSign.SetActive(true);
		ShowCount(0);
	}

	public void InitSymbol(CellSymbolType symbol) {
		CellSymbolTypeUtils.SetSymbolSkin(symbol, symbolSprite, backGlowSprite);
	}

	/// <summary>
	/// The immediately flag has no effect here; the text changes at once in either case.
	/// </summary>
	public void UpdateSymbolsCount(int symbolsCount, bool immediately) {
		ShowCount(symbolsCount);
	}

	public void SetUnlocked(bool immediately) {
		lockSign.SetActive(false);
		animator.SetBool(_hashUnlocked, true);
		// Only an immediate unlock jumps to the end of the unlocked state; otherwise the Unlocked
		// flag lets the animator transition.
		if (immediately) {
			animator.Play(_hashStateUnlocked, 0, 1f);
		}
	}

	public void BounceBackMove() {
		animator.SetTrigger(_hashBounceBack);
	}

	void ShowCount(int symbolsCount) {
		// More switches than required still show the required count.
		int shown = Mathf.Min(symbolsCount, _symbolsCountRequired);
		// With 3 required, counts of 0, 2 and 5 show "0/3", "2/3" and "3/3"; the invariant culture
		// keeps the digits free of locale formatting.
		countText.text = shown.ToString(CultureInfo.InvariantCulture) + "/" + _symbolsCountRequired.ToString(CultureInfo.InvariantCulture);
	}
}
