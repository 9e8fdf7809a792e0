using PelnoTia.Definitions;

namespace PelnoTia
{
/// <name>DisconnectCause</name>
/// <summary>
/// 接続が落ちた理由を表す。
/// </summary>
public enum DisconnectCause
{
    /// <summary>
    /// There is no member for 0, so default(DisconnectCause) has no name. MaxConnectionReached uses
    /// the same number as LimitCode.CeilingMinus9.
    /// </summary>
    ExceptionOnConnect = 1023,
    DisconnectByServer = 1041,
    MaxConnectionReached = 32758,
    TimeoutDisconnect = 1040,
};

} // namespace PelnoTia
