/*
 * Builds a Texture2D from PNG data given either as a file path read through WWW or as bytes. It
 * sizes the texture from the header, then LoadImage decodes the whole data.
 */
using UnityEngine;

public class TextureLoader {
	private static byte[] ReadPngFile(string path) {
        var www = new WWW(path);

        while (!www.isDone) {}

        return www.bytes;
	}

	public static Texture2D ReadPng(string path) {
        var binary = ReadPngFile(path);
        if (binary == null || binary.Length < 24) {
            return null;
        }
		
        // Width and height are the big-endian 32-bit IHDR values at bytes 16 to 23, which the
        // 24-byte minimum guarantees exist; bytes 00 00 01 00 give 256.
        var pos = 16;
		var width = 0;
		for (var i = 0; i < 4; ++i) {
			width = width * 256 + binary[pos++];
		}

		var height = 0;
		for (var i = 0; i < 4; ++i) {
			height = height * 256 + binary[pos++];
		}

		var texture = new Texture2D(width, height);
		texture.LoadImage(binary);

        return texture;
	}

	public static Texture2D ReadPng(byte[] binary) {
        if (binary == null || binary.Length < 24) {
            return null;
        }

		var pos = 16;
		var width = 0;
		for (var i = 0; i < 4; ++i) {
			width = width * 256 + binary[pos++];
		}

		var height = 0;
		for (var i = 0; i < 4; ++i) {
			height = height * 256 + binary[pos++];
		}

		var texture = new Texture2D(width, height);
		texture.LoadImage(binary);

        return texture;
	}
}
