/*
 * Extends MenuToggle with one value of type T, set at construction and readable through Data.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 外部データを持つトグル制御
/// </summary>
public class MenuDataToggle<T> : MenuToggle
{
    public MenuDataToggle(T data, Toggle toggle, Animator animator) : base(toggle, animator)
    {
        Data = data;
    }

    public T Data { get; private set; }
}
