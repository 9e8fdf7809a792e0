/*
 * Two IStreamingAssetFile implementations. The Windows one opens a FileStream in its constructor
 * and reads synchronously, so IsDone is true. The Android one reads through WWW, and Bytes and
 * Text return null until the request is done, so callers must poll IsDone.
 */
using UnityEngine;
using URandom = UnityEngine.Random;
using System.IO;
using System.Xml.Serialization;
using System;

namespace starling{
	public class StreamingAssetWindows : IStreamingAssetFile
	{
		FileStream stream_;

		public StreamingAssetWindows(string path){
			stream_ = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.Read);
		}
		public void Dispose() {if(stream_!=null)stream_.Dispose();}

		public byte[] Bytes {
			get{
				// Disposing the reader also closes stream_, so only one read through Bytes or Text
				// is possible.
				using(var binaryReader = new BinaryReader(stream_)){
					return binaryReader.ReadBytes((int)binaryReader.BaseStream.Length);
				}
			}
		}
		public bool IsDone{get{return true;}}
		public string Text{get{
				using(var reader = new StreamReader(stream_)){
					return reader.ReadToEnd();
				}
			}}
	}
}

namespace starling{
	public class StreamingAssetAndroid : IStreamingAssetFile
	{
		WWW www;

		public StreamingAssetAndroid(string path){
			www = new WWW(path);
		}
		public void Dispose() {if(www!=null)www.Dispose();}

		public byte[] Bytes {get{return IsDone?www.bytes:null; }}
		public bool IsDone{get{return www.isDone;}}
		public string Text{get{return IsDone?www.text:null;}}
	}
}
