namespace App.Serialization
{
	/// <summary>
	/// Indexed access to a view's serialized stream, laid out as STREAM_INDEX says: [0] object
	/// name, [1] view id, [2] compressed flag, [3] indexes of values that really are null, then
	/// the values from [4]. A delta-compressed stream leaves unchanged values null.
	/// </summary>
	internal class SyncBuffer
	{
		public object[] ci;

		public SyncBuffer(object[] data)
		{
			ci = data;
		}

		/// <summary>
		/// An empty stream of the given length; null when it could not hold the header.
		/// </summary>
		public static SyncBuffer A(int length)
		{
			if (length < (int)mun.STREAM.STREAM_INDEX.STREAM_INDEX_FIRST_VALUE)
			{
				return null;
			}
			return new SyncBuffer(new object[length]);
		}

		public object a(int index)
		{
			return ci[index];
		}

		public void A(int index, object value)
		{
			ci[index] = value;
		}

		public int b()
		{
			return ci.Length;
		}

		public void a(object isCompressed)
		{
			ci[(int)mun.STREAM.STREAM_INDEX.STREAM_INDEX_IS_COMPRESSED] = isCompressed;
		}

		public bool B()
		{
			return ci != null && ci.Length > (int)mun.STREAM.STREAM_INDEX.STREAM_INDEX_IS_COMPRESSED
				&& ci[(int)mun.STREAM.STREAM_INDEX.STREAM_INDEX_IS_COMPRESSED] is bool
				&& (bool)ci[(int)mun.STREAM.STREAM_INDEX.STREAM_INDEX_IS_COMPRESSED];
		}

		public void B(object nullIndices)
		{
			ci[(int)mun.STREAM.STREAM_INDEX.STREAM_INDEX_RESERVED] = nullIndices;
		}

		public object D()
		{
			return ci[(int)mun.STREAM.STREAM_INDEX.STREAM_INDEX_RESERVED];
		}

		public object C()
		{
			return ci[(int)mun.STREAM.STREAM_INDEX.STREAM_INDEX_NORMEREL_VIEW_ID];
		}

		public void A(object viewId)
		{
			ci[(int)mun.STREAM.STREAM_INDEX.STREAM_INDEX_NORMEREL_VIEW_ID] = viewId;
		}
	}
}
