/*
 * Ordered edge list that yields its edges in reverse order, last given first.
 */
using System.Collections.Generic;

namespace Jallavik.AutoMaton.FrontEnd
{

  public sealed class Translation : IEnumerable<Edge>
  {
    private Edge[] value_ = new Edge[0];

    public Translation(params Edge[] value)
    {
      value_ = value;
      // Example: Translation(a, b, c) stores and yields c, b, a.
      System.Array.Reverse(value_);
    }

    public IEnumerator<Edge> GetEnumerator()
    {
      foreach (var element in value_)
        yield return element;
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
      return GetEnumerator();
    }
  }

}
