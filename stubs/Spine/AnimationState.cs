// Stand-in for the Spine runtime: plays animations on tracks and raises Complete and End.
using System;
using System.Collections.Generic;

namespace Spine {
	/// <summary>
	/// Plays one animation per track. Events are raised only from Update: End for an entry that was
	/// replaced or emptied, Complete when an entry's time reaches its animation's duration (each loop
	/// when looping, once otherwise).
	/// </summary>
	public class AnimationState {
		public delegate void TrackEntryDelegate (TrackEntry trackEntry);
		public event TrackEntryDelegate Complete, End;

		readonly SkeletonData data;
		readonly List<TrackEntry> tracks = new List<TrackEntry>();
		readonly List<TrackEntry> endedEntries = new List<TrackEntry>();

		public AnimationState (SkeletonData data) {
			this.data = data;
		}

		/// <summary>
		/// Replaces the entry on the track; the replaced entry gets End on the next Update.
		/// </summary>
		public TrackEntry SetAnimation (int trackIndex, string animationName, bool loop) {
			Animation animation = data.FindAnimation(animationName);
			if (animation == null) throw new ArgumentException("Animation not found: " + animationName, "animationName");

			while (tracks.Count <= trackIndex) tracks.Add(null);
			if (tracks[trackIndex] != null) endedEntries.Add(tracks[trackIndex]);

			TrackEntry entry = new TrackEntry { Animation = animation, Loop = loop };
			tracks[trackIndex] = entry;
			return entry;
		}

		/// <summary>
		/// Empties every track; each emptied entry gets End on the next Update.
		/// </summary>
		public void SetEmptyAnimations (float mixDuration) {
			for (int i = 0; i < tracks.Count; i++) {
				if (tracks[i] != null) endedEntries.Add(tracks[i]);
				tracks[i] = null;
			}
		}

		public void Update (float delta) {
			// Handlers may set animations again, so work on copies.
			TrackEntry[] ended = endedEntries.ToArray();
			endedEntries.Clear();
			foreach (TrackEntry entry in ended) {
				if (End != null) End(entry);
			}

			TrackEntry[] current = tracks.ToArray();
			for (int i = 0; i < current.Length; i++) {
				TrackEntry entry = current[i];
				if (entry == null || tracks[i] != entry) continue;

				float before = entry.TrackTime;
				entry.TrackTime += delta;
				float duration = entry.Animation.Duration;

				if (entry.Loop) {
					int loops = duration > 0 ? (int)(entry.TrackTime / duration) - (int)(before / duration) : 1;
					for (int n = 0; n < loops && tracks[i] == entry; n++) {
						if (Complete != null) Complete(entry);
					}
				} else if (!entry.completed && entry.TrackTime >= duration) {
					entry.completed = true;
					if (Complete != null) Complete(entry);
				}
			}
		}
	}
}
