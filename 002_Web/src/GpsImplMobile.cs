/*
 * Reads location, status and accuracy straight from Unity's Input.location. Start and Stop switch
 * the compass, the gyro and the location service on and off together. The debug setters do nothing
 * here.
 */
using UnityEngine;

public class GpsImplMobile : IGpsImpl
{
	public LocationServiceStatus CurrentStatus
	{
		get
		{
			return Input.location.status;
		}
	}

	public Location LastLocation
	{
		get
		{
			// It builds a new Location from the latest fix each time it is read.
			return new Location(Input.location.lastData.latitude, Input.location.lastData.longitude);
		}
	}

	public bool IsEnabledByUser
	{
		get
		{
			return Input.location.isEnabledByUser;
		}
	}

	public float HorizontalAccuracy
	{
		get
		{
			return Input.location.lastData.horizontalAccuracy;
		}
	}

	public float VerticalAccuracy
	{
		get
		{
			return Input.location.lastData.verticalAccuracy;
		}
	}

	public void Start()
	{
		Input.compass.enabled = true;
		Input.gyro.enabled = true;
		// Asks for 10 m accuracy and an update after every 10 m of movement.
		Input.location.Start(10f, 10f);
	}

	public void Stop()
	{
		Input.compass.enabled = false;
		Input.gyro.enabled = false;
		Input.location.Stop();
	}

	public void SET_ENABLED_BY_USER(bool enable)
	{
	}

	public void SET_GPS_STATUS(LocationServiceStatus status)
	{
	}

	public void SET_GPS_ACCURACY(Vector2 accuracy)
	{
	}

	public void ADD_MOVE_METER(Vector2 meter)
	{
	}
}
