// Stand-in for the Spine runtime: a placeholder skeleton that the game only holds.
namespace Spine {
	/// <summary>
	/// A skeleton instance; no bones or slots are posed here.
	/// </summary>
	public class Skeleton {
	}
}
