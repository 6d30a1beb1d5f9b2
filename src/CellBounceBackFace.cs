/*
 * Skin of a bounce-back cell, driven through ICellBounceBackSkin. Activate and Deactivate show or
 * hide the barrier and set the animator's Active flag, so the animator transitions.
 * SetActiveStateImmediately reaches the same state with no transition, and BounceBackMove plays
 * the bounce.
 */
using UnityEngine;

public class CellBounceBackFace : CellPrefabBase, ICellBounceBackSkin {

	static readonly int _hashActive = Animator.StringToHash("Active");
	static readonly int _hashBounceBack = Animator.StringToHash("BounceBack");
	static readonly int _hashStateActive = Animator.StringToHash("BounceBackActive");
	static readonly int _hashStateInactive = Animator.StringToHash("BounceBackInactive");

	// The barrier shown while the cell sends the player back.
	public GameObject activeSign;

	Animator _animator;

	public CellBounceBackFace() : base() {
	}

	/// <summary>
	/// Fetched on first use, so a call made before this component's Awake still finds the Animator.
	/// </summary>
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
		// Normalized time 1 starts at the end of the target state, so no transition is visible.
		animator.Play(isActive ? _hashStateActive : _hashStateInactive, 0, 1f);
	}

	public void BounceBackMove() {
		// A trigger fires the bounce once per call and does not depend on the Active flag.
		animator.SetTrigger(_hashBounceBack);
	}
}
