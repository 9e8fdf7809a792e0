/*
 * Holds the battle party list as given and wraps each assist character in battle assist data.
 */
using System.Collections.Generic;
using System.Linq;

public class BattlePartyMemberData
{
    /// <summary>
    /// パーティ編成
    /// </summary>
    public List<BattleCharacterData> PartyList { get; private set; }
    /// <summary>
    /// 支援 フレンド未セットならnull
    /// </summary>
    public List<BattleAssistCharacterData> AssistCharaList { get; private set; }

    public BattlePartyMemberData(List<BattleCharacterData> partyList,List<AssistCharacterData> assistCharaList = null)
    {
        PartyList = partyList;
        // The party list is stored as passed, while assist characters are each wrapped in a new
        // BattleAssistCharacterData.
        AssistCharaList = assistCharaList.SelfOrEmpty().Select(x => new BattleAssistCharacterData(x)).ToList();
    }
}
