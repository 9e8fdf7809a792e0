//
// @brief コンボ参照のテーブル・データ
//

public class ComboMana
{
    public readonly int specialMana_;
    public readonly int feverMana_;

    public ComboMana(int specialMana, int fevermana)
    {
        specialMana_ = specialMana;
        feverMana_ = fevermana;
    }

    /// <summary>
    /// Shared zero-mana instance; its readonly fields keep it unchanged.
    /// </summary>
    static readonly public ComboMana zero_ = new ComboMana(0, 0);
}
