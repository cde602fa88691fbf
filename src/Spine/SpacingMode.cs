/*
 * How Spine path constraints space bones: by length, fixed amount, or percent.
 */
namespace Spine {
	public enum SpacingMode { Length, Fixed, Percent }
}
