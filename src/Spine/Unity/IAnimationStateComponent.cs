/*
 * Exposes the Spine AnimationState that an implementing component holds.
 */
namespace Spine.Unity {
	public interface IAnimationStateComponent {
		AnimationState AnimationState { get; }
	}
}
