/*
 * Plays one weather particle effect at a time, reusing one instance per weather kind. Show stops
 * the current effect, plays the requested one and records it in ShowWeatherType, which
 * MapScenarioObjects exposes. OnDisable destroys what the cache holds and empties it.
 */
using UnityEngine;
using System.Collections.Generic;
using starling;

// 天気エフェクト用のスクリプト
public class MapScenarioWeather : MonoBehaviour
{
	private ParticleSystem currentWeather_;
	/// <summary>
	/// Indexed by MapWeather cast to int, so the order must match the enum; slot 0 is null for
	/// None, which Show never indexes.
	/// </summary>
	private readonly CachedGameObject[] WeatherPrefabs = new[]
	{
		null,
		new CachedGameObject("Effect/EnvironmentEffect/EnvRainA"),
		new CachedGameObject("Effect/EnvironmentEffect/EnvWindA"),
		new CachedGameObject("Effect/EnvironmentEffect/EnvSnowA")
	};
	private Dictionary<MapWeather, ParticleSystem> weatherList_ = new Dictionary<MapWeather, ParticleSystem>();
	public MapWeather ShowWeatherType { get; private set; }

	// 無効化されたら非表示
	private void OnDisable()
	{
		foreach (var item in weatherList_)
		{
			Destroy(item.Value);
		}
		weatherList_.Clear();
	}

	// 表示
	public void Show(MapWeather weather)
	{
		// 表示してたのは一旦消す
		if (currentWeather_ != null)
		{
			// The stopped effect stays in weatherList_, so showing the same weather again reuses
			// it.
			currentWeather_.Stop();
			currentWeather_ = null;
		}

		// 表示する天気が設定されているなら表示
		if (weather != MapWeather.None)
		{
			// 表示済みならそれ使う　そうじゃなければ作りなおす
			if (weatherList_.ContainsKey(weather))
			{
				currentWeather_ = weatherList_[weather];
			}
			else
			{
				var effect = Instantiate(WeatherPrefabs[(int)weather].I, transform, false);
				currentWeather_ = effect.GetComponentInChildren<ParticleSystem>();
				weatherList_.Add(weather, currentWeather_);
			}
			currentWeather_.Play();
		}

		// 表示していたものはなんだったか
		ShowWeatherType = weather;
	}
}
