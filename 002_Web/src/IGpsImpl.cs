/*
 * A location source that can be started and stopped. Its upper-case methods set user enablement,
 * status and accuracy, and add movement in meters.
 */
using UnityEngine;

public interface IGpsImpl
{
	Location LastLocation { get; }
	LocationServiceStatus CurrentStatus { get; }
	float HorizontalAccuracy { get; }
	float VerticalAccuracy { get; }
	bool IsEnabledByUser { get; }

	void Start();
	void Stop();

	void SET_ENABLED_BY_USER(bool enable);
	void SET_GPS_STATUS(LocationServiceStatus status);
	void SET_GPS_ACCURACY(Vector2 accuracy);
	void ADD_MOVE_METER(Vector2 meter);
}
