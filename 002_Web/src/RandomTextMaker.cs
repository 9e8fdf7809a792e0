/*
 * Builds random strings from 62 letters and digits, or 66 with the four symbols, drawing from one
 * shared generator.
 */
using System.Text;

/// <summary>
/// ランダムな文字列を作る(ノンスなど)
/// </summary>
public class RandomTextMaker
{
    const string alphanumerics_ = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";
    const string symbols_ = "-._~";

    static readonly System.Random random_ = new System.Random();

    readonly string letters_;

    /// <param name="useSymbols">true: URL-safe symbols are drawn as well as letters and digits.</param>
    public RandomTextMaker(bool useSymbols)
    {
        letters_ = useSymbols ? alphanumerics_ + symbols_ : alphanumerics_;
    }

    public string Make(int length)
    {
        var builder = new StringBuilder(length);
        // The generator is static and System.Random is not thread-safe, so the draws are locked.
        lock (random_)
        {
            for (int i = 0; i < length; ++i)
            {
                builder.Append(letters_[random_.Next(letters_.Length)]);
            }
        }
        // A length of 0 gives an empty string.
        return builder.ToString();
    }
}
