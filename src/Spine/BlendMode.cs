/*
 * Blend modes for drawing Spine attachments: normal, additive, multiply, screen.
 */
namespace Spine {
	public enum BlendMode { normal, additive, multiply, screen }
}
