/*
 * Packs Location records into a flat byte array and unpacks them again, writing latitude then
 * longitude for each record with BinaryWriter and reading them back as two doubles in the same
 * order. Marshal.SizeOf(Location) sets the stream capacity when writing and the record count when
 * reading, so both directions assume that size per record.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.IO;

public static class BitConverterEx
{
    public static byte[] GetBytes(IList<Location> locations)
    {
        // The size only presizes the stream; the output length comes from what the writer actually
        // writes.
        var recSize = Marshal.SizeOf(typeof(Location));
        using (var stream = new MemoryStream(locations.Count * recSize))
        {
            var writer = new BinaryWriter(stream);
            foreach (var loc in locations)
            {
                writer.Write(loc.latitude_);
                writer.Write(loc.longitude_);
            }

            return stream.ToArray();
        }
    }

    /// <summary>
    /// Count() walks the sequence once for sizing before the foreach walks it again.
    /// </summary>
    public static byte[] GetBytes(IEnumerable<Location> locations)
    {
        var recSize = Marshal.SizeOf(typeof(Location));
        using (var stream = new MemoryStream(locations.Count() * recSize))
        {
            var writer = new BinaryWriter(stream);
            foreach (var loc in locations)
            {
                writer.Write(loc.latitude_);
                writer.Write(loc.longitude_);
            }

            return stream.ToArray();
        }
    }

    public static Location[] LocationsFromBytes(this byte[] bytes)
    {
        var recSize = Marshal.SizeOf(typeof(Location));
        // Integer division drops a trailing partial record; e.g. with a 16-byte record, 40 bytes
        // give 2 locations and 8 bytes unread.
        var ary = new Location[bytes.Length / recSize];

        using (var stream = new MemoryStream(bytes))
        {
            var reader = new BinaryReader(stream);
            for (var i = 0; i < ary.Length; ++i)
            {
                // The two reads run left to right, so the first double read is passed as the first
                // constructor argument.
                ary[i] = new Location(reader.ReadDouble(), reader.ReadDouble());
            }

            return ary;
        }
    }
}
