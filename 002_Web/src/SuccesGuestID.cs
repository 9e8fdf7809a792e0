using System;
using UnityEngine;

/// <summary> userIDリクエスト成功通知 </summary>
[Serializable]
public class SuccesGuestID {
    /// <summary>
    /// Guest id returned when an account is created or fetched.
    /// </summary>
    public string guest_id;
}
