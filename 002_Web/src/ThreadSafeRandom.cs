/*
 * Gives each thread its own Random, seeded once from a shared Random, so any thread can draw
 * numbers without sharing a System.Random.
 */
using System;


public class ThreadSafeRandom {


	private static readonly Random global_ = new Random();

	[ThreadStatic]
	private static Random local_;



	private static Random Local {
		get {
			if ( local_ == null ) {
				int seed;
				// Random is not safe for concurrent use, so the shared seed source is locked; this
				// happens only once per thread.
				lock ( global_ ) {
					seed = global_.Next();
				}

				local_ = new Random(seed);
			}

			return local_;
		}
	}



	public static int Next() {
		return Local.Next();
	}

	public static int Next( int min, int max ) {
		return Local.Next( min, max );
	}

	public static double NextDouble() {
		return Local.NextDouble();
	}


}
