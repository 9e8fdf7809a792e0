/*
 * Plain holder for one edge: source, event and destination types, plus an action and a guard kept
 * as untyped objects.
 */
namespace Jallavik.AutoMaton.FrontEnd
{

	public class Edge
	{
		public System.Type source_;
		public System.Type event_;
		public System.Type destination_;
		public object action_;
		public object guard_;

		/// <summary>
		/// Protected, so edges are made through derived typed builders.
		/// </summary>
		protected Edge(System.Type src, System.Type evt, System.Type dst)
		{
			source_ = src;
			event_ = evt;
			destination_ = dst;
		}
	}

}
