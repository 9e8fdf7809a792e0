/*
 * Extends the shared command row with a button type, a needPoint_ value and a chase flag. The same
 * row type serves both the skill and the special command tables, which LoadSkill and LoadSpecial
 * read.
 */
using UnityEngine;


[System.Serializable]
public class SkillCommandMasterData : CommandMasterData
{
    [MasterDataField] public CommandProperty.ButtonType buttonType_;
    [MasterDataField] public int needPoint_;
    [MasterDataField] public bool isChase_;

    public static SkillCommandMasterData LoadSkill(string id)
    {
        return SkillCommandMasterDataBundle.Load(id);
    }

    public static SkillCommandMasterData LoadSpecial(string id)
    {
        return SpecialCommandMasterDataBundle.Load(id);
    }
}
