/*
 * Base of every telemetry record, holding the version, player id and time fields that all records
 * share.
 */
using System;
using UnityEngine;
using System.Text;

namespace Telemetry
{
    [Serializable]
    public abstract class ChunkData
    {
        /// <summary>
        /// バージョン.
        /// </summary>
        [SerializeField]
        internal string version;

		/// <summary>
		/// プレイヤーのユニークID
		/// </summary>
		[SerializeField]
		internal ulong player_unique_id = 0;

        /// <summary>
        /// dateTime.
        /// </summary>
        [SerializeField]
        internal string datetime;

        internal virtual void ToJson(StringBuilder builder)
        {
            // JsonUtility writes the runtime type's public and [SerializeField] fields, so
            // subclass fields appear next to these base ones.
            builder.Append(JsonUtility.ToJson(this));
        }
    }
}
