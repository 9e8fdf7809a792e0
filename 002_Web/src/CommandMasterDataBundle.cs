/*
 * Base for every command table keyed by string id. It fixes the key to each row's Id and validates
 * rows. Validation first checks that each referenced ability, abnormal state, animation and effect
 * id resolves through its loader. It then uses the subclass's CommandType to pick the table an
 * AdditionalCommandId must exist in.
 */
using System;
using Guid = System.String;


public abstract class CommandMasterDataBundle<T> : MasterDataDictionaryBundle<Guid, T>
	where T : CommandMasterData, new()
{
    protected abstract CommandProperty.CommandType CommandType { get; }

    protected sealed override Guid KeySelector(T master)
	{
		// The override is sealed, so no subclass can choose another key, and every command
		// bundle's id lookup relies on it.
		return master.Id;
	}

    protected override void VALID_CHECK_IMPL(int index, T element)
    {
        // Every reference check here passes true as its last argument, while cross-table checks in
        // other bundles, such as the assist CommandId, pass false.
        ASSERT_CHECK(AbilityMasterData.Load, element.AbilityId, "Ability", true);
        ASSERT_CHECK(AbnormalStateMasterData.Load, element.AbnormalStateId, "AbnormalId", true);
        ASSERT_CHECK(CommandAnimationData.LoadAnimation, element.AnimationName, "Animation", true);

        ASSERT_CHECK(CommandEffectData.LoadActionEffect, element.ActionEffectId, "ActionEffect", true);
        ASSERT_CHECK(CommandEffectData.LoadBulletEffect, element.BulletEffectId, "BulletEffect", true);
        ASSERT_CHECK(CommandEffectData.LoadHitEffect, element.HitEffectId, "HitEffect", true);
        ASSERT_CHECK(CommandEffectData.LoadViewEffect, element.ScreenEffectId, "ViewEffect", true);

        // nameof yields the literal "AdditionalCommandId", which serves as the label in any
        // failure message.
        var key = nameof(element.AdditionalCommandId);
        // For example, a Special row's id is looked up with LoadSpecial and an Assist row's with
        // LoadAssist. Basic has no case, so Basic rows skip this check.
        switch (CommandType)
        {
            case CommandProperty.CommandType.Aragami:
                ASSERT_CHECK(AragamiCommandMasterData.LoadAragami, element.AdditionalCommandId, key, true);
                break;
            case CommandProperty.CommandType.Skill:
                ASSERT_CHECK(SkillCommandMasterData.LoadSkill, element.AdditionalCommandId, key, true);
                break;
            case CommandProperty.CommandType.Special:
                ASSERT_CHECK(SkillCommandMasterData.LoadSpecial, element.AdditionalCommandId, key, true);
                break;
            case CommandProperty.CommandType.Assist:
                ASSERT_CHECK(CommandMasterData.LoadAssist, element.AdditionalCommandId, key, true);
                break;
        }
    }
}
