/*
 * Maps each link type to the component class added for it, and reads back the type of a game
 * object's link component. Unlisted types map to LinkCommon, and a missing component gives null.
 */
using System;
using Shared;
using UnityEngine;

public static class LinkTypeUtils {

	public static Type GetLinkClrType(LinkType linkType) {
		
		switch (linkType) {
			
			case LinkType.OneDirection:
			return typeof(LinkOneDirection);
			case LinkType.OneMove:
			return typeof(LinkOneMove);
			case LinkType.TimedDestroy:
			return typeof(LinkTimedDestroy);
			default: 
			return typeof(LinkCommon);
		}
	}

	public static LinkType? GetLinkTypeFromGameObject(GameObject gameObject) {
		
		var linkTypeObject = gameObject.GetComponent<LinkTypeObject>();
		
		return linkTypeObject != null ? linkTypeObject.linkType : (LinkType?) null;
	}
}
