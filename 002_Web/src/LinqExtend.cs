/*
 * Finds the first position at which target occurs as a contiguous run inside sources, or returns
 * -1 if it does not occur. Only targets with two or more elements are searched, so an empty or
 * single-element target always gives -1.
 */
using System.Collections.Generic;
using System.Linq;

public static class LinqExtend
{
    public static int IndexOf<T>(this IEnumerable<T> sources, IEnumerable<T> target)
        where T : System.IEquatable<T>
    {
        int returnIndex = -1;
        int matchNum = target.Count();

        if (matchNum > 1)
        {
            int matchIndex = 0;

            // Count and ElementAt may walk the sequence again at each step.
            for (int index = 0; index < sources.Count(); ++index)
            {
                if (target.ElementAt(matchIndex).Equals(sources.ElementAt(index)))
                {
                    if (matchNum <= ++matchIndex)
                    {
                        // The end index is converted back to the start of the run. Example: target
                        // [b, c] in [a, b, c] completes at index 2, so the result is 2 - 1 = 1.
                        returnIndex = index - (matchNum - 1);
                        break;
                    }
                }
                else
                {
                    // Goes on from the element after the failed partial match's start.
                    index -= matchIndex;
                    matchIndex = 0;
                }
            }
        }

        return returnIndex;
    }
}
