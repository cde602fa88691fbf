/*
 * Texture wrap modes that a Spine atlas page can request.
 */
namespace Spine {
	public enum TextureWrap { MirroredRepeat, ClampToEdge, Repeat }
}
