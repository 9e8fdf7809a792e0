/*
 * Holds the hit text pools per kind and one total damage text per defender, recycling total texts
 * through a queue between rounds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using starling;

internal class StorageTable
{
    public readonly Dictionary<Element, ActivatableStorage<HitText>> damages_;
    public readonly ActivatableStorage<HitText> healHp_;
    public readonly ActivatableStorage<HitText> healSp_;
    public readonly ActivatableStorage<HitText> damageSp_;
    public readonly ActivatableStorage<HitText> miss_;
	private readonly Func<BattleTotalDamageText> factory_;

	private Dictionary<BattleAvatar<BattleAvatarModel>, BattleTotalDamageText> totalTexts_ = new Dictionary<BattleAvatar<BattleAvatarModel>, BattleTotalDamageText>();
	private Queue<BattleTotalDamageText> totalTextStorage_ = new Queue< BattleTotalDamageText >();

	public StorageTable(
        Dictionary<Element, ActivatableStorage<HitText>> damages,
        ActivatableStorage<HitText> healHp,
        ActivatableStorage<HitText> healSp, 
        ActivatableStorage<HitText> damageSp,
        ActivatableStorage<HitText> miss,
		Func<BattleTotalDamageText> factory
	)
    {
        damages_ = damages;
        healHp_ = healHp;
        healSp_ = healSp;
        damageSp_ = damageSp;
        miss_ = miss;
		factory_ = factory;
    }

	public BattleTotalDamageText SpawnTotalText( BattleAvatar<BattleAvatarModel> attacker, BattleAvatar<BattleAvatarModel> defender, Vector2 anchoredPos )
	{
		// Each defender gets one text; later calls for it reuse that text and pass the new
		// attacker and position to RequestKeep.
		if( !totalTexts_.ContainsKey( defender ) )
		{
			// ない場合はつくる
			totalTexts_[ defender ] = totalTextStorage_.HasAny() ? totalTextStorage_.Dequeue() : factory_.Invoke();
		}

		return totalTexts_[ defender ].RequestKeep( attacker, anchoredPos );
	}

	public void RecallTotalTexts()
	{
		foreach( var kv in totalTexts_ )
		{
			kv.Value.gameObject.SetActive( false ); // DisableB::Update内での判定で有効無効が切り替わるが、その次に有効化リクエストされる可能性がある
			// Recalled texts go back to the queue, which SpawnTotalText drains before calling the
			// factory.
			totalTextStorage_.Enqueue( kv.Value );
		}

		// Clearing after the loop avoids changing the dictionary while enumerating it.
		totalTexts_.Clear();
	}

	/// <summary>
	/// Plays the finish animation on each live text but keeps them assigned; RecallTotalTexts is
	/// what frees them.
	/// </summary>
	public void FinishTotalDamage()
	{
		foreach( var i in totalTexts_.Values )
		{
			i.PlayFinishAnimation();
		}
	}
}
