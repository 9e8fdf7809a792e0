/*
 * Tracks which map sub-blocks the player visits, stores them as a heat map, and syncs them with
 * the server. LoadWeights first flushes any pending weights. It then fetches world-mesh weights
 * for the region's big block ids and builds a new HeatMapData. While the map field and location
 * are available, the Start subscription feeds the last location into Visit every frame.
 * SaveAndDeleteWeights writes each block's local mesh file and trims the oldest files beyond the
 * cap, then builds an add/subtract request. Without a valid heat map, it instead replays visits
 * cached in the "unSendLocalMesh" file.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UniRx;
using UniRx.Triggers;
using Web;

public class BigBlockHolder : SingletonBehaviour<BigBlockHolder> {

	/// <summary>
	/// Cap on the number of files kept in the local mesh folder; CheckDeleteLocalMesh removes the
	/// least recently accessed files above it.
	/// </summary>
	const int MaxLocalMeshFileNum = 50;

	/// <summary>
	/// True only when the singleton exists and its heat map has finished LoadWeights, so its block
	/// table is built.
	/// </summary>
	public static bool HasValidHeatMap { get { return IsValid && !Instance.HeatMap.IsNullOrInvalid(); } }

	public static HeatMapData GetHeatMap () {
		return IsValid ? Instance.HeatMap : null;
	}

	public HeatMapData HeatMap { get; private set; }

	/// <summary>
	/// Builds one entry per big block id in the region with every sub-block weight set to 1; all
	/// entries share one weights array.
	/// </summary>
	static Web.BigBlock[] SampleGlobalMesh (PlayableRegion region) {
		var weights = Enumerable.Repeat(1, BigBlockEx.SubBlockNum).ToArray();
		return (
			from id in region.BigBlockRange()
			select new Web.BigBlock() { big_block_id = (int)id, weights = weights }
		).ToArray();
	}

	/// <summary>
	/// Runs only when the folder exists and holds more files than the cap, otherwise the callback
	/// is never called. For example, 53 files delete the 3 least recently accessed. The sub-block
	/// ids above DefaultWeight in those files are reported per big block id.
	/// </summary>
	static IEnumerator CheckDeleteLocalMesh (System.Action<Dictionary<long, HashSet<int>>> callback) {
		var fullPath = SaveLoadUtility.GetFullFolderPath(BigBlock.folderPath_);
		if (!Directory.Exists(fullPath)) {
			yield break;
		}
		var files = Directory.GetFiles(fullPath);
		if (files.Count() <= MaxLocalMeshFileNum) {
			yield break;
		}
		var fileInfos = (from f in files
						 let date = File.GetLastAccessTime(f)
						 select new Pair<string, long>(f, date.ToFileTime())
						 ).OrderBy(a => a.Second).ToList();
		var subtractBlockIdTable = new Dictionary<long, HashSet<int>>();
		foreach (var f in fileInfos.Take(files.Count() - MaxLocalMeshFileNum)) {
			var noExtPath = SaveLoadUtility.GetRelativePathWithoutExtension(f.First);
			using (var request = SaveLoadUtility.LoadByLocal<MeshBlockWeight>(noExtPath, SaveLoadFormat.Json)) {
				yield return request;
				var valid = request.Result != null && request.Result.Weights != null;
				ASSERT_FILE(valid, noExtPath);
				if (valid) {
					// Only sub-blocks raised above the default weight are reported for
					// subtraction.
					var ids = new HashSet<int>(request.Result.Weights.FindAllIndex(a => a > BigBlockEx.DefaultWeight));
					if (!ids.IsNullOrEmpty()) {
						subtractBlockIdTable.Add(request.Result.BigBlockId, ids);
					}
				}
			}
			// The file is deleted whether or not it loaded.
			SaveLoadUtility.DeleteByLocal(noExtPath);
		}
		callback?.Invoke(subtractBlockIdTable);
	}

	static void ASSERT_FILE (bool isTrue, string filePath) {
		if (!isTrue) {
		}
	}

	public static IEnumerator LoadWeightsOrSkip (PlayableRegion region) {
		if (IsValid) {
			yield return Instance.LoadWeights(region);
		}
	}

	/// <summary>
	/// Sends only when SaveAndDeleteWeights produced a request, which requires at least one add or
	/// subtract id.
	/// </summary>
	public static IEnumerator SaveSendWeightsOrSkip () {
		if (IsValid) {
			Web.RequestMeshSetWorldMesh request = null;
			yield return Instance.SaveAndDeleteWeights(r => request = r);
			if (request != null) {
				var webOperator = new MeshWebOperator<ResponseMeshSetWorldMesh>(request);
				yield return webOperator;
			}
		}
	}

	/// <summary>
	/// Flushing first means the old heat map's visits are saved before HeatMap is replaced. If the
	/// web request fails, globalWeights stays null and every block loads with no server weights.
	/// </summary>
	private IEnumerator LoadWeights (PlayableRegion region) {
		yield return SaveSendWeightsOrSkip();

		Web.BigBlock[] globalWeights = null;
		var request = new Web.RequestMeshGetWorldMesh() {
			big_block_ids = region.BigBlockRange().Select(id => (int)id).ToArray()
		};
		var webOperator = new QuestWebOperator<ResponseMeshGetWorldMesh>(request);
		yield return webOperator;
		if (webOperator.Success != null) {
			globalWeights = webOperator.Success.results;
		}
		// HasValidHeatMap stays false until HeatMapData.LoadWeights sets its table, so Visit is
		// skipped meanwhile.
		HeatMap = new HeatMapData();
		yield return HeatMap.LoadWeights(request.big_block_ids, globalWeights);
	}

	public void Visit (Location location) {
		if (HasValidHeatMap) {
			HeatMap.Visit(location);
		}
	}

	private IEnumerator SaveAndDeleteWeights (System.Action<Web.RequestMeshSetWorldMesh> getRequest) {
		RequestMeshSetWorldMesh request = null;
		if (HasValidHeatMap) {
			Dictionary<long, HashSet<int>> addList = new Dictionary<long, HashSet<int>>();
			yield return HeatMap.SaveLocalMesh(a => addList = a);
			Dictionary<long, HashSet<int>> subList = new Dictionary<long, HashSet<int>>();
			yield return CheckDeleteLocalMesh(s => subList = s);
			foreach (var d in addList.Where(i => i.Value.IsNullOrEmpty()).ToList()) {
				addList.Remove(d.Key);
			}
			foreach (var e in subList.Where(i => i.Value.IsNullOrEmpty()).ToList()) {
				subList.Remove(e.Key);
			}
			// A big block id present in both lists is dropped from both. For example, add
			// {10:{1,2}} and sub {10:{5}} leave nothing for block 10.
			var bothContainKey = addList.Keys.Where(k => subList.ContainsKey(k)).ToList();
			foreach (var k in bothContainKey) {
				addList.Remove(k);
				subList.Remove(k);
			}
			var add = addList.Select(i => new RequestMeshSetWorldMesh.BlockList {
				big_block_id = (int)i.Key,
				block_ids = i.Value.ToList()
			}).ToList();
			var sub = subList.Select(i => new RequestMeshSetWorldMesh.BlockList {
				big_block_id = (int)i.Key,
				block_ids = i.Value.ToList()
			}).ToList();
			request = new RequestMeshSetWorldMesh() {
				add = add,
				subtract = sub
			};
			// Visits are ignored after this until LoadWeights builds a new heat map.
			HeatMap = null;
			DeleteCache();
		} else {
			// No heat map: cached visits are written into each block's local mesh file and no
			// request is built.
			HeatMapData.CacheData cache = null;
			yield return LoadCache(c => cache = c);
			if (cache != null && cache.visit_ != null) {
				foreach (var v in cache.visit_) {
					if (v.block_ids.IsNullOrEmpty()) {
						continue;
					}
					var block = new BigBlock(v.big_block_id);
					foreach (var h in v.block_ids) {
						block.Visit(h);
					}
					yield return block.SaveLocalMesh(a => { });
				}
			}
		}
		// getRequest is called only when some list carries ids; otherwise the caller's request
		// stays null.
		if (request != null) {
			if (request.add.Any(x => x != null && !x.block_ids.IsNullOrEmpty()) ||
				request.subtract.Any(x => x != null && !x.block_ids.IsNullOrEmpty())) {
				getRequest(request);
			}
		}
	}

	void Start () {
		this.UpdateAsObservable()
			.Where(_ => MapField.Available && !HeatMap.IsNullOrInvalid() && Geometry.LocationAvailable)
			.Select(_ => MapField.GetLastLocation())
			.Subscribe(latlon => Visit(latlon));
	}

	protected override void OnFinalize () {
		base.OnFinalize();
	}

	void DeleteCache () {
		SaveLoadUtility.DeleteByLocal("unSendLocalMesh");
	}

	/// <summary>
	/// The cache file is deleted after reading either way; the receiver is called only on success.
	/// </summary>
	IEnumerator LoadCache (System.Action<HeatMapData.CacheData> reciever) {
		var request = SaveLoadUtility.LoadByLocal<HeatMapData.CacheData>("unSendLocalMesh");
		yield return request;
		if (reciever != null && request.IsSucceed) {
			reciever(request.Result);
		}
		DeleteCache();
	}
}
