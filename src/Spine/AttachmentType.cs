/*
 * Kinds of attachment a Spine skeleton can carry, from regions to paths.
 */
namespace Spine {
	public enum AttachmentType {
    	Region, Boundingbox, Mesh, Linkedmesh, Path
    }
}
