/*
 * Result screen data built from a web reward. It keeps the result name and the helper used. It
 * builds the clear reward drop list once in the constructor, and only after the reward's character
 * list is reordered; Zenny is read from the reward on each access.
 */
using System.Collections.Generic;
using Web;

public class MenuResultData
{
    public readonly string name_;
    public readonly MenuHelperData helperData_;

    public MenuResultData(Reward reward, string name, MenuHelperData helperData)
    {
        WebReward = reward;
        name_ = name;
        helperData_ = helperData;

        // 未並び替え対応.
        WebReward.ReplaceOrderYaorozuList();
        ClearReward = WebReward
            .N(r => r.ToDropItemList(Web.Reward.How.ClearReward, false));
    }

    public int Zenny { get { return WebReward.N(r => r.got_zenny); } }
    public List<DropItemData> ClearReward { get; private set; }
    public Reward WebReward { get; private set; }
}
