/*
 * A simulated location source. Its status, permission and accuracy are plain settable values, and
 * it starts as running, enabled, with zero accuracy. The location is JallavikLocation shifted by
 * meters that ADD_MOVE_METER adds up.
 */
using static Geometry;
using UnityEngine;

public class GpsImplWin : IGpsImpl
{
	public LocationServiceStatus CurrentStatus { get; private set; }

	public Location LastLocation
	{
		get
		{
			// It is worked out on each read, so moves show up at once.
			return JallavikLocation.MovedMeterLocation(AdditionalMeter);
		}
	}

	public bool IsEnabledByUser { get; private set; }

	public float HorizontalAccuracy { get; private set; }

	public float VerticalAccuracy { get; private set; }

	private Vector2 AdditionalMeter { get; set; }

	public GpsImplWin()
	{
		IsEnabledByUser = true;
		CurrentStatus = LocationServiceStatus.Running;
		HorizontalAccuracy = 0f;
		VerticalAccuracy = 0f;
	}

	public void Start()
	{
	}

	public void Stop()
	{
	}

	public void SET_ENABLED_BY_USER(bool enable)
	{
		IsEnabledByUser = enable;
	}

	public void SET_GPS_STATUS(LocationServiceStatus status)
	{
		CurrentStatus = status;
	}

	public void SET_GPS_ACCURACY(Vector2 accuracy)
	{
		HorizontalAccuracy = accuracy.x;
		VerticalAccuracy = accuracy.y;
	}

	public void ADD_MOVE_METER(Vector2 meter)
	{
		// Rotating by the negated map bearing makes the input follow the map's view direction.
		meter = meter.Rotate(0f - MapField.Bearing);
		float num = 300f;
		// This scales to 300 m per second of full input. For example, input (1,0) at deltaTime
		// 0.02 adds 6 m.
		AdditionalMeter += meter * Time.deltaTime * num;
	}
}
