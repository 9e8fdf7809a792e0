/*
 * Builds one MapCharacterStatus per party member by walking the slot transforms two levels deep
 * and pairing them with the character list in order, then fans each call out to every status it
 * holds. The first slot found takes characters[0], the next characters[1], and so on across
 * groups.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MapCharacterMenu
{
    private List<MapCharacterStatus> characters_ = new List<MapCharacterStatus>();

    public MapCharacterMenu(Transform transform,List<QuestCharacterData> characters)
    {
        int index = 0;
        // With three characters over groups of two slots, slots 0 and 1 of the first group and
        // slot 0 of the second are filled, then the loop returns at index 3.
        foreach(Transform chara in transform)
        {
            foreach(Transform c in chara)
            {
                // The fourth entry, index 3, is the helper. A party with empty places leaves the
                // slots past its end unused.
                if (index >= characters.Count)
                {
                    return;
                }
                var status = new MapCharacterStatus(c, characters[index] , index == 3);
                characters_.Add(status);
                ++index;
            }
        }
    }

    /// <summary>
    /// Reads the first status, so at least one character is needed; with an empty list the indexer
    /// throws.
    /// </summary>
    public float RecoverLoopSeSec { get { return characters_[0].DefaultGaugeSpeed; } }

    public IEnumerable<ExButton> CharacterButtons { get { return characters_.Select(c => c.IconButton); } }

    public int CharaButtonLength { get { return characters_.Count; } }

    public void Update()
    {
        foreach (var chara in characters_)
        {
            chara.Update();
        }
    }

    public void UpdateMaxValue()
    {
        foreach (var chara in characters_)
        {
            chara.UpdateMaxValue();
        }
    }

    // 回復エフェクト実装
    public void SpwanHealEffect(MapCharacterStatus.HealType healType)
    {
        foreach (var chara in characters_)
        {
            chara.SpwanHealEffect(healType);
        }
    }
    public void SpwanHealLoopEffect()
    {
        foreach (var chara in characters_)
        {
            chara.SpwanHealLoopEffect();
        }
    }

    public void DestroyHealLoopEffect()
    {
        foreach (var chara in characters_)
        {
            chara.DestroyHealLoopEffect();
        }
    }

    public void SetTouchEnable(bool enable)
    {
        foreach (var chara in characters_)
        {
            chara.SetTouchEnable(enable);
        }
    }

    public void SetTutorialTouchEnable(int index,bool enable)
    {
        // Indices at or past Count are ignored.
        if ( !(characters_.Count > index) )
        {
            return;
        }
        characters_[index].SetTutorialTouchEnable(enable);
    }

    /// <summary>
    /// Overrides the animation time of both bars on every slot; SetDefaultCharaGuageSpeed restores
    /// each slot's own default.
    /// </summary>
    public void SetCharaGuageSpeed(float speed)
    {
        foreach (var chara in characters_)
        {
            chara.SetCharaGuageSpeed(speed);
        }
    }

    public void SetDefaultCharaGuageSpeed()
    {
        foreach (var chara in characters_)
        {
            chara.SetDefaultCharaGuageSpeed();
        }
    }
}
