// Stand-in for the Spine runtime: a placeholder skeleton that only knows its data.
namespace Spine {
	/// <summary>
	/// A skeleton instance built from its skeleton data.
	/// </summary>
	public class Skeleton {
		public SkeletonData Data;

		public Skeleton (SkeletonData data) {
			Data = data;
		}
	}
}
