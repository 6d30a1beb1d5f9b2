using System;

using UnityEngine;

namespace PrefabEvolution {
	static internal class PEHideFlagsUtility {

		// sets this HideFlags for this object or removes if false
		static internal void HideFlagsSet(this UnityEngine.Object obj, HideFlags flags, bool value) {

			if (value) {
				obj.AddHideFlags(flags);
			}
			else {
				obj.RemoveHideFlags(flags);
			}
		}

		// adds hide flags
		static internal void AddHideFlags(this UnityEngine.Object obj, HideFlags flags) {
			// Bitwise OR keeps any flags already set.
			obj.hideFlags |= flags;
		}

		static internal void RemoveHideFlags(this UnityEngine.Object obj, HideFlags flags) {
			// Clears only the given bits; all other flags stay as they were.
			obj.hideFlags &= ~flags;
		}
	}

}
