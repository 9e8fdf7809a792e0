/*
 * Computes local Z values that layer battle objects: a field-height term plus a fixed step for
 * each Order, with a smaller step for each HitEffectOrder.
 */
using UnityEngine;
public static class BattleModelSort
{

    public const float offfsetInterval_ = -1f;
    public const float shadowOffset_ = -1f;
    public const float hitEffectInterval_ = -0.015f;

    /// <summary>Zソートのためのオフセット値を求めます</summary>
    public static float ZOffsetByY(float y)
    {
        // Normalized field Y 0 gives -1 and normalized Y 1 gives 0, so lower positions get a more
        // negative Z.
        return (offfsetInterval_ * (1f - BattleParameter.Param.GetNormalizedFieldPosY(y)));
    }

    public enum Order
    {
        Character,
        ActingCharacter,
        Action,
        Hit,
        Bullet,
    }

    public static float GetLocalZ(float posY, Order order)
    {
        var baseValue = ZOffsetByY(posY);
        // Each Order step adds another -1. For example, with normalized Y 0.5 and Order.Hit (3),
        // the result is -0.5 - 3 - 1 = -4.5.
        var headCenterOffset = (int)order * offfsetInterval_;
        return baseValue + headCenterOffset + shadowOffset_;
    }

    public static float GetLocalZ(Transform tr, Order order, float bottomOffset = 0f)
    {
        // bottomOffset shifts the sampled Y before normalizing, so a point below the pivot can
        // decide the depth.
        var baseValue = ZOffsetByY(tr.position.y + bottomOffset);
        var headCenterOffset = (int)order * offfsetInterval_;
        return baseValue + headCenterOffset + shadowOffset_;
    }

    /// <summary>
    /// This overload skips the height term and the shadow offset, giving only the Order step:
    /// Bullet is -4.
    /// </summary>
    public static float GetLocalZ(Order order)
    {
        var headCenterOffset = (int)order * offfsetInterval_;
        return headCenterOffset;
    }

    public enum HitEffectOrder
    {
        ElementHit,
        BasicCommandHit,
        CommandHit,
        CriticalHit,
    }

    public static float GetHitLocalZ(HitEffectOrder order)
    {
        // The step is much smaller than the Order step. ElementHit gives 0 and CriticalHit gives
        // -0.045, so hit layers stay between character layers.
        return (int)order * hitEffectInterval_;
    }

    public static GameObject NewObject(string name, Transform parent, Order order)
    {
        var obj = GameObjectEx.NewGameObject(name, parent, false);
        obj.transform.SetLocalPosZ(GetLocalZ(order));
        return obj;
    }

    public static T NewObject<T>(string name, Transform parent, Order order) where T : UnityEngine.Component
    {
        var obj = NewObject(name, parent, order);
        return obj.AddComponent<T>();
    }


}
