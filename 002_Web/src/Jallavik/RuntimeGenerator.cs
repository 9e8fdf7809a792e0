/*
 * Creates instances of a type chosen at runtime by compiling a call to one of its public
 * constructors into a delegate and caching it, so repeated creations skip reflection. Each
 * createInstance overload, for zero to three arguments, keys the cache on the target type plus its
 * generic argument types, builds the delegate through the matching createFunc on a miss and
 * invokes it.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;

namespace Jallavik
{
	public class RuntimeGenerator
	{
		/*--------------------------------------------
		 * キャッシュキー.
		 * -------------------------------------------*/
		internal class Key : IEquatable<Key>
		{
			private Type	target_;
			private Type[]	args_;

			public Key ( Type target, params Type[] args )
			{
				this.target_	= target;
				this.args_		= args;
			}

			public override bool Equals( object other )
			{
				return other != null ? Equals ( other as Key ) : false;
			}

			/// <summary>
			/// Equal only when the target and each argument type match position by position, so
			/// (Foo, int, string) differs from (Foo, string, int).
			/// </summary>
			public bool Equals( Key other )
			{
				bool b = false;
				if ( target_ == other.target_ )
				{
					int length = args_.Length;
					if ( length == other.args_.Length )
					{
						for ( int i = 0; i < length; ++i )
						{
							if ( args_[ i ] != other.args_[ i ] )
							{
								return false;
							}
						}
						b = true;
					}
				}

				return b;
			}

			public override int GetHashCode()
			{
				// XOR ignores order, so swapped argument types share a hash and are told apart by
				// Equals.
				var hashCode = target_.GetHashCode();
				foreach ( var type in args_ )
				{
					hashCode ^= type.GetHashCode();
				}

				return hashCode;
			}
		}

		/// <summary>
		/// Each value is a Func of the arity its key implies, stored as object and cast back by the
		/// matching createInstance.
		/// </summary>
		private Dictionary<Key, object>	chache_	= new Dictionary<Key, object>();

		public RuntimeGenerator()
		{}

		private Func<object> createFunc ( Type target )
		{
			var types	= new Type[ 0 ];
			// Asks for a public instance constructor taking exactly these parameter types; with an
			// empty array that is the parameterless one.
			var ci		= target.GetConstructor ( BindingFlags.Instance | BindingFlags.Public, Type.DefaultBinder, types, null );
			int n		= 0;
			var args	= Array.ConvertAll ( types, (type) => Expression.Parameter ( type, "a" + n ) );
			var lambda	= Expression.Lambda<Func<object>> ( Expression.New ( ci, args ), args );
			return lambda.Compile();
		}

		public object createInstance ( Type target )
		{
			// A miss compiles and stores the delegate; later calls with the same target reuse it.
			var	key		= new Key ( target );
			object func = null;
			if ( false == chache_.TryGetValue( key, out func ) )
			{
				func = createFunc ( target );
				chache_.Add(key, func);
			}

			return ( func as Func<object> )();
		}
		private Func<A0, object> createFunc<A0>( Type target )
		{
			var types	= new Type[] { typeof( A0 ) };
			var ci		= target.GetConstructor( BindingFlags.Instance | BindingFlags.Public, Type.DefaultBinder, types, null );
			int n		= 0;
			var args	= Array.ConvertAll( types, (type) => Expression.Parameter( type, "a" + n ) );
			var lambda	= Expression.Lambda<Func<A0, object>>( Expression.New( ci, args ), args );
			return lambda.Compile();
		}

		public object createInstance<A0>( Type target, A0 a0 )
		{
			// The key uses the static type A0, not the runtime type of a0: passing a string
			// through an object-typed variable looks for a constructor taking object.
			var	key		= new Key ( target, typeof( A0 ) );
			object func = null;
			if ( false == chache_.TryGetValue( key, out func ) )
			{
				func = createFunc<A0>( target );
				chache_.Add(key, func);
			}

			return ( func as Func<A0, object> )( a0 );
		}

		private Func<A0, A1, object> createFunc<A0, A1>( Type target )
		{
			var types	= new Type[] { typeof( A0 ), typeof( A1 ) };
			// Parameter order follows A0, A1, so the constructor must take them in that order.
			var ci		= target.GetConstructor( BindingFlags.Instance | BindingFlags.Public, Type.DefaultBinder, types, null );
			int n		= 0;
			var args	= Array.ConvertAll( types, (type) => Expression.Parameter( type, "a" + n ) );
			var lambda	= Expression.Lambda<Func<A0, A1, object>>( Expression.New( ci, args ), args );
			return lambda.Compile();
		}

		public object createInstance<A0, A1>( Type target, A0 a0, A1 a1 )
		{
			var	key		= new Key ( target, typeof( A0 ), typeof( A1 ) );
			object func = null;
			if ( false == chache_.TryGetValue( key, out func ) )
			{
				func = createFunc<A0, A1>( target );
				chache_.Add(key, func);
			}

			return ( func as Func<A0, A1, object> )( a0, a1 );
		}

		private Func<A0, A1, A2, object> createFunc<A0, A1, A2>( Type target )
		{
			var types	= new Type[] { typeof( A0 ), typeof( A1 ), typeof( A2 ) };
			var ci		= target.GetConstructor( BindingFlags.Instance | BindingFlags.Public, Type.DefaultBinder, types, null );
			int n		= 0;
			var args	= Array.ConvertAll( types, (type) => Expression.Parameter( type, "a" + n ) );
			var lambda	= Expression.Lambda<Func<A0, A1, A2, object>>( Expression.New( ci, args ), args );
			return lambda.Compile();
		}

		public object createInstance<A0, A1, A2>( Type target, A0 a0, A1 a1 , A2 a2 )
		{
			var	key		= new Key ( target, typeof( A0 ), typeof( A1 ), typeof( A2 ) );
			object func = null;
			if ( false == chache_.TryGetValue( key, out func ) )
			{
				func = createFunc<A0, A1, A2>( target );
				chache_.Add(key, func);
			}

			return ( func as Func<A0, A1, A2, object> )( a0, a1, a2 );
		}
	}
}
