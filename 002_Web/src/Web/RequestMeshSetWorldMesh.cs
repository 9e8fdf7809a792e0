/*
 * Request for world-mesh/integrate-weights: for each big block, it sends the block ids to add to
 * and to subtract from; the response has no fields.
 */
using System;
using System.Collections.Generic;

namespace Web {
    [Serializable]
    public class RequestMeshSetWorldMesh : WebOperator.RequestMessage {
        [Serializable]
        public class BlockList {
            public int big_block_id;
            /// <summary>
            /// Starts as an empty list, so ids can be appended without a null check.
            /// </summary>
            public List<int> block_ids = new List<int>();
        }
        /// <summary>
        /// Both lists start empty, so a caller that fills only one still sends the other as an
        /// empty list.
        /// </summary>
        public List<BlockList> add = new List<BlockList>();
        public List<BlockList> subtract = new List<BlockList>();

        public override string Path {
            get {
                return "world-mesh/integrate-weights";
            }
        }
    }

    [Serializable]
    public class ResponseMeshSetWorldMesh {
    }

}
