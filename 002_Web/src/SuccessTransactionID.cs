using System;


/// <summary> 決済側のトランザクションIDレスポンスレスポンス </summary>
[Serializable]
public class SuccessTransactionID {
    /// <summary>
    /// Transaction id from the payment side.
    /// </summary>
    public string transaction_id;
}
