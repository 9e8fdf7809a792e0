/*
 * Encrypts and decrypts byte blocks with Rijndael in CBC mode, framing the plaintext as a 4-byte
 * signature, a 4-byte body length, a 32-byte SHA-256 of the body, then the body. Every Cipher
 * instance shares one static algorithm object, which each constructor reconfigures and Dispose
 * clears. Decrypt undoes the framing and throws InvalidFileException when the signature or hash
 * check fails.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// シグネチャとハッシュ付きで暗号化・復号する
/// </summary>
public class Cipher : IDisposable
{
    /// <summary>
    /// Sizes are in bits; 128 bits matches the 16-byte password and IV lengths checked in Encrypt
    /// and Decrypt.
    /// </summary>
    private const int KeySize = 128;
    private const int BlockSize = 128;
    private const int PasswordLength = 16;
    private const int IVLength = 16;

    private static byte[] signature_ = Encoding.UTF8.GetBytes("TYLC");
    private static RijndaelManaged managed_ = new RijndaelManaged();

    public Cipher()
    {
        // Zero padding can't be told apart from trailing zero data, so the body length is stored
        // in the frame to find where the body ends.
        managed_.Padding = PaddingMode.Zeros;
        managed_.Mode = CipherMode.CBC;
        managed_.KeySize = KeySize;
        managed_.BlockSize = BlockSize;
    }

    public void Dispose()
    {
        managed_.Clear();
    }

    /// <summary>
    /// シグネチャ、サイズ、ハッシュを先頭に付けて暗号化
    /// </summary>
    public byte[] Encrypt(byte[] password, byte[] iv, byte[] source)
    {
        if (password.Length != PasswordLength)
        {
            throw new ArgumentException();
        }
        if (iv.Length != IVLength)
        {
            throw new ArgumentException();
        }

        byte[] result = null;
        // Written in BitConverter's machine byte order; Decrypt reads it back the same way.
        byte[] sizeBytes = BitConverter.GetBytes(source.Length);
        var sha = SHA256.Create();
        byte[] hash = sha.ComputeHash(source);

        using (var stream = new MemoryStream())
        {
            using (var crypto = new CryptoStream(stream, managed_.CreateEncryptor(password, iv), CryptoStreamMode.Write))
            {
                crypto.Write(signature_, 0, signature_.Length);
                crypto.Write(sizeBytes, 0, sizeBytes.Length);
                crypto.Write(hash, 0, hash.Length);
                crypto.Write(source, 0, source.Length);
                // Pads the last block with zeros; e.g. a 10-byte source gives 4+4+32+10=50
                // plaintext bytes, encrypted to 64.
                crypto.FlushFinalBlock();
                result = stream.ToArray();
            }
        }
        return result;
    }

    /// <summary>
    /// 復号してシグネチャとハッシュを確認
    /// </summary>
    public byte[] Decrypt(byte[] password, byte[] iv, byte[] source)
    {
        if (password.Length != PasswordLength)
        {
            throw new ArgumentException();
        }
        if (iv.Length != IVLength)
        {
            throw new ArgumentException();
        }

        byte[] result = null;
        using (var stream = new MemoryStream(source))
        {
            using (var crypto = new CryptoStream(stream, managed_.CreateDecryptor(password, iv), CryptoStreamMode.Read))
            {
                byte[] header = new byte[4];
                // A wrong key or IV usually yields garbage here, so the signature check is
                // normally the first check to fail.
                crypto.ReadExactly(header, 0, header.Length);
                if (!signature_.SequenceEqual(header))
                {
                    throw new InvalidFileException("正しいシグネチャではない");
                }

                // Reuses the 4-byte header buffer to read the body length.
                crypto.ReadExactly(header, 0, header.Length);
                int size = BitConverter.ToInt32(header, 0);

                byte[] hash = new byte[32];
                crypto.ReadExactly(hash, 0, hash.Length);

                // Reading exactly size bytes leaves the zero padding unread; a size beyond the
                // decrypted data makes ReadExactly throw EndOfStreamException.
                byte[] body = new byte[size];
                crypto.ReadExactly(body, 0, body.Length);

                var sha = SHA256.Create();
                byte[] bodyHash = sha.ComputeHash(body);
                // The body is returned only when its hash equals the one stored in the frame.
                if (!hash.SequenceEqual(bodyHash))
                {
                    throw new InvalidFileException("ハッシュが一致しない");
                }
                result = body;
            }
        }
        return result;
    }
}
