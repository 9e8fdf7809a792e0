/*
 * Request message that sets one global parameter, named by a string, to an int value through
 * quest/update-global-params. Each request carries a single name-value pair.
 */
namespace Web {
    /// <summary>
    /// グローバル変数を更新するリクエスト.
    /// </summary>
    [System.Serializable]
    public class RequestQuestUpdateGlobalParams : WebOperator.RequestMessage {
        /// <summary>
        /// グローバル変数の名前
        /// </summary>
        public string global_parameter;

        /// <summary>
        /// グローバル変数の値
        /// </summary>
        public int global_parameter_value;

        public override string Path {
            get {
                return "quest/update-global-params";
            }
        }
    }
}
