/*
 * Holds the local player's SelfInfo and a table of chat members keyed by name string; messages are
 * matched to senders through this table.
 */
using System.Collections.Generic;

public class MultiChatMemberManager
{
    public class SelfInfo
    {
        public readonly string myMonobitName_;
        public readonly int myMasterId_;
        public readonly int myIndex_;
        public readonly string myPlayerName_;

        public SelfInfo(string monobitName, int masterId, string playerName, int index)
        {
            myMonobitName_ = monobitName;
            myMasterId_ = masterId;
            myPlayerName_ = playerName;
            myIndex_ = index;
        }
    }

    private Dictionary<string, MultiChatMemberParam> members_ = new Dictionary<string, MultiChatMemberParam>();

    public SelfInfo Self { get; private set; }

    public void SetSelf(string monobitName, int iconYaorozuId, string playerName, int selfIndex)
    {
        // The icon id passed in is stored as the master id of SelfInfo.
        Self = new SelfInfo(monobitName, iconYaorozuId, playerName, selfIndex);
    }

    public void AddMember(string monobitName, int masterId, string playerName)
    {
        MultiChatMemberParam param = new MultiChatMemberParam(masterId, playerName);
        // Assigning through the indexer replaces any member already registered under the same name
        // instead of throwing.
        members_[monobitName] = param;
    }

    public MultiChatMemberParam GetMember(string monobitName)
    {
        // Unknown names return null, which ReceiveMessageImpl treats as a message to ignore.
        return members_.GetValueOrDefault(monobitName);
    }
}
