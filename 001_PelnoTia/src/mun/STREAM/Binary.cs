using System;

namespace mun.STREAM
{
    /// <summary>
    /// A byte block. Layout: the byte count as UInt32, then the bytes.
    /// </summary>
    class Binary
    {
        public byte[] data;

        public Binary()
        {
            data = new byte[0];
        }

        public Binary(byte[] _data)
        {
            data = _data ?? new byte[0];
        }

        /// <summary>
        /// Keeps only the first _dataLen bytes of _data.
        /// </summary>
        public Binary(byte[] _data, int _dataLen)
        {
            data = new byte[_dataLen];
            Array.Copy(_data, data, _dataLen);
        }

        public Binary(ref Binary rRef)
        {
            data = (byte[])rRef.data.Clone();
        }

        public bool Pack(ref mrs.Buffer buffer)
        {
            if (!buffer.WriteUInt32((uint)data.Length))
                return false;

            return buffer.Write(data);
        }

        public bool Unpack(ref mrs.Buffer buffer)
        {
            uint length = buffer.ReadUInt32();
            if (length > buffer.GetDataLen())
                return false;

            data = new byte[length];
            return buffer.Read(data, length);
        }
    }
}
