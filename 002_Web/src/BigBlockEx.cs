/*
 * Fixes the two orders used for blocks and sub-blocks and the default weight, and lists the
 * order-1 cells whose blocks are kept when a region is enumerated.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;


public static class BigBlockEx
{
    public static int BigBlockMeshOrder => 3;
    public static int SubBlockMeshOrder => 4;

    /// <summary>
    /// This is the split of order 4, so each block holds 50 by 50 sub-blocks.
    /// </summary>
    public static int SubBlockSize => AreaMeshMath.GetSplitNum(SubBlockMeshOrder - 1);

    public static int SubBlockNum => SubBlockSize * SubBlockSize;

    public static int DefaultWeight => 1;

    public static bool IsForbidden(int weight) => weight < 0;

    public static IEnumerable<long> BigBlockRange(this PlayableRegion region)
    {
        // Both corners are taken at order 3, and every coordinate between them is visited,
        // inclusive at both ends, row by row starting from min.y_.
        var min = AreaMeshMath.Location2Coordinate(region.Min, BigBlockMeshOrder);
        var max = AreaMeshMath.Location2Coordinate(region.Max, BigBlockMeshOrder);

        foreach (var y in Enumerable.Range(min.y_, max.y_ - min.y_ + 1))
        {
            foreach (var x in Enumerable.Range(min.x_, max.x_ - min.x_ + 1))
            {
                var p = new Point<int>(x, y);
                var meshCode = AreaMeshMath.Coordinate2MeshCodeNumber(p, BigBlockMeshOrder);
                // Truncating the code to order 1 gives its containing cell, which must be listed
                // in oneOrderRegions_ for the block to be yielded.
                var oneOrderMesh = AreaMeshMath.ChangeMeshOrder(meshCode, 1);
                if (oneOrderRegions_.Contains((int)oneOrderMesh)) {
                    yield return meshCode;
                }
            }
        }
    }

    /// <summary>
    /// Builds a new array of SubBlockNum ones on each call, so callers may modify it.
    /// </summary>
    public static int[] CreateDefaultWeights()
        => Enumerable.ToArray(Enumerable.ToArray(Enumerable.Repeat(DefaultWeight, SubBlockNum)));


    /// <summary>
    /// BigBlockRange checks order-1 codes against this list with a linear search.
    /// </summary>
    public static readonly int[] oneOrderRegions_ =
    {
        3036, 3622, 3623, 3624, 3641, 3653, 3724, 3725, 3741, 3823, 3831, 3841,
        3926, 3927, 3928, 3942, 4027, 4028, 4042, 4128, 4129, 4142, 4229, 4230,
        4328, 4329, 4429, 4529, 4530, 4531, 4540, 4629, 4630, 4631, 4728, 4729,
        4730, 4731, 4828, 4829, 4830, 4831, 4839, 4928, 4929, 4930, 4931, 4932,
        4933, 4934, 4939, 5029, 5030, 5031, 5032, 5033, 5034, 5035, 5036, 5039,
        5129, 5130, 5131, 5132, 5133, 5134, 5135, 5136, 5137, 5138, 5139, 5229,
        5231, 5232, 5233, 5234, 5235, 5236, 5237, 5238, 5239, 5240, 5332, 5333,
        5334, 5335, 5336, 5337, 5338, 5339, 5340, 5432, 5433, 5435, 5436, 5437,
        5438, 5439, 5440, 5536, 5537, 5538, 5539, 5540, 5541, 5636, 5637, 5638,
        5639, 5640, 5641, 5738, 5739, 5740, 5741, 5839, 5840, 5841, 5939, 5940,
        5941, 5942, 6039, 6040, 6041, 6139, 6140, 6141, 6239, 6240, 6241, 6243,
        6339, 6340, 6341, 6342, 6343, 6439, 6440, 6441, 6442, 6443, 6444, 6445,
        6540, 6541, 6542, 6543, 6544, 6545, 6546, 6641, 6642, 6643, 6644, 6645,
        6646, 6647, 6741, 6742, 6747, 6748, 6840, 6841, 6842, 6847, 6848
    };
}
