/*
 * Tests the heal and attack target AIs on two allies built from character master data 10001 and
 * 10002. The allies use Model, an avatar model with no animation or prefab that completes every
 * action at once. Each test builds its own ruler, sets HP values, and checks the single avatar
 * that FilterAndFindMaxTarget returns.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The command target AI choosing among avatars built as the battle builds them (data from master data, a model on a
/// scene object).
/// </summary>
[Collection("Engine")]
public class TargetAITests
{
    public TargetAITests(AssetHostFixture host)
    {
        host.UseDataFolder();
    }

    /// <summary>A model without presentation (the game's model needs its battle prefab's animator).</summary>
    public class Model : IBattleAvatarModel<Model>
    {
        /// <summary>
        /// Each Model owns its own root GameObject, which serves both as the abnormal effect holder
        /// and as the root of its transform.
        /// </summary>
        readonly GameObject holder_ = new GameObject("AbnormalEffectHolder");
        public void Initialize(BattleAvatar<Model> owner)
        {
            // Builds one nested child per segment of charaOffsetPath_, so that path resolves under
            // the root given to BattleModelTransform. The trailing slash is trimmed first so no
            // empty-named child is made; for example "A/B/" gives A with B under it.
            var parent = holder_.transform;
            foreach (var name in BattleModelTransform.charaOffsetPath_.TrimEnd('/').Split('/'))
            {
                var child = new GameObject(name).transform;
                child.SetParent(parent);
                parent = child;
            }
            Owner = owner;
            Transform = new BattleModelTransform(holder_.transform);
        }
        /// <summary>
        /// Nothing is ever reported as animating, so code that waits on animation does not block.
        /// </summary>
        public bool IsAnimating { get { return false; } }
        public void Action(BattleCommandData command, bool isChase) { }
        public void CounterAction(BattleCommandData command, HashSet<BattleAvatar<Model>> replaceSingleTargets) { }
        public GameObject AbnormalEffectHolder { get { return holder_; } }
        public void HitAction(BattleHitInfo<Model> hitInfo) { }
        public void PlayReactionAnimation(ReactionType type) { }
        public void PlayEntryAnimation() { }
        public Vector3 FrontPosition { get { return Vector3.zero; } }
        public Vector3 CurrentPosition { get { return Vector3.zero; } }
        public Vector3 BasePosition { get { return Vector3.zero; } }
        public BattleAvatar<Model> Owner { get; private set; }
        public BattleModelTransform Transform { get; private set; }
        public bool IsDeadEndState() { return false; }
        /// <summary>
        /// The callback runs at once, so every hit lands in the same call.
        /// </summary>
        public void GenerateMultiHitEffect(System.Action onExecuteHit) { onExecuteHit(); }
        /// <summary>
        /// Observable.Return emits immediately, so the next action is never held back.
        /// </summary>
        public System.IObservable<UniRx.Unit> OnAllowNextActionAsObservable() { return UniRx.Observable.Return(UniRx.Unit.Default); }
        public Vector2 GetHitPosRandomOffset(float rate) { return Vector2.zero; }
    }

    /// <summary>
    /// Each ally gets its own Model and is set to the Ally team on data loaded from master data.
    /// </summary>
    static BattleAvatar<Model> Ally(BattleRuler<Model> ruler, int id)
    {
        var data = new BattleYaorozuData(new YaorozuData(YaorozuMasterData.Load(id)));
        data.Team = BattleInfo.Team.Ally;
        return new BattleYaorozuAvatar<Model>(ruler, data, new Model());
    }

    [Fact]
    public void HealAIPicksTheLowestHpShare()
    {
        // A fresh ruler per test keeps HP changes from carrying between tests.
        var ruler = new BattleRuler<Model>(new BattleEventHandler<Model>());
        var first = Ally(ruler, 10001);
        var second = Ally(ruler, 10002);
        var allies = new List<BattleAvatar<Model>> { first, second };
        // First throws if the second character's commands have no SKL0003.
        var cure = ((BattleYaorozuData)second.Data).Commands.First(c => c.Data.Id == "SKL0003").Data;
        var ai = new BattleCommandTargetAIHealHp<Model>();

        // Integer halving: the first ally is at about 0.5 of its HP and the second is full, so the
        // first has the lowest share.
        first.Hp = first.MaxHp / 2;
        Assert.Equal(new[] { first }, ai.FilterAndFindMaxTarget(allies, cure).ToArray());
        // The second ally at about 0.25 now falls below the first's 0.5, so the pick moves to it.
        second.Hp = second.MaxHp / 4;
        Assert.Equal(new[] { second }, ai.FilterAndFindMaxTarget(allies, cure).ToArray());
    }

    [Fact]
    public void AttackAIPrefersTheWeakElementThenTheLowestHp()
    {
        var ruler = new BattleRuler<Model>(new BattleEventHandler<Model>());
        var fire = Ally(ruler, 10001);
        var water = Ally(ruler, 10002);
        var targets = new List<BattleAvatar<Model>> { fire, water };
        var ai = new BattleCommandTargetAIAttackHp<Model>();

        // Water's punch takes its user's element; fire is weak to it even at full HP.
        var punch = water.Data.BasicCommand.Data;
        // The water ally is at 1 HP yet the fire ally is picked, so the weak element outranks low
        // HP.
        water.Hp = 1;
        Assert.Equal(new[] { fire }, ai.FilterAndFindMaxTarget(targets, punch).ToArray());

        // Fire's slash finds no one weak to it, so the lowest HP is chosen.
        var slash = ((BattleYaorozuData)fire.Data).Commands.First(c => c.Data.Id == "SKL0001").Data;
        // With neither ally weak to the slash, the 1 HP water ally beats the full-HP fire ally.
        Assert.Equal(new[] { water }, ai.FilterAndFindMaxTarget(targets, slash).ToArray());
    }
}
