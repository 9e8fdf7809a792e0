/*
 * A static debug log of location samples that outlives any one instance. START_LOG clears the log
 * and records a start point, and ADD_LOCATION appends more points. A point closer than 1.0 to the
 * last entry is merged into that entry by raising its count. Each entry keeps its distance from
 * the first entry and the time elapsed since it. ADD_TAG inserts named markers, and OnEnable
 * prints the whole list, with an optional accuracy header, into a child Text. The public entry
 * points run only in TL_DEBUG builds, and OnFinalize clears the shared state.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class MapDebugLocationLog : SingletonBehaviour<MapDebugLocationLog>
{
	private class Elem
	{
		public Location location_;
		public float elapsedTime_;
		public float meterFromCenter_;	//	中央からの距離
		/// <summary>
		/// cnt_ counts the samples merged into this entry after it was created.
		/// </summary>
		public string tag_;//タグの場合
		public int cnt_;
		public Vector2 accuracy_;

		public Elem(Location l, float t, float m, Vector2 a){
			location_ = l;
			elapsedTime_ = t;
			meterFromCenter_ = m;
			accuracy_ = a;
			cnt_ = 0;
		}

		public Elem(string tag){
			tag_ = tag;
		}

		public override string ToString(){
			if (tag_ != null) {
				return tag_ + " (cnt={0})".Formats (cnt_);
			}
			return "{0} : (+{1}) cnt={2} accuracy={3}".Formats((int)meterFromCenter_, elapsedTime_, cnt_, accuracy_);
		}

	}

	static System.Func<Elem, string> flv;

	static List<Elem> locations_ = new List<Elem>();
	private static Vector2? lastAccuracyInMapFieldInit_ = null;

	public MapDebugLocationLog()
	{
	}

	void OnEnable ()
	{
		// If the log is empty, the existing text is left unchanged.
		var text = GetComponentInChildren<Text>();
		if (locations_.Any()) {
			var s = string.Empty;
			if (lastAccuracyInMapFieldInit_.HasValue) {
				s = "last Accuracy = {0}\n".Formats (lastAccuracyInMapFieldInit_.Value);
			}
			text.text = s + locations_.Select (x => x.ToString ()).ToJoinedString ("\n");
		}
	}

	static void Add(Location location, Vector2 accuracy){
		float distance = 0f;
		float sa = Time.unscaledTime;
		// The first entry stores a distance of 0 and the absolute unscaledTime, so it shows that
		// absolute time. Later entries store offsets from it: with a start at time 10 and a sample
		// at time 25, the stored time is 15.
		if (locations_.Any ()) {
			var last = locations_ [locations_.Count - 1];
			var distanceLast = location.DistanceToLocation (last.location_).magnitude;
			// Only the newest entry is compared, so a return to an older spot adds a new entry.
			// The merge also replaces the entry's accuracy with the latest value.
			if (distanceLast < 1.0f) {
				last.cnt_++;
				last.accuracy_ = accuracy;
				return;
			}
			var first = locations_ [0];
			distance = location.DistanceToLocation (first.location_).magnitude;
			sa = Time.unscaledTime - first.elapsedTime_;
		}
		locations_.Add(new Elem(location, sa, distance, accuracy));
	}

	override protected void OnFinalize()
	{
		base.OnFinalize ();
		locations_.Clear ();
		lastAccuracyInMapFieldInit_ = null;
	}


	[Conditional("TL_DEBUG")]
	public static void START_LOG(Location start, Vector2 accuracy)
	{
		locations_.Clear ();
		Add (start, accuracy);
	}

	[Conditional("TL_DEBUG")]
	public static void ADD_LOCATION(Location location, Vector2 accuracy)
	{
		Add (location, accuracy);
	}

	[Conditional("TL_DEBUG")]
	public static void END_LOG()
	{
	}

	[Conditional("TL_DEBUG")]
	public static void ADD_TAG(string tag){
		// Before START_LOG has recorded anything, tags are ignored.
		if (locations_.IsNullOrEmpty ()) {
			return;
		}
		var first = locations_ [0];
		var last = locations_ [locations_.Count - 1];
		// A tag copies the last entry's location, so a following sample near that spot is merged
		// into the tag, raising its count.
		locations_.Add (new Elem(tag){
			elapsedTime_ = Time.unscaledTime - first.elapsedTime_,
			location_ = last.location_,
		});
	}

	[Conditional("TL_DEBUG")]
	public static void ADD_HEADER_ACCURACY(Vector2 accuracy){
		lastAccuracyInMapFieldInit_ = accuracy;
	}
}
