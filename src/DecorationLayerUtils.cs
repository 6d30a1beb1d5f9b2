using UnityEngine;

public class DecorationLayerUtils {
	
	/// <summary>
	/// Back gets a larger z, Front a smaller one; callers add this to a base z of 1.
	/// </summary>
	public static float LayerShiftPositionZ(DecorationLayer layer) {
		switch (layer) {
		case DecorationLayer.Back:
			return 0.2f;
		case DecorationLayer.Front:
			return -0.2f;
		default: 
			//inaccurate tests shows, that visibility can be iffy
			return 0f;
		}
	}
}
