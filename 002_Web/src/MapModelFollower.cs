/*
 * Each update, the follower snaps to its front person's trail point and records its own position,
 * so the next follower can trail it; its walking state mirrors the front person's.
 */
using UnityEngine;

public class MapModelFollower : MapCharacterModel
{
    protected override Vector2 LocalDest { get { return FrontPerson.GetNextLocalPos(); } }

    public override bool IsWalking { get { return FrontPerson.IsWalking; } }

    protected override void Check()
    {
        LocalPos = LocalDest;

        /// ローカル座標を記録
        SaveLocalPosition();
    }
}
