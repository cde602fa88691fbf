/*
 * Inspector property attributes for Spine fields. The base class carries a data field name and a
 * startsWith filter. SpineAtlasRegion names the field that holds the atlas asset, and that name
 * defaults to empty.
 */
using System;
using UnityEngine;

namespace Spine.Unity {
	#region TreeView
	#region Attribute
	public abstract class SpineAttributeBase : UnityEngine.PropertyAttribute {
		public string dataField = string.Empty;
		public string startsWith = string.Empty;
	}
	public class SpineAtlasRegion : UnityEngine.PropertyAttribute {
		public string atlasAssetField;

		public SpineAtlasRegion(string atlasAssetField = "") {
			this.atlasAssetField = atlasAssetField;
		}
	}
	#endregion
	#endregion
}
