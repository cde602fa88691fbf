// Stand-in for the Spine runtime: an animation reduced to its name and duration.
namespace Spine {
	/// <summary>
	/// A named animation and how long it runs, in seconds.
	/// </summary>
	public class Animation {
		public string Name { get; private set; }
		public float Duration { get; set; }

		public Animation (string name, float duration) {
			Name = name;
			Duration = duration;
		}
	}
}
