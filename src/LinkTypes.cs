/*
 * Concrete link components: each reports its LinkType and whether it can be crossed from the cellA
 * side. LinkCommon is open both ways, while LinkOneDirection is open only from A and draws arrow
 * gizmos.
 */
using UnityEngine;
using System;

public class LinkCommon : LinkTypeObject {

	public override LinkType linkType {
		get {
			return LinkType.Common;
		}
	}

	public override bool IsOpen(bool fromLinkA) {
		return true;
	}
}

public class LinkOneDirection : LinkTypeObject {

	public override LinkType linkType {
		get {
			return LinkType.OneDirection;
		}
	}

	/// <summary>
	/// True only when moving from cellA, so the link passes from A to B only.
	/// </summary>
	public override bool IsOpen(bool fromLinkA) {
		return fromLinkA;
	}

	protected override Color GetGizmosBaseColor() {
		return new Color(0.7f, 1f, 0.7f, 0.8f);
	}

	protected override void DrawGizmosOfLinkType() {

		if (linkObject == null || linkObject.cellA == null || linkObject.cellB == null) {
			
			return;
		}

		Vector3 synapseVector = (linkObject.cellB.transform.position - linkObject.cellA.transform.position);
		Vector3 synapseCenter = linkObject.cellA.transform.position + synapseVector * 0.5f;
		
		// Each arrow is two 0.1-long strokes rotated 150 and 210 degrees off the A-to-B direction,
		// starting from a tip 0.03 ahead of the given point, so the heads point toward cellB.
		Action<Vector3> drawArrow = (arrowCenter) => {
			
			Vector3 arrowEnd = arrowCenter + synapseVector.normalized * 0.1f * 0.3f;
			
			Gizmos.DrawLine(arrowEnd, arrowEnd + Quaternion.Euler(0, 0, 150) * synapseVector.normalized * 0.1f);
			Gizmos.DrawLine(arrowEnd, arrowEnd + Quaternion.Euler(0, 0, 210) * synapseVector.normalized * 0.1f);
		};

		Gizmos.color = GetGizmosBaseColor();
		// Four arrows sit 0.2 and 0.3 on either side of the midpoint.
		drawArrow(synapseCenter + synapseVector.normalized * 0.1f * 2);
		drawArrow(synapseCenter - synapseVector.normalized * 0.1f * 2);
		drawArrow(synapseCenter + synapseVector.normalized * 0.1f * 3);
		drawArrow(synapseCenter - synapseVector.normalized * 0.1f * 3);
	}
}
