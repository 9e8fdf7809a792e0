/*
 * Serializable weight set for one big mesh block, storing the block's code and integer weights for
 * its adjacent big meshes.
 */
using System;
using System.Linq;
using UnityEngine;

[Serializable]
public class MeshBlockWeight
{
    [SerializeField]
    private Int64 big_block_id;
    [SerializeField]
    private int[] weights;

    public MeshBlockWeight(Int64 areaMeshCode, int[] weights)
    {
        BigBlockId = areaMeshCode;
        Weights = weights;
    }

    /// <summary>
    /// 大きさ30キロメッシュのメッシュコード
    /// </summary>
    public Int64 BigBlockId
    {
        get { return big_block_id; }
        private set { big_block_id = value; }
    }

    /// <summary>
    /// メッシュとして隣接する30キロメッシュに対する重み
    /// </summary>
    public int[] Weights
    {
        get { return weights; }
        private set { weights = value; }
    }

    /// <summary>
    /// Formats the block id and its comma-joined weights; for example, id 100 with weights {1,2,3}
    /// gives "100 : [1,2,3]".
    /// </summary>
    public override string ToString()
    {
        return string.Format("{0} : [{1}]", BigBlockId, string.Join(",", Weights.Select(x => x.ToString()).ToArray()));
    }
}
