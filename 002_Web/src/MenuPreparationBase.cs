using UnityEngine;
using System.Collections;

/// <summary>
/// 遷移直前に挟む画面（出撃準備画面とか）
/// </summary>
public abstract class MenuPreparationBase : MonoBehaviour {
    /// <summary>
    /// 遷移直前の待機
    /// </summary>
    public abstract IEnumerator FadeIn();

    /// <summary>
    /// Counterpart of FadeIn, played before the screen leaves.
    /// </summary>
    public abstract IEnumerator FadeOut();
}
