/*
 * On Start, scales this object's particle sizes and random force by the size of the CellObject on
 * its grandparent, so the effect matches its cell. It logs a warning with the object's path when
 * no CellObject or no ParticleEmitter is found.
 */
using Common;
using UnityEngine;

public class CellEmittorEffectResizer : MonoBehaviour {
  protected void Start() {
    // Without a parent and grandparent the script does nothing, not even log a warning.
    if ((transform.parent != null) && (transform.parent.parent != null)) {
      var cellObject = transform.parent.parent.GetComponent<CellObject>();
      if (cellObject != null) {
        // Sizes are multiplied by the ratio, so a cell size of 2 doubles them and 0.5 halves them.
        float ratio = cellObject.GetCellSize();
        if (GetComponent<ParticleEmitter>()!=null) {
          GetComponent<ParticleEmitter>().maxSize *= ratio;
          GetComponent<ParticleEmitter>().minSize *= ratio;

					
          var particleAnimator = GetComponent<ParticleAnimator>();
          if (particleAnimator != null) {
            particleAnimator.rndForce *= ratio;
          }

          var particleRenderer = GetComponent<ParticleRenderer>();
          if (particleRenderer != null) {
            particleRenderer.maxParticleSize *= ratio;
          }
        } else {
					Debug.LogWarning(string.Format ("particleEmmiter of '{0}' is not defined ...",transform.GetPathName ()));
				}



      } else {
				Debug.LogWarning(string.Format ("cellObject of '{0}' is not defined ...",transform.GetPathName ()));
			}
    }
  }
}
