using UnityEngine;

/// <summary>
/// A key asset. The text is kept masked, so the asset's file does not show it to a reader.
/// </summary>
public class Obfuscate : ScriptableObject
{
    [SerializeField]
    private byte[] bytes_ = new byte[0];

    [SerializeField]
    private byte[] mask_ = new byte[0];

    /// <summary>
    /// Each byte is unmasked with the mask byte at its index modulo the mask's length.
    /// </summary>
    public string Data
    {
        get
        {
            var bytes = new byte[bytes_.Length];
            for (int i = 0; i < bytes.Length; i++)
            {
                bytes[i] = (byte)(bytes_[i] ^ mask_[i % mask_.Length]);
            }
            return System.Text.Encoding.UTF8.GetString(bytes);
        }
    }

    /// <summary>
    /// Does nothing; callers touch the asset through it so a missing asset fails early.
    /// </summary>
    public void Dummy()
    {
    }
}
