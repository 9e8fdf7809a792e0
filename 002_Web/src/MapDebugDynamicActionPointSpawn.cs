/*
 * Debug tool for testing dynamic action point spawning around a chosen origin. Start builds a
 * table whose fields edit the shared option_ search settings, adds a collapse button, and lets a
 * double click on the map set the origin. Per-frame watchers only raise a changed flag; a
 * one-second timer clears it and calls Apply, so a burst of edits causes at most one recolouring
 * per second. Exec spawns points with the current settings, and SET_ORIGIN_LOCATION lets other
 * code move the origin.
 */
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;


public class MapDebugDynamicActionPointSpawn : SingletonBehaviour<MapDebugDynamicActionPointSpawn>
{
	private MapDynamicCandidateSearchOption option_ = default(MapDynamicCandidateSearchOption);
	private DebugScrollViewColumnToggle ignoreCurrentPlace_ = null;

	private CachedComponentFinder<MapDebugCandidatePoints> cachedCandidates_ =
		new CachedComponentFinder<MapDebugCandidatePoints>(string.Empty);
	private CachedComponentFinder<DebugPage> cachedDebugPage_ =
		new CachedComponentFinder<DebugPage>(string.Empty);


	private MapDebugCandidatePoints Candidates => cachedCandidates_.GetComponentInChildren(Page.NonUGuiObjects.SelfOrEmpty().FirstOrDefault().N(t => t.transform));
	private DebugPage Page => cachedDebugPage_.GetComponent(transform);


	private void Start()
	{
		DebugScrollView table = DebugScrollView.Create(transform);
		option_.apMasterId_ = 1;
		option_.origin_ = MapField.GetLastLocation();

		var columns = new List<DebugScrollViewColumnBase>();
		columns.Add(table.ADD_FIELD<int>("ApID", d => option_.apMasterId_ = d, () => option_.apMasterId_,
			InputField.ContentType.IntegerNumber));
		columns.Add(table.ADD_FIELD<int>("個数", d => option_.num_ = d, () => option_.num_,
			InputField.ContentType.IntegerNumber));
		columns.Add(table.ADD_FIELD<double>("緯度(Dクリックも可)", d => option_.origin_.latitude_ = d, () => option_.origin_.latitude_,
			InputField.ContentType.DecimalNumber));
		columns.Add(table.ADD_FIELD<double>("経度(Dクリックも可)", d => option_.origin_.longitude_ = d, () => option_.origin_.longitude_,
			InputField.ContentType.DecimalNumber));
		columns.Add(table.ADD_SLIDER("最低距離", 0, 1000, d => option_.minDistanceMeter_ = d,
			() => (int)option_.minDistanceMeter_));
		columns.Add(table.ADD_SLIDER("最大距離", 0, 1000, d => option_.maxDistanceMeter_ = d,
			() => (int)option_.maxDistanceMeter_));
		columns.Add(table.ADD_SLIDER("進行方向[deg]", 0, 360, d => option_.direction_ = VectorEx.Deg2Vector(d)));
		ignoreCurrentPlace_ = table.ADD_TOGGLE("現在の配置を無視する", false);
		columns.Add(ignoreCurrentPlace_);
		columns.Add(table.ADD_BUTTON("実行", Exec));
		columns.Add(table.ADD_BUTTON("候補点の再読み込み(再配置用)", () => { }));

		// DebugPage が非アクティブになると MapDebugCandidatePoints を探してもらえないので非表示はこちら側で。
		var btn = table.ADD_BUTTON("閉じる");
		btn.Column.onClick.AddListener(() =>
		{
			// The new state is the inverse of the first column's and is applied to every column;
			// the label then names the action the next click will take.
			var to = !columns[0].Tr.gameObject.activeSelf;
			foreach (var column in columns)
				column.Tr.gameObject.SetActive(to);
			if (btn != null)
				btn.Label = to ? "閉じる" : "開く";
		});

		#region タッチで座標更新

		// Detects a double click by pairing the intervals between mouse-down presses. A pair fires
		// when a gap over 250 ms is followed by one of at most 250 ms. A press 200 ms after one
		// that followed a 1000 ms pause gives (1000, 200) and fires. A further press 100 ms later
		// gives (200, 100) and does not fire.
		this.UpdateAsObservable()
		    .Where(_ => Input.GetMouseButtonDown(0))
		    .TimeInterval()
		    .Select(t => t.Interval.TotalMilliseconds)
		    .Buffer(2, 1)
		    .Where(s => s.Count >= 2)
		    .Where(s => s[0] > 250 && s[1] <= 250)
		    .Subscribe(_ =>
		    {
			    MapBody.GetMapCamera().N(cam =>
			    {
				    // The touch is turned into world space by the map camera and then into a
				    // location by MapField; the table is reloaded so the latitude and longitude
				    // fields show it.
				    Vector2 world = cam.ScreenToWorldPoint(TouchEx.GetPosition(0));
				    option_.origin_ = SingletonBehaviour<MapField>.Instance.N(x => x.Unit2Location(world));
				    table.ReloadValue();
			    });
			});

		#endregion

		#region 開始時に候補点が更新されてたら、候補点再計算。

		var changed = new Ref<bool>();
		Observable.Interval(System.TimeSpan.FromSeconds(1.0))
		          .Where(_ => changed)
		          .Do(_ => changed.Set(false))
		          .Subscribe(_ => Apply())
		          .AddTo(gameObject);

		// DistinctUntilChanged also passes each selector's first value, so the flag is raised on
		// the first frame and Apply runs at the first one-second tick.
		SubscribeOptionChange(_ => option_.minDistanceMeter_, changed);
		SubscribeOptionChange(_ => option_.maxDistanceMeter_, changed);
		SubscribeOptionChange(_ => option_.origin_,           changed);
		SubscribeOptionChange(_ => option_.direction_,        changed);
		SubscribeOptionChange(_ => option_.num_,              changed);
		SubscribeOptionChange(_ => ignoreCurrentPlace_.Value, changed);

		#endregion
	}

