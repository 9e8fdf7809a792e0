/*
 * MonoBehaviour base whose Initialize must create the IMenuSort exposed through Sort.
 */
using UnityEngine;

public abstract class MenuSortBase : MonoBehaviour
{
    //! ソートへのアクセス
    public IMenuSort Sort { get; protected set; }

    //! 初期化
    public abstract void Initialize(MenuProperty.SortType type, System.Action<MenuProperty.SortType> action);
}
