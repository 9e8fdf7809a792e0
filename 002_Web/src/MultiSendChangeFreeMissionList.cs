/*
 * Serializable holder for an array of FreeMissionChangeRequest values whose ToString places the
 * requests, joined with ",", inside square brackets.
 */
using System;
using UniRx;
using UnityEngine;

//----------------------
// 新フリーミッション関連のデータ
//----------------------
// [2020_09_04]
// MultiSendSeriesから, 呼び出しの都合上こちらのファイルへ移動.
//
// 
[Serializable]
public class MultiSendChangeFreeMissionList
{
    [SerializeField]
    public FreeMissionChangeRequest[] requests_ ;

    public MultiSendChangeFreeMissionList(FreeMissionChangeRequest[] requests)
    {
        // A null argument becomes an empty array, so ToString does not have to handle a null
        // requests_ right after construction.
        requests_ = requests ?? new FreeMissionChangeRequest[]{} ;
    }

    public override string ToString()
    {
        return "[{0}]".Formats(requests_.ToJoinedString(","));
    }


}
