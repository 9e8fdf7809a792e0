// Stand-in for TMPro.TextAlignmentOptions: a text's horizontal and vertical alignment, as flags of both.
namespace TMPro
{
    public enum TextAlignmentOptions
    {
        TopLeft = 257,
        Left = 513,
        Right = 516,
        Midline = 4098
    }
}
