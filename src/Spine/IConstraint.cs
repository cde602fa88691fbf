/*
 * Spine constraint contract: an updatable object that also exposes an Order value.
 */
namespace Spine {
	public interface IConstraint : IUpdatable {
		int Order { get; }
	}
}