	private void SubscribeOptionChange<T>(System.Func<UniRx.Unit, T> selector, Ref<bool> output)
	{
		this.UpdateAsObservable()
		    .Select(selector)
		    .DistinctUntilChanged()
		    .Subscribe(_ => output.Set(true));
	}

	private void Apply()
	{
		if (!option_.IsValid || !ActionPointManager.IsValid)
			return;

		ActionPointDataHolder arg = null;

		List<Location> list;
		if (arg != null)
		{
			List<MapActionPoint> tmp;
			var acs = ignoreCurrentPlace_ != null && ignoreCurrentPlace_.Value
				? new List<MapActionPoint>()
				: ActionPointManager.Instance.GetActionPoints();
			list = arg.DynamicCpSearcher.Search(option_, acs, out tmp);
		}
		else
		{
			list = new List<Location>();
		}

		ActionPointUtility.CandidateNode origin = new ActionPointUtility.CandidateNode(option_.origin_, SingletonBehaviour<MapField>.Instance.PlayRegion, 0);

		int max = Candidates.AllCandidates.Select(x => 0).DefaultIfEmpty(0).Max();
		int min = Candidates.AllCandidates.Select(x => 0).DefaultIfEmpty(0).Min();
		int bigger = Mathf.Max(1, max - min);

		// Each candidate turns green if it is in the search result list, otherwise red if its
		// distance from the origin lies within the min and max meters, otherwise blue; list
		// membership is checked first.
		foreach (var x in Candidates.AllCandidates.SelfOrEmpty())
		{
			float dist = (x.Second.Distance - origin.Distance).magnitude;
			if (list.Contains(x.Second.LatLon))
				x.First.color = Color.green;
			else if (option_.minDistanceMeter_ <= dist && dist <= option_.maxDistanceMeter_)
				x.First.color = Color.red;
			else
				x.First.color = Color.blue;

			if (min != max)
			{
				float n = 1.0f * (0 - min) / bigger;
				x.First.transform.SetLocalScale2D(Vector2.one * n * 4);
				x.First.color = (x.First.color * n).PutA(1);
			}
		}
    }

    private void Exec()
	{
		// The player's last known location is stored as self_ before the option is handed to
		// ActionPointManager.
		option_.self_ = MapField.GetLastLocation();
		if (!option_.IsValid)
		{
		}
		ActionPointManager.Instance.N(x => x.DynamicActionPointSpawn(option_));
	}

	[System.Diagnostics.Conditional("TL_DEBUG")]
	public static void SET_ORIGIN_LOCATION(Location location)
	{
		if (MapDebugDynamicActionPointSpawn.IsValid)
		{
			// The per-frame origin watcher in Start sees this write and raises the changed flag,
			// so candidates are recoloured at the next tick.
			MapDebugDynamicActionPointSpawn.Instance.option_.origin_ = location;
		}
	}
}
