// Stand-in for the Spine runtime: placeholder skeleton data holding only the animations.
using System.Collections.Generic;

namespace Spine {
	/// <summary>
	/// The animations a skeleton can play.
	/// </summary>
	public class SkeletonData {
		public List<Animation> Animations { get; } = new List<Animation>();

		/// <summary>The animation with that name, or null when there is none.</summary>
		public Animation FindAnimation (string animationName) {
			foreach (Animation animation in Animations) {
				if (animation.Name == animationName) return animation;
			}
			return null;
		}
	}
}
