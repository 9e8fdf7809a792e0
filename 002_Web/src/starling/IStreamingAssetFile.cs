/*
 * Disposable streaming-asset file handle exposing completion status and contents as text or bytes.
 */
using System;

namespace starling
{
	public interface IStreamingAssetFile : IDisposable
	{
		bool IsDone { get; }
		string Text { get; }
		byte[] Bytes { get; }
	}
}
