/*
 * Writes one named JSON array of ChunkData entries into a shared StringBuilder.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Telemetry
{
    internal class Chunk
    {
        private string name_;

        internal List<ChunkData> datas_ = new List<ChunkData>();

        internal Chunk(string name)
        {
            name_ = name;
        }

        internal void Build(StringBuilder builder)
        {
            bool needunkaki = false;
            builder.AppendFormat("\"{0}\":[", name_);
            foreach (var data in datas_)
            {
                // A comma goes before every entry but the first: two entries under name "a" give
                // "a":[x,y], and no entries give "a":[].
                if (needunkaki)
                    builder.Append(',');
                else
                    needunkaki = true;

                data.ToJson(builder);
            }
            builder.Append(']');
        }
    }
}
