// Stand-in for the Spine runtime: placeholder skeleton data asset (animation names with a duration each).
using UnityEngine;

namespace Spine.Unity {
	/// <summary>
	/// Stands for an exported skeleton: animationNames[i] lasts animationDurations[i] seconds.
	/// </summary>
	public class SkeletonDataAsset : UnityEngine.Object {
		public string[] animationNames;
		public float[] animationDurations;

		SkeletonData skeletonData;

		/// <summary>
		/// Builds the skeleton data from the two arrays on the first call and returns the same one after.
		/// </summary>
		public SkeletonData GetSkeletonData (bool quiet) {
			if (skeletonData == null) {
				skeletonData = new SkeletonData();
				if (animationNames != null) {
					for (int i = 0; i < animationNames.Length; i++) {
						float duration = animationDurations != null && i < animationDurations.Length ? animationDurations[i] : 0f;
						skeletonData.Animations.Add(new Animation(animationNames[i], duration));
					}
				}
			}
			return skeletonData;
		}
	}
}
