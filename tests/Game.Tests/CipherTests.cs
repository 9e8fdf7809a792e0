/*
 * Encrypts a 300000-byte body with a 16-byte key and IV and checks that decrypting returns it
 * unchanged. It also checks that decrypting with the key and IV swapped throws
 * InvalidFileException.
 */
using System;
using System.Linq;
using Xunit;

public class CipherTests
{
    [Fact]
    public void LargeBodyRoundTripsThroughPartialReads()
    {
        byte[] key = Enumerable.Range(1, 16).Select(i => (byte)i).ToArray();
        byte[] iv = Enumerable.Range(40, 16).Select(i => (byte)i).ToArray();
        byte[] body = Enumerable.Range(0, 300000).Select(i => (byte)(i * 7)).ToArray();
        using (var cipher = new Cipher())
        {
            byte[] sealedBytes = cipher.Encrypt(key, iv, body);
            Assert.Equal(body, cipher.Decrypt(key, iv, sealedBytes));
            Assert.Throws<InvalidFileException>(() => cipher.Decrypt(iv, key, sealedBytes));
        }
    }
}
