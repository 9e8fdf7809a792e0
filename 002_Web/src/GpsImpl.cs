/*
 * A singleton facade that forwards every location query and start/stop call to an IGpsImpl, which
 * the constructor always sets to the mobile implementation. The debug methods are Conditional on
 * FALSE, so calls to them are left out unless that symbol is defined.
 */
using System.Diagnostics;
using UniRx;
using UnityEngine;

public class GpsImpl : Singleton<GpsImpl>
{
	private IGpsImpl impl_;

	public LocationServiceStatus CurrentStatus
	{
		get
		{
			return impl_.CurrentStatus;
		}
	}

	public bool IsEnabledByUser
	{
		get
		{
			return impl_.IsEnabledByUser;
		}
	}

	public Location LastLocation
	{
		get
		{
			return impl_.LastLocation;
		}
	}

	public float HorizontalAccuracy
	{
		get
		{
			return impl_.HorizontalAccuracy;
		}
	}

	public float VerticalAccuracy
	{
		get
		{
			return impl_.VerticalAccuracy;
		}
	}

	public GpsImpl()
	{
		impl_ = new GpsImplMobile();
	}

	public void Start()
	{
		impl_.Start();
	}

	public void Stop()
	{
		impl_.Stop();
	}

	[Conditional("FALSE")]
	public void SET_ENABLED_BY_USER(bool enable)
	{
		// Forwards to the implementation. The mobile one ignores it.
		impl_.SET_ENABLED_BY_USER(enable);
	}

	[Conditional("FALSE")]
	public void SET_GPS_STATUS(LocationServiceStatus status)
	{
		impl_.SET_GPS_STATUS(status);
	}

	[Conditional("FALSE")]
	public void SET_GPS_ACCURACY(Vector2 accuracy)
	{
		impl_.SET_GPS_ACCURACY(accuracy);
	}

	[Conditional("FALSE")]
	public static void SET_KEYBOARD_MOVE(GameObject obj)
	{
		// Every frame it reads the horizontal and vertical axes. Only non-zero input goes on to
		// ADD_MOVE_METER, and the subscription is disposed together with obj.
		Observable.Where(Observable.Select(Observable.EveryUpdate(), (long _) => new Vector2(Input.GetAxis("Horizontal"), Input.GetAxis("Vertical"))), (Vector2 v) => v != Vector2.zero).Subscribe(delegate(Vector2 v)
		{
			Singleton<GpsImpl>.Instance.impl_.ADD_MOVE_METER(v);
		}).AddTo(obj);
	}
}
