/*
 * Measures time since the last restart, using scaled game time in Timer, unscaled time in
 * NonScaleTimer and real time since startup in RealTimer.
 */
using UnityEngine;

public class Timer
{
	static public float Fps = 30f;
	protected float start_;
	public Timer()
	{
		// The base constructor calls the virtual restart, so NonScaleTimer starts from unscaled
		// time too.
		restart();
	}
	virtual public void restart()
	{
		start_ = Time.time;
	}
	virtual public float elapsed
	{
		get
		{
			return ( Time.time - start_ );
		}
	}
	public float frame
	{
		get
		{
			// At the default 30 Fps, 0.5 seconds is 15 frames.
			return ( elapsed * Fps );

		}
	}
	static public float toFrame( float sec )
	{
		// Multiplies by Fps, so 60 seconds gives 1800 at 30 fps.
		return sec * Fps;
	}
}

public class NonScaleTimer : Timer
{
	public NonScaleTimer()
	{
	}
	override public void restart()
	{
		start_ = Time.unscaledTime;
	}
	override public float elapsed
	{
		get
		{
			return (Time.unscaledTime - start_);
		}
	}
}

public class RealTimer
{
	private float start_;

	public RealTimer()
	{
		Restart();
	}

	public float Elapsed
	{
		get
		{
			return Time.realtimeSinceStartup - start_;
		}
	}

	public void Restart()
	{
		start_ = Time.realtimeSinceStartup;
	}
}
