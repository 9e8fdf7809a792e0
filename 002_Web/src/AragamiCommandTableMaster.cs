/*
 * Wraps command-table master data and derives MaxTurn as the largest turn number among its rows,
 * which sizes the per-turn table built from it.
 */
using System.Linq;

/// <summary>
/// コマンドテーブルのマスターデータ
/// </summary>
public class AragamiCommandTableMaster
{
  public CommandTableMasterData MasterData { get; private set; }

  public int Id { get { return this.MasterData.id_; } }

  public int MaxTurn { get; private set; }

  public AragamiCommandTableMaster(CommandTableMasterData master)
  {
    this.MasterData = master;

    this.MaxTurn = this.MasterData.table_.Max(c => c.turnNo_);
  }
}
