/*
 * Abstract base for one grace effect entry, keyed by effect id; each subclass draws its own
 * message rows.
 */
using UnityEngine;

public partial class MenuGraceMatchingEffectList
{
  public abstract class Data
  {
    public Data(GraceEffect id)
    {
      EffectId = id;
    }

    public GraceEffect EffectId { get; private set; }

    public abstract void CreateMessage(Transform parent, GameObject rageOrg, GameObject effectOrg, string effectMsg);
  }
}
