/// <summary>
/// Mutable box holding a T in V; the implicit conversion to T and the RefEx extensions treat a null
/// box as default(T) on read and do nothing on write.
/// </summary>
public class Ref<T> {


	public Ref( T seed ) {
		V = seed;
	}

	public Ref() {}



	public T V { get; set; }



	// キャスト
	public static implicit operator T( Ref<T> self ) {
		return self.Get();
	}


}


public static class RefEx {


	public static void Set<T>( this Ref<T> self, T v ) {
		if ( self == null ) {
			return;
		}

		self.V = v;
	}


	public static T Get<T>( this Ref<T> self ) {
		if ( self == null ) {
			return default(T);
		}

		return self.V;
	}


}
