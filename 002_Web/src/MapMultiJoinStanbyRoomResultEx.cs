/// <summary>
/// Extension that reports whether a join-standby-room result equals Success.
/// </summary>
public static class MapMultiJoinStanbyRoomResultEx {
    public static bool IsSuccess(this MapMultiJoinStanbyRoomResult self)
    {
        return self == MapMultiJoinStanbyRoomResult.Success;
    }
}
