/// <summary>
/// Party setup with three member slots and three assist slots, all starting null, plus a flag that
/// starts false. The setter pairs place members at indices 0, 1 and 2, or at a single index. An
/// index below 0 or beyond the array is ignored without error. A null value clears that slot. The
/// arrays are exposed directly, so callers can also write slots without these range checks.
/// </summary>
public class MenuPartyData
{
    public MenuPartyData()
    {
        MemberData = new MenuCharacterData[3];
        AssistMemberData = new MenuAssistCharacterData[3];
        UsingSally = false;
    }

    public MenuCharacterData[] MemberData { get; private set; }
    public MenuAssistCharacterData[] AssistMemberData { get; private set; }
    public bool UsingSally { get; set; }

    public void SetMemberData(MenuCharacterData member0, MenuCharacterData member1, MenuCharacterData member2)
    {
        SetMemberData(0, member0);
        SetMemberData(1, member1);
        SetMemberData(2, member2);
    }

    public void SetMemberData(int index, MenuCharacterData data)
    {
        if (index < 0)
        {
            return;
        }
        if (index >= MemberData.Length)
        {
            return;
        }

        if (data == null)
        {
            MemberData[index] = null;
            return;
        }

        MemberData[index] = data;
    }

    public void SetAssistMemberData(MenuAssistCharacterData member0, MenuAssistCharacterData member1, MenuAssistCharacterData member2)
    {
        SetAssistMemberData(0, member0);
        SetAssistMemberData(1, member1);
        SetAssistMemberData(2, member2);
    }

    public void SetAssistMemberData(int index, MenuAssistCharacterData data)
    {
        if (index < 0)
        {
            return;
        }
        if (index >= AssistMemberData.Length)
        {
            return;
        }

        if (data == null)
        {
            AssistMemberData[index] = null;
            return;
        }

        AssistMemberData[index] = data;
    }
}
