/*
 * Looks up combo-based multipliers and mana gains from three master-data tables: one for combo
 * rate and two for special and fever mana. Each table is loaded through its own cached object and
 * reached through a private property. The public getters pass the combo count straight to the
 * table's own GetAmount. The companion extension class lets callers use a possibly null instance,
 * and falls back to neutral values when it is null.
 */
using UnityEngine;
using starling;

public class BattleComboTableData
{

    CachedObject<ComboRateTableMasterData> comboTable_ =
            Cache<ComboRateTableMasterData>("ComboRateTable");

    CachedObject<ComboTableMasterData> special_ =
            Cache<ComboTableMasterData>("SpecialManaTable");

    CachedObject<ComboTableMasterData> fever_ =
            Cache<ComboTableMasterData>("FeverManaTable");

    public static bool IsValid {
        get {
            // Static check that needs both a battle instance and its ruler before combo data is
            // used.
            return Battle.IsValid && Battle.Instance.Ruler != null;
        }
    }

    public float GetComboRate(int combo)
    {
        return ComboRate.GetAmount(combo);
    }

    public float GetMaxComboRate()
    {
        // Takes the entry at the last index, TableSize - 1, as the maximum. For example, a table
        // of size 50 gives the rate for combo 49.
        return ComboRate.GetAmount(ComboRate.TableSize - 1);
    }

    public ComboMana GetComboMana(int combo)
    {
        return new ComboMana(
            Special.GetAmount(combo),
            Fever.GetAmount(combo));
    }

    static CachedObject<T> Cache<T>(string id) where T:Object
    {
        // Builds a "{0}/{0}" path, so the id "FeverManaTable" becomes
        // "FeverManaTable/FeverManaTable" in the combo table data folder.
        return new CachedObject<T>(string.Format("{0}/{0}", id),
            ResourceLoader.DataFolder.ComboTable);
    }

    private ComboRateTableMasterData ComboRate {
        get {
            return comboTable_.I;
        }
    }

    private ComboTableMasterData Special {
        get {
            return special_.I;
        }
    }

    private ComboTableMasterData Fever {
        get {
            return fever_.I;
        }
    }

    bool NullCheck<T>(T table) where T : class
    {
        return table != null;
    }

    int GetAmount(ComboRateTableMasterData table, int combo, int amount)
    {
        if (!NullCheck(table))
        {
            return amount;
        }
        // Scales the base amount by the table rate and rounds up. For example, 10 with a rate of
        // 1.25 becomes Ceil(12.5) = 13. A null table returns the amount unchanged.
        return (int)Mathf.Ceil(amount * table.GetAmount(combo));
    }

    float GetAmount(ComboRateTableMasterData table, int combo, float amount)
    {
        if (!NullCheck(table))
        {
            return amount;
        }
        return amount * table.GetAmount(combo);
    }

    int GetAmount(ComboTableMasterData table, int combo)
    {
        if (!NullCheck(table))
        {
            // A missing mana table yields 0 mana, not an error.
            return 0;
        }
        return table.GetAmount(combo);
    }
}

public static class BattleComboTableDataEx
{
    public static ComboMana GetComboManaOrDefault(this BattleComboTableData self, int combo)
    {
        // A null instance gives 1 special and 1 fever mana, not ComboMana.zero_.
        return self?.GetComboMana(combo) ?? new ComboMana(1, 1);
    }

    public static float GetComboRateOrDefault(this BattleComboTableData self, int combo)
    {
        // A null instance gives a neutral rate of 1, so any damage it multiplies stays the same.
        return self?.GetComboRate(combo) ?? 1f;
    }

    public static float GetMaxComboRateOrDefault(this BattleComboTableData self)
    {
        return self?.GetMaxComboRate() ?? 1f;
    }
}
