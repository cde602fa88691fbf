// Stand-in for the Spine runtime: a placeholder atlas page (TextureLoader takes one).
namespace Spine {
	/// <summary>
	/// One texture page of a Spine atlas.
	/// </summary>
	public class AtlasPage {
	}
}
