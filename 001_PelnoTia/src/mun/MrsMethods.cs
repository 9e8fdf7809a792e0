using System.Collections.Generic;
using App.Serialization;

namespace mun
{
    /// <summary>
    /// An operation result for MultiplayerPeer.HandleResponse: the operation code, the result
    /// (0 for success), a message and the parameters keyed by ParamKeys.
    /// </summary>
    internal class MrsMethods
    {
        private byte code;
        private short result;
        private string message = string.Empty;
        private readonly Dictionary<ParamKeys, object> parameters = new Dictionary<ParamKeys, object>();

        public void SetCode(byte value)
        {
            code = value;
        }

        public void SetResult(short value)
        {
            result = value;
        }

        public Dictionary<ParamKeys, object> GetParameters()
        {
            return parameters;
        }

        public byte GetCode()
        {
            return code;
        }

        public short GetResult()
        {
            return result;
        }

        public string GetMessage()
        {
            return message;
        }

        /// <summary>
        /// Leaves value as it is and returns false when the key is missing or holds another type.
        /// </summary>
        public bool GetMrsOriginalParameters<T>(ParamKeys key, ref T value)
        {
            object found;
            if (parameters.TryGetValue(key, out found) && found is T)
            {
                value = (T)found;
                return true;
            }
            return false;
        }

        public T GetMrsOriginalParameters<T>(ParamKeys key, T defaultValue)
        {
            T value = defaultValue;
            GetMrsOriginalParameters<T>(key, ref value);
            return value;
        }
    }
}
