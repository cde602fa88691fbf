/*
 * Body states for a Spine beginner example character: idle, running, jumping.
 */
namespace Spine.Unity.Examples {
	public enum SpineBeginnerBodyState {
		Idle,
		Running,
		Jumping
	}
}
