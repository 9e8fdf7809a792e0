using Xunit;

[Collection("Engine")]
public class AuthIdCipherTests
{
    /// <summary>
    /// The stored auth id is Rijndael with a 256-bit block, which .NET's own Rijndael refuses.
    /// The zero padding is stripped from the decrypted text.
    /// </summary>
    [Fact]
    public void AnEncryptedAuthIdDecryptsBack()
    {
        string sealedText = PelnoTia.NormerelNetworkSettings.Encrypt("auth-id-123");

        Assert.NotEqual("auth-id-123", sealedText);
        Assert.Equal(32, System.Convert.FromBase64String(sealedText).Length);
        Assert.Equal("auth-id-123", PelnoTia.NormerelNetworkSettings.Decrypt(sealedText));
    }
}
