/*
 * Flattens a value nested through arrays of any rank and List<> levels into a sequence of its leaf
 * elements of type T, tracking each element's position. The constructor links one iterator per
 * array or list level, ending in a ReferenceIterator; each walks its level and passes every
 * element to the next node, all writing into the shared indices_ at their own offset. Indices
 * reads the leaf's copy, so for List<int[,]> element [i,j] of list item k it is { k, i, j } while
 * that element is current.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class SerializedCollection<T> : IEnumerable<T>
{
	// 次の反復子.
	internal abstract class Iterator
	{
		public abstract IEnumerator Iterate ( object value, LinkedListNode<Iterator> next );
	}

	// 多次元配列反復子.
	internal class ArrayIterator : Iterator
	{
		SerializedCollection<T>	context_	= null;
		int						rank_		= 0;
		int						rankNum_	= 0;
		int[]					indices_	= null;
		/// <summary>
		/// One RangeIterator per dimension, chained so the first dimension is outermost and the
		/// last varies fastest.
		/// </summary>
		LinkedList<Iterator>	children_	= new LinkedList<Iterator>();

		internal ArrayIterator( SerializedCollection<T> context, Type type, int rank )
		{
			context_	= context;
			rank_		= rank;
			rankNum_	= type.GetArrayRank();
			indices_	= new int[ rankNum_ ];

			var rankIterator = from i in Enumerable.Range( 0, rankNum_ ) select i;
			foreach ( var i in rankIterator )
			{
				children_.AddLast ( new RangeIterator( this, i ) );
			}
		}

		// 子反復子.
		private class RangeIterator : Iterator
		{
			private ArrayIterator	context_	= null;
			private int				rank_		= 0;

			public RangeIterator( ArrayIterator context, int rank )
			{
				context_ = context;
				rank_ = rank;
			}

			public override IEnumerator Iterate( object value, LinkedListNode<Iterator> next )
			{
				Array	array	= value as Array;
				int		length	= array.GetLength ( rank_ );

				var rangeIterator = from i in Enumerable.Range( 0, length ) select i;
				foreach ( var i in rangeIterator )
				{
					// Writing the index before recursing means indices_ holds the full tuple when
					// the innermost dimension yields.
					context_.indices_[ rank_ ] = i;
					if ( null != next )
					{
						var enumrator = next.Value.Iterate ( value, next.Next );
						while ( enumrator.MoveNext () )
						{
							yield return null;
						}
					}
					else
					{
						yield return null;
					}
				}
			}
		}

		public override IEnumerator Iterate( object value, LinkedListNode<Iterator> next )
		{
			Array array					= value as Array;
			// Each step of the range chain stands for one complete index tuple in row-major order;
			// an empty dimension yields no steps and skips the array.
			IEnumerator childEnumerator	= children_.First.Value.Iterate ( value, children_.First.Next );
			while ( childEnumerator.MoveNext () )
			{
				// 添字情報を保存
				for ( int i = 0; i < rankNum_; ++i )
				{
					// rank_ is this array's offset in the shared indices, after the positions of
					// any enclosing levels.
					context_.indices_[ i + rank_ ] = indices_[ i ];
				}

				var	nextEnumerator = next.Value.Iterate ( array.GetValue ( indices_ ), next.Next  );
				while ( nextEnumerator.MoveNext () )
				{
					yield return nextEnumerator.Current;
				}
			}
		}
	}

	// リスト反復子.
	internal class ListIterator : Iterator
	{
		SerializedCollection<T>	context_		= null;
		int						rank_			= 0;

		internal ListIterator( SerializedCollection<T> context, int rank )
		{
			context_		= context;
			rank_			= rank;
		}

		public override IEnumerator Iterate( object value, LinkedListNode<Iterator> next )
		{
			IList list = value as IList;
			int count = 0;
			foreach ( object element in list )
			{
				context_.indices_[ rank_ ] = count++;

				var nextEnumerator = next.Value.Iterate( element, next.Next );
				while ( nextEnumerator.MoveNext () )
				{
					yield return nextEnumerator.Current;
				}
			}
		}
	}

	// 参照反復子.
	internal class ReferenceIterator : Iterator
	{
		SerializedCollection<T>		context_ = null;
		public int[] Indices { get; private set; }
		public T Value { get; private set; }

		public ReferenceIterator( SerializedCollection<T> context )
		{
			this.context_ = context;
			// Cloning gives Indices the same length as the shared array, which must be allocated
			// before the chain is built.
			Indices = (int[])context_.indices_.Clone ();
		}

		public override IEnumerator Iterate( object value, LinkedListNode<Iterator> node )
		{
			Value = (T)value;
			// Copies into the same Indices array each time, so a caller keeping positions must
			// copy them before advancing.
			context_.indices_.CopyTo ( Indices, 0 );
			yield return value;
		}
	}

	object										collection_ = null;
	int[]										indices_	= null;
	LinkedList<Iterator>						iterator_	= null;

	ReferenceIterator							reference_	= null;

	public SerializedCollection ( object value )
	{
		collection_ = value;
		if ( null != collection_ )
		{
			var pair	= collection_.GetType().GetArrayRankAndElement ();
			// Sized by the total count of index positions over all array ranks and list levels; a
			// plain non-collection value gets zero and is yielded once.
			indices_	= new int[ pair.First ];
			iterator_	= new LinkedList<Iterator> ();
			BuildIterator( collection_.GetType (), 0 );
		}
	}

	public int[] Indices
	{
		get
		{
			return reference_.Indices;
		}
	}

	public IEnumerator<T> GetEnumerator()
	{
		if( null != collection_ )
		{
			var	iterator		= iterator_.First.Value.Iterate( collection_, iterator_.First.Next );
			while ( iterator.MoveNext () )
			{
				yield return (T)iterator.Current;
			}
		}
	}

	/*--------------------------------------------
	 * 反復を作る.
	 * -------------------------------------------*/
	private void BuildIterator( Type type, int rank )
	{
		// 配列か.
		if ( type.IsArray )
		{
			iterator_.AddLast( new ArrayIterator( this, type, rank ) );
			BuildIterator ( type.GetElementType (), rank + type.GetArrayRank() );
		}
		// リストか.
		else if ( type.IsGenericType && ( type.GetGenericTypeDefinition () == typeof( List<> ) ) )
		{
			iterator_.AddLast( new ListIterator( this, rank ) );
			BuildIterator ( type.GetGenericArguments ()[ 0 ], rank + 1 );
		}
		else
		{
			this.reference_ = new ReferenceIterator ( this );
			iterator_.AddLast( this.reference_ );
		}
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}
}
