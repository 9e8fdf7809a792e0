/*
 * Holds one string and moves it through an mrs.Buffer, where Pack and Unpack must agree on the
 * same order: length first, then bytes.
 */
using System.Text;

namespace mun.STREAM
{
    /// <summary>
    /// A string field. Layout: the UTF-8 byte count as UInt16, then the bytes.
    /// </summary>
    class Text
    {
        public string text;

        public Text()
        {
            text = string.Empty;
        }

        public Text(string _text)
        {
            text = _text ?? string.Empty;
        }

        public Text(ref Text rRef)
        {
            text = rRef.text;
        }

        public bool Pack(ref mrs.Buffer buffer)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text ?? string.Empty);
            // The length prefix is a UInt16, so more than 65535 UTF-8 bytes cannot be written,
            // e.g. 70000 ASCII characters.
            if (bytes.Length > ushort.MaxValue)
                return false;

            if (!buffer.WriteUInt16((ushort)bytes.Length))
                return false;

            return buffer.Write(bytes);
        }

        public bool Unpack(ref mrs.Buffer buffer)
        {
            ushort length = buffer.ReadUInt16();
            byte[] bytes = new byte[length];
            // A failed read returns before the assignment below, so text keeps its earlier value.
            if (!buffer.Read(bytes, length))
                return false;

            text = Encoding.UTF8.GetString(bytes);
            return true;
        }
    }
}
