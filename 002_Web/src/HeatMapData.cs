/*
 * Holds one BigBlock per mesh code for the loaded region, records visits, and persists
 * not-yet-sent visits to the "unSendLocalMesh" cache. bigblockTable_ is null until LoadWeights
 * finishes, which is what Initialized reports. Visit, GetWeight and SaveLocalMesh need that table.
 * Each newly recorded visit rewrites the cache file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using UnityEngine;
using Web;

public class HeatMapData {

	[System.Serializable]
	public class CacheData {
		public List<RequestMeshSetWorldMesh.BlockList> visit_ = new List<RequestMeshSetWorldMesh.BlockList>();

		/// <summary>
		/// Returns true only when the sub-block id is new for that big block; a repeat returns
		/// false and so triggers no save.
		/// </summary>
		public bool Visit (int bigBlockId, int subBlockId) {
			var b = visit_.FirstOrDefault(x => x.big_block_id == bigBlockId);
			if (b == null) {
				b = new RequestMeshSetWorldMesh.BlockList { big_block_id = bigBlockId };
				visit_.Add(b);
			}
			if (!b.block_ids.Contains(subBlockId)) {
				b.block_ids.Add(subBlockId);
				return true;
			}
			return false;
		}
	}

	public const string unSendMeshDataPath_ = "unSendLocalMesh";

	CacheData cache_ = new CacheData();
	Dictionary<long, BigBlock> bigblockTable_ = null;

	public HeatMapData () {
	}

	public bool Initialized {
		get {
			return bigblockTable_ != null;
		}
	}

	/// <summary>
	/// Invalid mesh codes are skipped. Server weights are matched by big_block_id, and null is
	/// passed when none match. The table is assigned only after every block loads.
	/// </summary>
	public IEnumerator LoadWeights (int[] bigBlockIds, Web.BigBlock[] globalWeights) {
		Dictionary<long, BigBlock> ret = new Dictionary<long, BigBlock>();
		for (int i = 0; i < bigBlockIds.LengthOrDefault(); i++) {
			var bigblock = bigBlockIds[i];
			if (!AreaMeshMath.IsValidMeshCode(bigblock)) {
				continue;
			}
			ret[bigblock] = new BigBlock(bigblock);
			var weight = globalWeights.SelfOrEmpty().FirstOrDefault(x => x.big_block_id == bigblock);
			yield return ret[bigblock].LoadWeights(weight == null ? null : weight.weights.ToArray());
		}
		bigblockTable_ = ret;
	}

	/// <summary>
	/// Locations outside the loaded blocks are ignored. A save happens only when the block reports
	/// a visit and the cache gains a new id.
	/// </summary>
	public void Visit (Location location) {
		var key = AreaMeshMath.Location2MeshCodeNumber(location, BigBlockEx.BigBlockMeshOrder);
		if (!bigblockTable_.ContainsKey(key)) {
			return;
		}
		int subBlockId;
		if (bigblockTable_[key].Visit(location, out subBlockId)) {
			if (cache_.Visit((int)key, subBlockId)) {
				Save();
			}
		}
	}

	public int GetWeight (Location location) {
		var key = AreaMeshMath.Location2MeshCodeNumber(location, BigBlockEx.BigBlockMeshOrder);
		// Returns 0 outside the loaded blocks.
		return bigblockTable_.ContainsKey(key) ? bigblockTable_[key].GetWeight(location) : 0;
	}

	/// <summary>
	/// Reports each block's newly added sub-block ids keyed by mesh code; blocks with none are
	/// omitted.
	/// </summary>
	public IEnumerator SaveLocalMesh (System.Action<Dictionary<long, HashSet<int>>> recieveAddBlockIdList) {
		Dictionary<long, HashSet<int>> ret = new Dictionary<long, HashSet<int>>();
		foreach (var b in bigblockTable_.Values) {
			var addBlockIdList = new HashSet<int>();
			yield return b.SaveLocalMesh(s => addBlockIdList = s);
			if (addBlockIdList.HasAny()) {
				ret.Add(b.MeshCode.MeshCode, addBlockIdList);
			}
		}
		recieveAddBlockIdList?.Invoke(ret);
	}

	/// <summary>
	/// Does nothing before LoadWeights finishes.
	/// </summary>
	public void Save () {
		if (Initialized && cache_ != null) {
			SaveLoadUtility.SaveByLocal(cache_, unSendMeshDataPath_);
		}
	}

	public void GET_HEAT_MAP_TEXTURE (ref IEnumerable<KeyValuePair<AreaMesh, Texture2D>> ret) {
		// The query is lazy, so it reads the table when enumerated.
		ret = from block in bigblockTable_.Values
				where block.WeightTexture != null
				select new KeyValuePair<AreaMesh, Texture2D>(block.MeshCode, block.WeightTexture);
	}

	[System.Diagnostics.Conditional("TL_DEBUG")]
	void MAKE_HEATMAP_TEXTURE () {
		var maxSize = 1;
		foreach (var item in bigblockTable_) {
			var size = 1;
			maxSize = Mathf.Max(maxSize, size * 2);
		}
		foreach (var block in bigblockTable_.Values) {
		}
	}
}

public static class HeatMapEx {

	public static int GetWeightOrDefault (this HeatMapData self, Location location) {
		return self.IsNullOrInvalid() ? 0 : self.GetWeight(location);
	}

	/// <summary>
	/// Null-safe, so callers can test a heat map that was never created.
	/// </summary>
	public static bool IsNullOrInvalid (this HeatMapData self) {
		return self == null || !self.Initialized;
	}
}
