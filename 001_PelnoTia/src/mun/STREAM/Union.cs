using System;

namespace mun.STREAM
{
    /// <summary>
    /// A tagged value: the UNIONTYPE byte, then the value's bytes as a Binary. ValueSerializer
    /// writes and reads the bytes for each type.
    /// </summary>
    class Union : IDisposable
    {
        public byte type;
        public Binary data;

        public Union()
        {
            type = 0;
            data = new Binary();
        }

        public Union(ref Union rRef)
        {
            type = rRef.type;
            data = new Binary(ref rRef.data);
        }

        public bool Pack(ref mrs.Buffer buffer)
        {
            if (!buffer.WriteUInt8(type))
                return false;

            return data.Pack(ref buffer);
        }

        public bool Unpack(ref mrs.Buffer buffer)
        {
            if (buffer.GetDataLen() < 1)
                return false;

            type = buffer.ReadUInt8();
            return data.Unpack(ref buffer);
        }

        public void Dispose()
        {
            data = null;
        }
    }
}
