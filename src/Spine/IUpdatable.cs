/*
 * Contract for Spine objects that refresh themselves through one Update call.
 */
namespace Spine {
	public interface IUpdatable {
		void Update();
	}
}
