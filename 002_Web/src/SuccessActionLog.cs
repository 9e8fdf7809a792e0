using System;

/// <summary> アクションログ送信レスポンス </summary>
[Serializable]
public class SuccessActionLog {
    /// <summary>
    /// Status and description returned after sending an action log.
    /// </summary>
    public string status;
    public string description;
}
