/*
 * Request for world-mesh/get-weights, which sends big block ids; the response holds a status
 * string and the returned BigBlock entries.
 */
using System;

namespace Web {
    [Serializable]
    public class RequestMeshGetWorldMesh : WebOperator.RequestMessage {
        public int[] big_block_ids;

        public override string Path {
            get {
                return "world-mesh/get-weights";
            }
        }
    }

    [Serializable]
    public class ResponseMeshGetWorldMesh {
        public string status;
        public BigBlock[] results;
    }

}
