/// <summary>
/// Command data for skills and specials backed by a SkillCommandMasterData row, which supplies the
/// button shape, required points and chase flag on top of the base CommandData. The static loaders
/// fetch the row by id and return null when it is missing. The regular loaders take a character or
/// its status and create Skill or Special commands. The NoActor loaders build a CommandNoUserStatus
/// from a hit count and element and set ignoreNextCommand. LoadNoActorCommand routes by CommandType
/// to these loaders, to CommandData.LoadNoActorBasic or to AssistCommandData.Load.
/// </summary>
public class SkillCommandData : CommandData
{
    private SkillCommandMasterData skillMaster_;

    public SkillCommandData(
        SkillCommandMasterData master,
        ICommandUserStatus userStatus,
        CommandProperty.CommandType commandType,
        bool ignoreNextCommand = false)
        : base(master, userStatus, commandType, ignoreNextCommand)
    {
        // The master also goes to the base constructor, and this typed copy gives access to the
        // skill-specific fields read below.
        skillMaster_ = master;
    }

    /// <summary>
    /// 押すボタン形状
    /// </summary>
    public CommandProperty.ButtonType ButtonType
    {
        get
        {
            return skillMaster_.buttonType_;
        }
    }

    /// <summary>
    /// 必要P
    /// </summary>
    public override int NeedPoint
    {
        get
        {
            return skillMaster_.needPoint_;
        }
    }

    /// <summary>
    /// 追撃Verか?
    /// </summary>
    public override bool IsChase
    {
        get
        {
            return skillMaster_.isChase_;
        }
    }

    /// <summary>
    /// スキルを取得
    /// </summary>
    public static SkillCommandData LoadSkill(string id, ACharacterData user)
    {
        // Wraps the character in a CommandCharaStatus and defers to the status-based overload.
        return LoadSkill(id, new CommandCharaStatus(user));
    }

    /// <summary>
    /// スキルを取得
    /// </summary>
    public static SkillCommandData LoadSkill(string id, ICommandUserStatus userStatus)
    {
        // LoadSkill and LoadSpecial read different master sets through SkillCommandMasterData, and
        // the command type passed on matches the set: Skill here, Special below.
        SkillCommandMasterData master = SkillCommandMasterData.LoadSkill(id);
        if (master == null)
        {
            return null;
        }

        return new SkillCommandData(master, userStatus, CommandProperty.CommandType.Skill);
    }

    /// <summary>
    /// 秘技を取得
    /// </summary>
    /// <param name="id">Id.</param>
    /// <param name="user">ユーザデータ</param>
    public static SkillCommandData LoadSpecial(string id, ACharacterData user)
    {
        return LoadSpecial(id, new CommandCharaStatus(user));
    }

    /// <summary>
    /// 秘技を取得
    /// </summary>
    /// <param name="id">Id.</param>
    /// <param name="userStatus">ユーザステータス</param>
    public static SkillCommandData LoadSpecial(string id, ICommandUserStatus userStatus)
    {
        SkillCommandMasterData master = SkillCommandMasterData.LoadSpecial(id);
        if (master == null)
        {
            return null;
        }

        return new SkillCommandData(master, userStatus, CommandProperty.CommandType.Special);
    }

    /// <summary>
    /// NoActorスキルをロードする
    /// </summary>
    protected static SkillCommandData LoadNoActorSkill(string id, int charaHitNum, Element charaElement)
    {
        SkillCommandMasterData master = SkillCommandMasterData.LoadSkill(id);
        if (master == null)
        {
            return null;
        }

        // ignoreNextCommand is true only in the two NoActor loaders; the other loaders leave it at
        // its default of false.
        return new SkillCommandData(master, new CommandNoUserStatus(charaElement, charaHitNum), CommandProperty.CommandType.Skill, true);
    }

    /// <summary>
    /// NoActor秘技をロードする
    /// </summary>
    protected static SkillCommandData LoadNoActorSpecial(string id, int charaHitNum, Element charaElement)
    {
        SkillCommandMasterData master = SkillCommandMasterData.LoadSpecial(id);
        if (master == null)
        {
            return null;
        }

        return new SkillCommandData(master, new CommandNoUserStatus(charaElement, charaHitNum), CommandProperty.CommandType.Special, true);
    }

    /// <summary>
    /// CommandTypeから適切な型を返す
    /// </summary>
    /// <param name="commandType">コマンドタイプ</param>
    public static CommandData LoadNoActorCommand(string id, int charaHitNum, Element charaElement, CommandProperty.CommandType commandType)
    {
        CommandData data = null;
        // Assist ids ignore charaHitNum and charaElement, any commandType without a case returns
        // null, and the Skill and Special branches also return null for an unknown id.
        switch (commandType)
        {
            case CommandProperty.CommandType.Basic:
                data = CommandData.LoadNoActorBasic(id, charaHitNum, charaElement);
                break;

            case CommandProperty.CommandType.Skill:
                data = LoadNoActorSkill(id, charaHitNum, charaElement);
                break;

            case CommandProperty.CommandType.Special:
                data = LoadNoActorSpecial(id, charaHitNum, charaElement);
                break;

            case CommandProperty.CommandType.Assist:
                data = AssistCommandData.Load(id);
                break;
        }
        return data;
    }

    /// <summary>
    /// スキルボタン用のスキル名変換
    /// </summary>
    public static string SkillNameForSkillButton(string skillName)
    {
        // When FindIndex reports a space at index 0 to 6, that one character is removed and
        // System.Environment.NewLine is inserted in its place; otherwise the name is returned
        // unchanged. Example: "Fire Storm" becomes "Fire", a line break and "Storm", while a name
        // whose space sits at index 8 stays on one line.
        string edited = skillName;
        int spaceIdx = edited.FindIndex(' ');
        if (spaceIdx >= 0 && spaceIdx < 7)
        {
            edited = edited.Remove(spaceIdx, 1);
            edited = edited.Insert(spaceIdx, System.Environment.NewLine);
        }
        return edited;
    }
}
