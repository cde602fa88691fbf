/*
 * Player activity modes and the animation types the player can play.
 */
using Spine;

public enum PlayerMode
{
	DigMode,
	IdleMode,
	LiftingMode,
	Traveling
}

public enum PlayerAnimType
{
	Idle,
	DigLeft,
	DigRight,
	Jump,
	LiftWeights,
	Lever,
	LeverHard
}
