// Stand-in for the Spine runtime: keeps the registered constraints and updates them each frame.
using System.Collections.Generic;
using UnityEngine;

namespace Spine.Unity {
	/// <summary>
	/// Constraints register here; each frame every one of them gets DoUpdate.
	/// </summary>
	public class SkeletonUtility : MonoBehaviour {
		readonly List<SkeletonUtilityConstraint> constraints = new List<SkeletonUtilityConstraint>();

		public void RegisterConstraint (SkeletonUtilityConstraint constraint) {
			if (!constraints.Contains(constraint)) constraints.Add(constraint);
		}

		public void UnregisterConstraint (SkeletonUtilityConstraint constraint) {
			constraints.Remove(constraint);
		}

		void Update () {
			foreach (SkeletonUtilityConstraint constraint in constraints.ToArray()) {
				constraint.DoUpdate();
			}
		}
	}
}
