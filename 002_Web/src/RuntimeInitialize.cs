using UnityEngine;

/// <summary>
/// ゲーム開始時に呼ばれる処理
/// </summary>
class RuntimeInitialize
{
    /// <summary>
    /// ゲーム開始時に実行
    /// </summary>
    [RuntimeInitializeOnLoadMethod]
    static void OnRuntimeMethod()
    {
        // ゲームのフレームレートを指定
        Application.targetFrameRate = 30;
    }
}
