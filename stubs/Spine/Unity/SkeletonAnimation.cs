// Stand-in for the Spine runtime: a skeleton component that plays its AnimationState each frame.
using UnityEngine;

namespace Spine.Unity {
	/// <summary>
	/// Builds its skeleton and animation state from skeletonDataAsset on first access, and advances
	/// the animation state by Time.deltaTime every frame.
	/// </summary>
	public class SkeletonAnimation : MonoBehaviour, IAnimationStateComponent, ISkeletonComponent {
		public SkeletonDataAsset skeletonDataAsset;

		Skeleton skeleton;
		AnimationState state;

		public AnimationState AnimationState {
			get {
				Initialize();
				return state;
			}
		}

		public Skeleton Skeleton {
			get {
				Initialize();
				return skeleton;
			}
		}

		public SkeletonDataAsset SkeletonDataAsset {
			get { return skeletonDataAsset; }
		}

		void Initialize () {
			if (state != null) return;
			skeleton = new Skeleton();
			state = new AnimationState(skeletonDataAsset.GetSkeletonData(false));
		}

		void Update () {
			if (state != null) state.Update(Time.deltaTime);
		}
	}
}
