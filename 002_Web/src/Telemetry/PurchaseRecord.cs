/*
 * Purchase telemetry record; it has no Send of its own, and product_quantity stays 1 unless its
 * creator sets it.
 */
using System;
using UnityEngine;

namespace Telemetry
{
    /// <summary>
    /// 課金記録.
    /// </summary>
    [Serializable]
    public class PurchaseRecord : ChunkData
    {
        public string product_id;
        public string transaction_id;
        public int product_price;         //!< 値段
        public string status;             //!< 購入成功:successed 購入失敗:failed.
        public string detail;             //!< ステータス詳細.
        public int product_quantity = 1;  //!< 購入数.
    }
}
