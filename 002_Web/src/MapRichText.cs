/*
 * Splits text carrying size, color, b and i tags into plain text plus tag spans indexed in that
 * plain text, so partial substrings can be re-wrapped in their tags. The constructor finds opening
 * and closing tags with regexes and pairs each opening tag with the first later closing tag of the
 * same type. It converts both positions to plain-text indices by subtracting the lengths of the
 * tags before them, then strips every tag into ParseText. SubString cuts ParseText and reinserts a
 * header and a closing tag for each span that starts inside the cut, offsetting for the text
 * inserted before it.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

public class MapRichText
{
    /// <summary>
    /// Order matches TextTag.Type, so an enum value casts directly to its tag name. GetTagType's
    /// substring test also relies on this order.
    /// </summary>
    private static readonly string[] TagNames = { "size", "color", "b", "i" };

    private struct TextTag
    {
        public enum Type
        {
            Size,
            Color,
            Bold,
            Italic,
        }

        public int startIndex_;
        public int endIndex_;
        public Type type_;
        public string addValue_;
    }

    private List<TextTag> textTagList_ = new List<TextTag>();

    public MapRichText (string text)
    {
		RawText = text;

        // Null or empty text has no tags, and ParseText is left equal to the input.
        if (text.IsNullOrEmpty())
        {
            ParseText = text;
            return;
        }

        // An opening tag is any angle-bracketed run without a '/'. A closing tag starts with "</".
        var startTagReg = new Regex(@"<[^/>]*>");
        var startMatchCol = startTagReg.Matches(text);

        var endTagReg = new Regex(@"<[/][^>]*>");
        var endMatchCol = endTagReg.Matches(text).Cast<Match>();

        int totalTagLength = 0;

        foreach (Match startMatch in startMatchCol)
        {
            var tag = new TextTag();

            tag.type_ = GetTagType(startMatch.Value);

            //同じタグが来なくなるまでそのタグのendを探す
            var endMatch = endMatchCol.Where(
                (m) => (GetTagType(m.Value) == tag.type_
                && m.Index > startMatch.Index)).First();

            // Total length of closing tags before this opening tag. totalTagLength holds the
            // opening tags already processed, which all come earlier in the text.
            var length = endMatchCol.Sum(
                (m) => m.Index < startMatch.Index ? m.Length : 0);

            // Total length of every opening and closing tag before the matched end tag, which
            // turns its raw index into a plain-text index.
            var endLength = startMatchCol.Cast<Match>().Sum(
                (m) => m.Index < endMatch.Index ? m.Length : 0)
                + endMatchCol.Sum((m) => m.Index < endMatch.Index ? m.Length : 0);

            // Plain-text positions come from subtracting the lengths of all tags before the match.
            // For "<b>ab</b>", start is 0 and end is 5 - 3 = 2.
            tag.startIndex_ = startMatch.Index - totalTagLength - length;
            tag.endIndex_ = endMatch.Index - endLength; 


            if (tag.type_ == TextTag.Type.Size
                || tag.type_ == TextTag.Type.Color)
            {
                // The value keeps the '=' and drops the trailing '>'. For "<color=red>", eqIndex
                // is 6 and Substring(6, 11 - 6 - 1) is "=red", so the header rebuilds as
                // "<color=red>".
                var eqIndex = startMatch.Value.IndexOf('=');
                var addValue = startMatch.Value.Substring(eqIndex, startMatch.Value.Length - eqIndex - 1);
                tag.addValue_ = addValue.Replace(" ", string.Empty).Trim();
            }

            this.textTagList_.Add(tag);

            totalTagLength = totalTagLength + startMatch.Length;
        }

        var tagReg = new Regex(@"<[^>]*>");
        this.ParseText = tagReg.Replace(text, string.Empty);
    }

    public string RawText { get; private set; }
    public string ParseText { get; private set; }

    public char this[int index]
    {
        get { return this.ParseText[index]; }
    }

    public int Length
    {
        get
        {
            return this.ParseText.IsNullOrEmpty() ? 0 : this.ParseText.Length;
        }
    }

    public string SubString(int startOffset, int length)
    {
        var res = this.ParseText.Substring(startOffset, length);
        if (this.textTagList_.Count <= 0)
        {
            return res;
        }

        var totalAdd = 0;
        var feet = new List<KeyValuePair<int, int>>();

        foreach (var tag in textTagList_)
        {
            // Only spans whose start lies inside the slice get tags. A span that opened before
            // startOffset gets no header.
            if (startOffset <= tag.startIndex_ 
                && startOffset + length > tag.startIndex_)
            {
                var header = string.Format("<{0}{1}>", TagNames[(int)tag.type_], tag.addValue_);
                // Insert position is the span start within the slice, plus all headers inserted so
                // far, plus closing tags already placed at or before that start.
                res = res.Insert(tag.startIndex_ - startOffset + totalAdd + feet.Where(f => f.Key <= tag.startIndex_).Sum(f => f.Value), header);

                var foot = string.Format("</{0}>", TagNames[(int)tag.type_]);
                // The closing tag goes at the span's end or the slice's end, whichever comes
                // first, so every inserted header is closed.
                var actualEndPos = Mathf.Min(startOffset + length, tag.endIndex_);
                res = res.Insert(actualEndPos - startOffset + header.Length + totalAdd + feet.Where(f => f.Key < actualEndPos).Sum(f => f.Value), foot);
                // Later tag positions shift by the headers inserted so far and by the ends closed
                // before them; an outer tag's end still lies after its inner tags.
                totalAdd = totalAdd + header.Length;
                feet.Add(new KeyValuePair<int, int>(actualEndPos, foot.Length));
            }
        }

        return res;
    }

    /// <summary>
    /// Returns the first tag name found anywhere in the tag text, and falls back to Bold. "size"
    /// contains 'i', so it must be tested before "i".
    /// </summary>
    private TextTag.Type GetTagType(string text)
    {
        foreach (var cr in TagNames.Select((v, i) => new { v, i }))
        {
            if (text.IndexOf(cr.v) >= 0) return (TextTag.Type)cr.i;
        }

        return TextTag.Type.Bold;
    }

}
