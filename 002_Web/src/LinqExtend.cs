using System.Collections.Generic;
using System.Linq;

public static class LinqExtend
{
    /// <summary>
    /// Returns the index where target starts inside sources, or -1 when it is not found.
    /// </summary>
    public static int IndexOf<T>(this IEnumerable<T> sources, IEnumerable<T> target)
        where T : System.IEquatable<T>
    {
        int returnIndex = -1;
        int matchNum = target.Count();

        // Targets of zero or one element always give -1.
        if (matchNum > 1)
        {
            int matchIndex = 0;

            foreach (int index in Enumerable.Range(0, sources.Count()))
            {
                if (target.ElementAt(matchIndex).Equals(sources.ElementAt(index)))
                {
                    if (matchNum <= ++matchIndex)
                    {
                        // Turns the index of the last matching element into the start index; for
                        // example a match ending at 5 with length 3 gives 3.
                        returnIndex = index - (matchNum - 1);
                        break;
                    }
                }
                else
                {
                    matchIndex = 0;
                }
            }
        }

        return returnIndex;
    }
}
