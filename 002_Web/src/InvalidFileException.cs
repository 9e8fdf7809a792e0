/*
 * Exception that Cipher.Decrypt throws when the signature or the body hash does not match.
 */
using System;

/// <summary>
/// 正しいプロトコルではないファイルを扱うと発生
/// </summary>
public class InvalidFileException : Exception
{
    public InvalidFileException()
    {
    }

    public InvalidFileException(string message) : base(message)
    {
    }
}
