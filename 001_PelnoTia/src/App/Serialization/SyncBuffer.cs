namespace App.Serialization
{
	/// <summary>
	/// Indexed access to a view's serialized stream, laid out as STREAM_INDEX says: [0] object
	/// name, [1] view id, [2] compressed flag, [3] indexes of values that really are null, then
	/// the values from [4]. A delta-compressed stream leaves unchanged values null.
	/// </summary>
	internal class SyncBuffer
	{
		public object[] stream;

		public SyncBuffer(object[] data)
		{
			stream = data;
		}

		/// <summary>
		/// An empty stream of the given length; null when it could not hold the header.
		/// </summary>
		public static SyncBuffer Create(int length)
		{
			if (length < (int)mun.STREAM.STREAM_INDEX.STREAM_INDEX_FIRST_VALUE)
			{
				return null;
			}
			return new SyncBuffer(new object[length]);
		}

		public object GetValue(int index)
		{
			return stream[index];
		}

		public void SetValue(int index, object value)
		{
			stream[index] = value;
		}

		public int GetLength()
		{
			return stream.Length;
		}

		public void SetCompressed(object isCompressed)
		{
			stream[(int)mun.STREAM.STREAM_INDEX.STREAM_INDEX_IS_COMPRESSED] = isCompressed;
		}

		public bool IsCompressed()
		{
			return stream != null && stream.Length > (int)mun.STREAM.STREAM_INDEX.STREAM_INDEX_IS_COMPRESSED
				&& stream[(int)mun.STREAM.STREAM_INDEX.STREAM_INDEX_IS_COMPRESSED] is bool
				&& (bool)stream[(int)mun.STREAM.STREAM_INDEX.STREAM_INDEX_IS_COMPRESSED];
		}

		public void SetNullIndices(object nullIndices)
		{
			stream[(int)mun.STREAM.STREAM_INDEX.STREAM_INDEX_RESERVED] = nullIndices;
		}

		public object GetNullIndices()
		{
			return stream[(int)mun.STREAM.STREAM_INDEX.STREAM_INDEX_RESERVED];
		}

		public object GetViewId()
		{
			return stream[(int)mun.STREAM.STREAM_INDEX.STREAM_INDEX_NORMEREL_VIEW_ID];
		}

		public void SetViewId(object viewId)
		{
			stream[(int)mun.STREAM.STREAM_INDEX.STREAM_INDEX_NORMEREL_VIEW_ID] = viewId;
		}
	}
}
