// Stand-in for TMPro.TMP_FontAsset: a font asset and the characters it can draw.
using System.Collections.Generic;
using UnityEngine;

namespace TMPro
{
    public class TMP_FontAsset : ScriptableObject
    {
        // The characters the font holds, as the asset lists them.
        [SerializeField] string characters_ = string.Empty;

        public bool HasCharacter(char character)
        {
            return characters_.IndexOf(character) >= 0;
        }

        public bool HasCharacters(string text)
        {
            List<char> missingCharacters;
            return HasCharacters(text, out missingCharacters);
        }

        public bool HasCharacters(string text, out List<char> missingCharacters)
        {
            missingCharacters = new List<char>();
            foreach (char c in text) {
                if (!HasCharacter(c)) missingCharacters.Add(c);
            }
            return missingCharacters.Count == 0;
        }
    }
}
