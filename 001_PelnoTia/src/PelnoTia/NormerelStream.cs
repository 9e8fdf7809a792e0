using System;
using System.Collections.Generic;

namespace PelnoTia
{
	/// <summary>
	/// A view's serialized values: the writing side enqueues, the reading side dequeues in the
	/// same order from m_currentItemIndex.
	/// </summary>
	public class NormerelStream : IDisposable
	{
		private readonly List<object> items;

		public readonly bool isWriting;

		public int m_currentItemIndex;

		public NormerelStream(bool writing, object[] data)
		{
			isWriting = writing;
			items = data == null ? new List<object>() : new List<object>(data);
		}

		public int Count
		{
			get { return items.Count; }
		}

		public void Enqueue(object value)
		{
			items.Add(value);
		}

		/// <summary>
		/// Null once every item has been read.
		/// </summary>
		public object Dequeue()
		{
			return m_currentItemIndex < items.Count ? items[m_currentItemIndex++] : null;
		}

		public object[] ToArray()
		{
			return items.ToArray();
		}

		public void Dispose()
		{
			items.Clear();
		}
	}
}
