// Stand-in for the Spine runtime: placeholder for a bone followed by a GameObject.
using UnityEngine;

namespace Spine.Unity {
	/// <summary>
	/// Placeholder for the component that ties a GameObject to a skeleton bone.
	/// </summary>
	public class SkeletonUtilityBone : MonoBehaviour {
	}
}
