/*
 * Tracks one order-3 cell that is split into a square grid of order-4 sub-blocks, holding a weight
 * per sub-block and the set of sub-blocks visited. Weights start from a shared array multiplied by
 * a per-block file stored under LocalMesh. Visits are kept in memory until SaveLocalMesh raises
 * the stored counts of the visited sub-blocks and reports which were visited for the first time. A
 * location maps to a sub-block index through its order-4 coordinate relative to the block's lowest
 * corner.
 */
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


public class BigBlock
{
    const string conditional = "TL_DEBUG";

    readonly Point<int> minIndex_;

    public static readonly string folderPath_ = "LocalMesh";

    int[] weights_;

    string FilePath => string.Format(Path.Combine(folderPath_, "{0}"), MeshCode.MeshCode);

    /// <summary>
    /// 大ブロックの座標情報
    /// </summary>
    public AreaMesh MeshCode { get; private set; }

    public int Id => (int)MeshCode.MeshCode;

    public bool Initialized => !weights_.IsNullOrEmpty();

    public HashSet<int> VisitBlockIdList { get; private set; }

    public BigBlock(long bigblockId)
    {
        MeshCode = new AreaMesh(bigblockId, BigBlockEx.BigBlockMeshOrder);
        VisitBlockIdList = new HashSet<int>();
        // Decoding the order-3 code at order 4 yields its lowest child, which is the origin of the
        // sub-block grid.
        minIndex_ = AreaMeshMath.MeshCode2Coordinate(MeshCode.MeshCode, BigBlockEx.SubBlockMeshOrder);
    }

    public IEnumerator LoadWeights(int[] globalWeight)
    {
        // No copy is made, so the multiplication below changes the caller's array.
        weights_ = globalWeight ?? BigBlockEx.CreateDefaultWeights();

        using (var request = SaveLoadUtility.LoadByLocal<MeshBlockWeight>(FilePath, SaveLoadFormat.Json, null))
        {
            yield return request;

            if (request.IsSucceed)
            {
                var localWeights = request.Result.Weights;
                // A stored file of a different length is ignored, and the unmultiplied weights
                // stay.
                if (localWeights.Length != weights_.Length)
                    yield break;

                for (int i = 0; i < localWeights.Length; i++)
                {
                    weights_[i] = Mathf.Min(int.MaxValue, weights_[i] * localWeights[i]);
                }
            }
        }
    }

    [System.Diagnostics.Conditional("TL_DEBUG")]
    void SET_LOCAL_WEIGHTS(int[] localWeights)
    { }

    bool Contain(int x, int y)
        => x >= 0 && y >= 0 && x < BigBlockEx.SubBlockSize && y < BigBlockEx.SubBlockSize;

    public int GetWeight(Location location)
    {
        if (weights_ == null)
            return -1;

        var index = Location2BlockIndex(location);
        // -1 means the weights are not loaded or the location is outside this block; IsForbidden
        // also treats it as forbidden.
        return index < 0 ? -1 : weights_[index];
    }


    public bool Visit(Location location, out int index)
    {
        index = Location2BlockIndex(location);
        return Visit(index);
    }

    public bool Visit(int index)
    {
        if (index < 0 || index >= BigBlockEx.SubBlockNum)
            return false;

        // Returns true only the first time an index is added.
        return VisitBlockIdList.Add(index);
    }


    public int Location2BlockIndex(Location location)
    {
        var coord = AreaMeshMath.Location2Coordinate(location, BigBlockEx.SubBlockMeshOrder);
        var x = coord.x_ - minIndex_.x_;
        var y = coord.y_ - minIndex_.y_;
        if (!Contain(x, y))
            return -1;

        return ImageWorker.Point2Index(x, y, BigBlockEx.SubBlockSize);
    }


    public IEnumerator SaveLocalMesh(System.Action<HashSet<int>> recieveAddBlockIdList)
    {
        HashSet<int> ret = null;

        if (!VisitBlockIdList.IsNullOrEmpty()) {

            int[] local = null;

            yield return LoadLocalWeights(l => local = l);

            if (local == null)
                local = BigBlockEx.CreateDefaultWeights();

            // Sub-blocks whose stored count is still the default 1 have never been saved as
            // visited, so they are reported as new. This set must be taken before the increments
            // below.
            ret = new HashSet<int>(VisitBlockIdList.Where(i => local[i] == BigBlockEx.DefaultWeight));

            foreach (var id in VisitBlockIdList)
            {
                // Each sub-block visited in this session adds exactly 1, however many times it was
                // visited.
                local[id]++;
            }

            var weight = new MeshBlockWeight((long)MeshCode.MeshCode, local);

            using (var req = SaveLoadUtility.SaveByLocal<MeshBlockWeight>(weight, FilePath, SaveLoadFormat.Json, null))
            {
                yield return req;
            }
        }

        // The callback receives null when nothing was visited, and in that case no file is
        // written.
        recieveAddBlockIdList?.Invoke(ret);
    }

    IEnumerator LoadLocalWeights(System.Action<int[]> callback)
    {
        int[] ret = null;

        using (var request = SaveLoadUtility.LoadByLocal<MeshBlockWeight>(FilePath, SaveLoadFormat.Json, null))
        {
            yield return request;

            if (request.IsSucceed)
            {
                ret = request.Result.Weights;
            }
        }

        callback?.Invoke(ret);
    }


    Color32 GetColor(int value)
    {
        int max = 10;
        // Weight 1 is drawn as faint white; any other value is mapped onto a scale from 0 to 10.
        if (value == 1)
        {
            var color1 = Color32Ex.white_;
            color1.a = 25;
            return color1;
        }

        return Color32Ex.Value2Color32(value, 0, max, 150);
    }


    [System.Diagnostics.Conditional("TL_DEBUG")]
    public void MAKE_TEXTURE()
    {
    }

    [System.Diagnostics.Conditional("TL_DEBUG")]
    void UPDATE_TEXTURE(int blockId)
    {
    }

    [System.Diagnostics.Conditional("TL_DEBUG")]
    public void GET_MEDIAN_WEIGHT(ref int ret)
    {
        // Takes the upper middle element after sorting, so with 4 weights it returns the third
        // smallest.
        ret = weights_.OrderBy(x => x).ElementAt(weights_.Length / 2);
    }


    [System.Diagnostics.Conditional("TL_DEBUG")]
    public void SET_MAX_WEIGHT_VALUE(int value)
    {
    }


    public Texture2D WeightTexture => null;
    public Texture2D VisitTexture => null;
}
