// Stand-in for the Spine runtime: the animation playing on one track of an AnimationState.
namespace Spine {
	/// <summary>
	/// One animation playing on a track: whether it loops and how far it has played.
	/// </summary>
	public class TrackEntry {
		public Animation Animation { get; internal set; }
		public bool Loop { get; set; }
		public float TrackTime { get; set; }

		/// <summary>Set once a non-looping entry has raised Complete.</summary>
		internal bool completed;
	}
}
