/*
 * Wraps one reward item and exposes its type, master ID and count, plus a typed view of it.
 */
using static Web.Reward;

/// <summary>
/// Gachaで獲得する報酬.
/// </summary>
public class MenuGachaGift
{
    private IItem reward_;
    public MenuGachaGift(IItem reward)
    {
        reward_ = reward;
    }

    /// 内部で持っている報酬を取得する.
    public T Data<T>() where T : class
    {
        // Uses as, so the result is null when the wrapped item is not a T.
        return reward_ as T;
    }

    /// アイテム種別を取得する.
    public ItemType Type
    {
        get
        {
            return reward_.Type;
        }
    }

    /// アイテムID(UniqueID)を取得する.
    public int Id
    {
        get
        {
            return reward_.MasterID;
        }
    }

    /// 個数を取得する.
    public int Num
    {
        get
        {
            return reward_.Num;
        }
    }

}
