/// <summary>
/// アビリティデータ
/// </summary>
public class AbilityData
{
    /// <summary>
    /// The master record backing every property below; the properties read it on each access and
    /// keep no copies.
    /// </summary>
    private AbilityMasterData master_;

    /// <summary>
    /// Subclasses chain to this constructor; Load is the factory that picks which subclass to
    /// build.
    /// </summary>
    public AbilityData(AbilityMasterData master) { master_ = master; }

    /// <summary>
    /// Each property here passes one master field straight through, so a null master passed to the
    /// constructor only fails once a property is read.
    /// </summary>
    public string Id                                { get { return master_.id_; } }
    public string Name                              { get { return master_.name_; } }
    public string Description                       { get { return master_.description_; } }
    public AbilityProperty.AbilityType AbilityType  { get { return master_.abilityType_; } }
    /// <summary>
    /// The raw integer effect type; the subclasses read it once in their constructors and turn it
    /// into their own enum.
    /// </summary>
    public int NumericEffectType                    { get { return master_.effectType_; } }
    public int EffectValue                          { get { return master_.effectValue_; } }
    public int OptionValueInt                       { get { return master_.optionValueInt_; } }
    public string OptionValueStr                    { get { return master_.optionValueStr_; } }
    public string Abbreviation                      { get { return master_.abbreviation_; } }

    /// <summary>
    /// OptionValueがないか、指定の値と等値かどうかの判別
    /// </summary>
    public bool IsOptionNoneOrEqualTo(int optionValue) { return !UniqueMasterData.IsValidId(OptionValueInt) || OptionValueInt == optionValue; }
    /// <summary>
    /// Same test for string options: true when OptionValueStr is not a valid id according to
    /// UniqueMasterData.IsValidId, or when it equals the argument exactly (ordinal string
    /// equality).
    /// </summary>
    public bool IsOptionNoneOrEqualTo(string optionValue) { return !UniqueMasterData.IsValidId(OptionValueStr) || OptionValueStr == optionValue; }

    /// <summary>
    /// idからAbilityDataを取得
    /// </summary>
    public static AbilityData Load(string id)
    {
        // A null or empty id returns null without any master lookup.
        if (string.IsNullOrEmpty(id)) {
            return null;
        }

        // Defers to the master overload, so an id whose master lookup returns null also yields
        // null.
        return Load(AbilityMasterData.Load(id));
    }

    /// <summary>
    /// AbilityMasterDataからAbilityDataを取得
    /// </summary>
    public static AbilityData Load(AbilityMasterData master)
    {
        // A null master gives null, so both Load overloads can return null and callers must check.
        if (master == null) {
            return null;
        }

        // The ability type picks the concrete subclass: Battle builds BattleAbilityData and Map
        // builds MapAbilityData.
        switch (master.abilityType_) {
        case AbilityProperty.AbilityType.Battle:    return new BattleAbilityData(master);
        case AbilityProperty.AbilityType.Map:       return new MapAbilityData(master);
        // Any other ability type gives null rather than a plain AbilityData.
        default:                                    return null;
        }
    }
}

/// <summary>
/// MapAbilityType用比較
/// </summary>
public class MapAbilityTypeEqualityComparer : NorneRel.EnumIntEqualityComparer<MapAbilityTypeEqualityComparer, AbilityProperty.MapAbilityType>
{
    /// <summary>
    /// Compares the enum values directly, so two map ability types are equal only when they are the
    /// same value.
    /// </summary>
    public override bool Equals(AbilityProperty.MapAbilityType x, AbilityProperty.MapAbilityType y)
    {
        return x == y;
    }

    /// <summary>
    /// Hashes by the underlying integer, so equal values always give equal hashes.
    /// </summary>
    public override int GetHashCode(AbilityProperty.MapAbilityType obj)
    {
        return (int)obj;
    }
}

/// <summary>
/// バトルアビリティデータ
/// </summary>
public class BattleAbilityData : AbilityData {
    /// <summary>
    /// The integer effect type is cast to a battle ability type once, at construction, and stored
    /// in EffectType.
    /// </summary>
    public BattleAbilityData(AbilityMasterData master):base(master)        { EffectType = (AbilityProperty.BattleAbilityType)NumericEffectType; }
    public AbilityProperty.BattleAbilityType   EffectType    { get; private set; }
}

/// <summary>
/// マップアビリティデータ
/// </summary>
public class MapAbilityData : AbilityData {
    /// <summary>
    /// The integer effect type is cast to a map ability type once, at construction, and stored in
    /// EffectType.
    /// </summary>
    public MapAbilityData(AbilityMasterData master) : base(master)         { EffectType = (AbilityProperty.MapAbilityType)NumericEffectType; }
    public AbilityProperty.MapAbilityType  EffectType   { get; private set; }
}
