using UnityEngine;

public class CellBlinkMineFace : CellPrefabBase, ICellBlinkMineSkin {

	static readonly int _hashActive = Animator.StringToHash("Active");
	static readonly int _hashStateActive = Animator.StringToHash("MineActive");
	static readonly int _hashStateInactive = Animator.StringToHash("MineInactive");

	// The lethal look of the mine, shown while it is active.
	public GameObject activeSign;

	Animator _animator;

	public CellBlinkMineFace() : base() {
	}

	// Fetched on first use: the cell syncs its skin from OnEnable, which can run before the
	// skin's own Awake.
	Animator animator {
		get {
			if (_animator == null) {
				_animator = GetComponent<Animator>();
			}
			return _animator;
		}
	}

	public void Activate() {
		activeSign.SetActive(true);
		animator.SetBool(_hashActive, true);
	}

	public void Deactivate() {
		activeSign.SetActive(false);
		animator.SetBool(_hashActive, false);
	}

	public void SetActiveStateImmediately(bool isActive) {
		activeSign.SetActive(isActive);
		animator.SetBool(_hashActive, isActive);
		// Jumps to the end of the state, so no transition is played.
		animator.Play(isActive ? _hashStateActive : _hashStateInactive, 0, 1f);
	}
}
