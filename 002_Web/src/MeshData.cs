/*
 * Serializable payloads for sending mesh changes. Each entry holds a big block id and its block
 * ids, and the list pairs one array of added entries with one array of subtracted entries.
 */
using System;
using UnityEngine;


[Serializable]
public class SendMeshData
{
    public readonly Int64 big_block_id;
    public readonly int[] block_ids;

    public SendMeshData(Int64 bigBlockId, int[] blockIdList)
    {
        big_block_id = bigBlockId;
        block_ids = blockIdList;
    }
}

[Serializable]
public class SendMeshDataList
{
    public readonly SendMeshData[] add;
    public readonly SendMeshData[] subtract;

    public SendMeshDataList(SendMeshData[] add, SendMeshData[] subtract)
    {
        this.add = add;
        this.subtract = subtract;
    }
}
