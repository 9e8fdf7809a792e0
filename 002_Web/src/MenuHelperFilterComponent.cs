/*
 * Builds a MenuYaorozuFilter under the child "Pos" and publishes it through Filter.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

using starling;

public class MenuHelperFilterComponent : MenuFilterBase
{
    public override void Initialize()
    {
        Transform trans = transform.Find("Pos");

        Filter = new MenuYaorozuFilter(trans, false);
    }
}
