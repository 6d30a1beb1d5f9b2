/*
 * Copies the inspector sortingOrder onto the required MeshRenderer once, at Awake; later changes
 * to the field are not applied.
 */
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class MeshRenderSortingOrder : MonoBehaviour
{
	public int sortingOrder;

	protected void Awake()
	{
		MeshRenderer meshRenderer = GetComponent<MeshRenderer>();
		if (meshRenderer != null)
		{
			meshRenderer.sortingOrder = sortingOrder;
		}
	}
}
