/*
 * Exposes a component's Spine skeleton together with its SkeletonDataAsset.
 */
namespace Spine.Unity {
	public interface ISkeletonComponent {
		SkeletonDataAsset SkeletonDataAsset { get; }
		Skeleton Skeleton { get; }
	}
}
