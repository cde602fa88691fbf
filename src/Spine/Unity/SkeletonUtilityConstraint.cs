/*
 * Base for constraint components placed on a SkeletonUtilityBone. Enabling finds the bone and the
 * nearest SkeletonUtility in the parents and registers with it; disabling unregisters. Subclasses
 * supply DoUpdate.
 */
using UnityEngine;

namespace Spine.Unity {
	[RequireComponent(typeof(SkeletonUtilityBone))]
	[ExecuteInEditMode]
	public abstract class SkeletonUtilityConstraint : MonoBehaviour {

		protected SkeletonUtilityBone utilBone;
		protected SkeletonUtility skeletonUtility;

		public abstract void DoUpdate ();

		protected virtual void OnEnable () {
			utilBone = GetComponent<SkeletonUtilityBone>();
			skeletonUtility = transform.GetComponentInParent<SkeletonUtility>();
			skeletonUtility.RegisterConstraint(this);
		}

		protected virtual void OnDisable () {
			skeletonUtility.UnregisterConstraint(this);
		}
	}
}
