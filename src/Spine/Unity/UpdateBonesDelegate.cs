/*
 * Callback type for bone-update events; it receives the animator that raised the event.
 */
using UnityEngine;

namespace Spine.Unity {
	public delegate void UpdateBonesDelegate (ISkeletonAnimation animated);
}
