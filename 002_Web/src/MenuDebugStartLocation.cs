/*
 * Debug page where a position is typed as "lat,lon" text or picked from preset places in the
 * MenuDebugStartLocationList asset. Either route starts a coroutine that waits for GPS if it is
 * unavailable, then writes the coordinates into the input field.
 */
using System.Collections;
using UnityEngine;

public class MenuDebugStartLocation : DebugPage
{
	DebugScrollViewColumnField<string> inputField_;
	IEnumerator locationCoroutine_;

	/// <summary>
	/// 表示名
	/// </summary>
	/// <value>The name.</value>
	public override string Name { get { return "現在地変更"; } }
	
    /// <summary>
    /// 開始関数
    /// </summary>
    private void Start()
	{
		DebugScrollView debugView = DebugScrollView.Create(this.transform);
		inputField_ = debugView.ADD_FIELD<string>("<size=14>現在地入力(カンマ区切り, Gps精度に依存)</size>", String2Location);
		debugView.ADD_BUTTON("クリア", () => { });

		var locations = MenuDebugStartLocationList.Load();
		// Without the asset, only the input field and the clear button are shown.
		if(locations == null) { return; }

		foreach(var place in locations.Places.SelfOrEmpty())
		{
			debugView.ADD_BUTTON(place.name_, () => { SetDebugLocation(place.latlon_); });
		}
	}

	void String2Location(string txt)
	{
		var splited = txt.Split(',');
		// Needs exactly two parts that both parse as doubles: "35.5,139.7" gives lat 35.5 and lon
		// 139.7, while "35.5" or "1,2,3" is ignored.
		if(splited.Length != 2) { return; }

		double lat, lon;
		var isLat = double.TryParse(splited[0], out lat);
		var isLon = double.TryParse(splited[1], out lon);
		if(isLat && isLon)
		{
			SetDebugLocation(new Location(lat, lon));
		}
    }

	void SetDebugLocation(Location location)
	{	
		if (locationCoroutine_ != null)
		{
			// Stopping the previous run keeps only the latest request running.
			StopCoroutine (locationCoroutine_);
		}
			
		locationCoroutine_ = WaitUntilSetDebugLocation (location);
		this.StartCoroutine (locationCoroutine_, () => { locationCoroutine_ = null; });
	}

	IEnumerator WaitUntilSetDebugLocation(Location location)
	{
		// まだ user の gps 位置情報が取れていなかったら...取りに行く
		if(Geometry.LocationAvailable == false)
		{
			// Waits for GPS with the argument 10.0f before writing the text.
			yield return Geometry.WaitUntilGpsAvaiable (10.0f);
		}
		
		// 経度/緯度 をテキストに設定する
		if (inputField_ != null)
		{
			inputField_.Value = StringExtensions.Formats("{0},{1}", location.latitude_, location.longitude_);
		}
	}
}
