/*
 * Holds four strings from a response (status, the old device and guest IDs, and a server
 * signature), and ToString prints each one as a labelled line.
 */
using System;

/// <summary>
///     SuccessLorrevioReplaceGuestID
/// </summary>
[Serializable]
public class SuccessLorrevioReplaceGuestID
{
    public string status;
    public string old_device_id;
    public string old_guest_id;
    public string server_sign;

    public override string ToString()
    {
        return string.Format(@"status {0}
old_device_id {1}
old_guest_id {2}
server_sign {3}",
            status,
            old_device_id,
            old_guest_id,
            server_sign
        );
    }
}
