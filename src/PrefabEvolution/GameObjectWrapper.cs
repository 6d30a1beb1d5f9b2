/*
 * Wraps a GameObject and exposes its own active flag as a read-write property.
 */
using UnityEngine;

namespace PrefabEvolution {
public class GameObjectWrapper {

	public GameObject target;

	public GameObjectWrapper(GameObject target) {
		this.target = target;
	}
	
	public bool m_IsActive {
		// activeSelf is the object's own flag, so it can be true while an inactive parent hides
		// it.
		get { return target.activeSelf; }
		set { target.SetActive(value); }
	}
}

}
