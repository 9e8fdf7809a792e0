/*
 * Colors an action point icon from the ActionPointManager's parameters, and falls back to white
 * when the manager or its parameters are absent. Clicked and Highlighted reuse the normal color,
 * so pressing or hovering does not change the tint.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class ActionPointIconTransition : Sprite2DButtonColorTransition
{
  static MapActionPointParameter Param { get { return NullEx.N(SingletonBehaviour<ActionPointManager>.Instance, p => p.Param); } }

  protected override Color Normal
  {
    get
    {
      return NullEx.N(Param, Color.white, p => p.ActionPointNormalColor);
    }
  }

  protected override Color Disabled
  {
    get { return NullEx.N(Param, Color.white, p => p.ActionPointDisabledColor); }
  }

  
  protected override Color Clicked
  {
    get { return Normal; }
  }

  protected override Color Highlighted
  {
    get { return Normal; }
  }

  public void SetTargetGraphic(SpriteRenderer sp)
  {
    this.TargetGraphic = sp;
  }
}
