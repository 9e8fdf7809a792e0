/*
 * Loads YaorozuMasterData from the Yaorozu data folder and stores each entry keyed by its
 * character id.
 */
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// 霊群のマスターデータを扱う
/// </summary>
public class MenuYaorozuMasterHolder : MenuMasterHolder<YaorozuMasterData>
{
    public override IEnumerator Initialize()
    {
        yield return InitializeCoroutine(ResourceLoader.DataFolder.Yaorozu);
    }

    public override void Set(YaorozuMasterData data)
    {
        Set(data.character_.id_, data);
    }
}
