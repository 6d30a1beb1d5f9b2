using UnityEngine;

public class CellTeleportFace : CellPrefabBase, ICellTeleportSkin {

	// Length of the looping open animation; re-enabled teleports start at the same phase.
	const float cActiveLoopTime = 1f;

	static readonly int _hashActive = Animator.StringToHash("Active");
	static readonly int _hashTarget = Animator.StringToHash("Target");
	static readonly int _hashStateActive = Animator.StringToHash("TeleportActive");
	static readonly int _hashStateInactive = Animator.StringToHash("TeleportInactive");

	// Shown while teleporting is open in the level.
	public GameObject activeSign;
	// Shown on open teleports the player can jump to, i.e. not the one he stands on.
	public GameObject targetSign;

	Animator _animator;

	public CellTeleportFace() : base() {
	}

	Animator animator {
		get {
			if (_animator == null) {
				_animator = GetComponent<Animator>();
			}
			return _animator;
		}
	}

	public void SetActive(bool isActive, bool isTarget) {
		activeSign.SetActive(isActive);
		animator.SetBool(_hashActive, isActive);
		ChangeIsTargetAfterTeleport(isTarget);
	}

	public void ChangeIsTargetAfterTeleport(bool isTarget) {
		targetSign.SetActive(isTarget && activeSign.activeSelf);
		animator.SetBool(_hashTarget, isTarget);
	}

	/// <summary>
	/// animSyncTime is the level time at which teleporting was opened; the loop phase follows
	/// from it.
	/// </summary>
	public void SetActiveImmediately(bool isActive, bool isTarget, float animSyncTime) {
		SetActive(isActive, isTarget);
		if (isActive) {
			float phase = Mathf.Repeat(Time.timeSinceLevelLoad - animSyncTime, cActiveLoopTime) / cActiveLoopTime;
			animator.Play(_hashStateActive, 0, phase);
		}
		else {
			animator.Play(_hashStateInactive, 0, 1f);
		}
	}
}
