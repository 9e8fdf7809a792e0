/*
 * Every frame while the map field is available, moves this object to one corner or to the center
 * of the field's play region, chosen by corner_. The chosen location is converted to field units
 * before the move.
 */
using System;
using UniRx;
using UniRx.Triggers;
using UnityEngine;

[Serializable]
public class MapDebugRegionCorner : MonoBehaviour
{
	public enum Corner
	{
		LeftUp,
		LeftDown,
		RightUp,
		RightDown,
		Center,
	}

	public Corner corner_;

	void Start()
	{
		this.UpdateAsObservable()
			.Where(_ => MapField.Available)
			.Subscribe(_ =>
			{
				Move(SingletonBehaviour<MapField>.Instance.PlayRegion);
			});
	}

	protected virtual void Move(PlayableRegion region)
	{
		// Min is only a starting value; every branch of the switch replaces it.
		Location location = region.Min;
		switch (corner_)
		{
			case Corner.LeftDown:
				location = region.LeftDown;
				break;
			case Corner.LeftUp:
				location = region.LeftUp;
				break;
			case Corner.RightDown:
				location = region.RightDown;
				break;
			case Corner.RightUp:
				location = region.RightUp;
				break;
			// Center and any other value outside the four corners land here.
			default:
				location = region.Center;
				break;
		}

		transform.SetPos2D(SingletonBehaviour<MapField>.Instance.Location2Unit(location));
	}
}
