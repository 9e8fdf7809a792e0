// Stand-in for the mrs transport's byte buffer: a growable little-endian buffer with separate write and read cursors.
using System;
using System.Buffers.Binary;

namespace mrs
{
    public class Buffer : IDisposable
    {
        private byte[] data_;
        private int writePos_;
        private int readPos_;

        public Buffer(uint capacity)
        {
            data_ = new byte[Math.Max(16u, capacity)];
        }

        /// <summary>The unread bytes (from the read cursor to the write cursor), copied.</summary>
        public byte[] GetData()
        {
            byte[] copy = new byte[writePos_ - readPos_];
            Array.Copy(data_, readPos_, copy, 0, copy.Length);
            return copy;
        }

        public uint GetDataLen()
        {
            return (uint)(writePos_ - readPos_);
        }

        /// <summary>Drops the last len written bytes.</summary>
        public void Unwrite(uint len)
        {
            writePos_ = Math.Max(readPos_, writePos_ - (int)len);
        }

        private Span<byte> Reserve(int len)
        {
            if (data_.Length < writePos_ + len)
            {
                Array.Resize(ref data_, Math.Max(data_.Length * 2, writePos_ + len));
            }
            Span<byte> span = new Span<byte>(data_, writePos_, len);
            writePos_ += len;
            return span;
        }

        private ReadOnlySpan<byte> Take(int len)
        {
            if (writePos_ - readPos_ < len)
            {
                readPos_ = writePos_;
                return new byte[len];
            }
            ReadOnlySpan<byte> span = new ReadOnlySpan<byte>(data_, readPos_, len);
            readPos_ += len;
            return span;
        }

        public bool WriteUInt8(byte value) { Reserve(1)[0] = value; return true; }
        public bool WriteInt8(sbyte value) { Reserve(1)[0] = (byte)value; return true; }
        public bool WriteInt16(short value) { BinaryPrimitives.WriteInt16LittleEndian(Reserve(2), value); return true; }
        public bool WriteUInt16(ushort value) { BinaryPrimitives.WriteUInt16LittleEndian(Reserve(2), value); return true; }
        public bool WriteInt32(int value) { BinaryPrimitives.WriteInt32LittleEndian(Reserve(4), value); return true; }
        public bool WriteUInt32(uint value) { BinaryPrimitives.WriteUInt32LittleEndian(Reserve(4), value); return true; }
        public bool WriteUInt64(ulong value) { BinaryPrimitives.WriteUInt64LittleEndian(Reserve(8), value); return true; }

        public bool Write(byte[] value)
        {
            return Write(value, (uint)value.Length);
        }

        public bool Write(byte[] value, uint len)
        {
            if (value == null || value.Length < len)
            {
                return false;
            }
            new ReadOnlySpan<byte>(value, 0, (int)len).CopyTo(Reserve((int)len));
            return true;
        }

        public byte ReadUInt8() { return Take(1)[0]; }
        public sbyte ReadInt8() { return (sbyte)Take(1)[0]; }
        public short ReadInt16() { return BinaryPrimitives.ReadInt16LittleEndian(Take(2)); }
        public ushort ReadUInt16() { return BinaryPrimitives.ReadUInt16LittleEndian(Take(2)); }
        public int ReadInt32() { return BinaryPrimitives.ReadInt32LittleEndian(Take(4)); }
        public uint ReadUInt32() { return BinaryPrimitives.ReadUInt32LittleEndian(Take(4)); }
        public long ReadInt64() { return BinaryPrimitives.ReadInt64LittleEndian(Take(8)); }
        public ulong ReadUInt64() { return BinaryPrimitives.ReadUInt64LittleEndian(Take(8)); }

        /// <summary>Copies len unread bytes into value; false when fewer are left.</summary>
        public bool Read(byte[] value, uint len)
        {
            if (writePos_ - readPos_ < len || value.Length < len)
            {
                return false;
            }
            Take((int)len).CopyTo(value);
            return true;
        }

        private T[] ReadArray<T>(uint n, Func<T> read)
        {
            T[] values = new T[n];
            for (uint i = 0; i < n; i++)
            {
                values[i] = read();
            }
            return values;
        }

        public bool[] ReadBoolArray(uint n) { return ReadArray(n, () => ReadUInt8() != 0); }
        public sbyte[] ReadInt8Array(uint n) { return ReadArray(n, ReadInt8); }
        public short[] ReadInt16Array(uint n) { return ReadArray(n, ReadInt16); }
        public ushort[] ReadUInt16Array(uint n) { return ReadArray(n, ReadUInt16); }
        public int[] ReadInt32Array(uint n) { return ReadArray(n, ReadInt32); }
        public uint[] ReadUInt32Array(uint n) { return ReadArray(n, ReadUInt32); }
        public long[] ReadInt64Array(uint n) { return ReadArray(n, ReadInt64); }
        public ulong[] ReadUInt64Array(uint n) { return ReadArray(n, ReadUInt64); }
        public byte[] ReadUInt8Array(uint n) { return ReadArray(n, ReadUInt8); }

        public void Dispose()
        {
            writePos_ = readPos_ = 0;
        }
    }
}
