/*
 * Serializable pair of a big block ID and its int weights.
 */
using System;

namespace Web {
    [Serializable]
    public class BigBlock {
        public int big_block_id;
        public int[] weights;
    }
}
