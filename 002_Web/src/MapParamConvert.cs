/*
 * Converts objects to JSON with Unity's JsonUtility, encodes them as UTF-16 and BZip2-compresses
 * the result, and also runs that chain in reverse. The length passed alongside the bytes is the
 * uncompressed UTF-16 byte count, so callers must keep it with the compressed array to decode it.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;

public static class MapParamConvert
{
	public static void ParamToBytes<T>(T param, out byte[] dest, out int length)
	{
		if (param == null)
		{
			dest = null;
			length = 0;
			return;
		}

		var jsonStr = JsonUtility.ToJson(param);

		var memoryStream = new MemoryStream();
		var zipStream = new ICSharpCode.SharpZipLib.BZip2.BZip2OutputStream(memoryStream);

		var encoded = Encoding.Unicode.GetBytes(jsonStr);
		zipStream.Write(encoded, 0, encoded.Length);

		zipStream.Close();

		dest = memoryStream.ToArray();
		// Records the pre-compression byte count, not dest.Length, because Bytes2Json sizes its
		// output buffer from it.
		length = encoded.Length;

		memoryStream.Close();
	}

	public static T BytesToParam<T>(byte[] source, int length)
	{
		var str = Bytes2Json(source, length);
		var cur = JsonUtility.FromJson<T>(str);
		return cur;
	}

	public static T BytesToParamOrDefault<T>(byte[] source, int length)
	{
		// A null array or zero length means nothing was stored, so the type's default is returned
		// instead of decompressing.
		if (source == null || length == 0)
		{
			return default(T);
		}
		return BytesToParam<T>(source, length);
	}

	public static object BytesToParam(byte[] source, int length, Type type)
	{
		var str = Bytes2Json(source, length);
		var cur = JsonUtility.FromJson(str, type);
		return cur;
	}

	public static object BytesToParamOrDefault(byte[] source, int length, Type type)
	{
		if (source == null || length == 0)
		{
			return type.GetDefalutValue();
		}
		return BytesToParam(source, length, type);
	}


	private static string Bytes2Json(byte[] source, int length)
	{
		var dest = new byte[length];

		var memoryStream = new MemoryStream(source);
		var zipStream = new ICSharpCode.SharpZipLib.BZip2.BZip2InputStream(memoryStream);

		// Reads once into a buffer of exactly the recorded uncompressed length.
		zipStream.Read(dest, 0, dest.Length);

		zipStream.Close();

		memoryStream.Close();

		return Encoding.Unicode.GetString(dest, 0, length);
	}
}
