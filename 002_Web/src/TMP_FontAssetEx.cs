/*
 * Strips characters the font asset lacks, returning the text unchanged when every character is
 * present.
 */
using TMPro;
using UnityEngine;
using System.Collections.Generic;

public static class TMP_FontAssetEx
{
    public static string RemoveNotFoundCharacters(this TMP_FontAsset self, string text)
    {
        List<char> notFoundList;
        if (self.HasCharacters(text, out notFoundList))
        {
            return text;
        }
        // Walks backward so each Remove leaves the indices still to be checked unshifted.
        for (int i = text.Length - 1; i >= 0; --i)
        {
            var c = text.Substring(i, 1);
            if (!self.HasCharacters(text.Substring(i, 1), out notFoundList))
            {
                text = text.Remove(i, 1);
            }
        }
        return text;
    }
}
