using PelnoTia.Definitions;

namespace PelnoTia
{
/// <name>ConnectionState</name>
/// <summary>
/// 通信状態を表す。
/// </summary>
public enum ConnectionState
{
    /// <summary>
    /// Implicit values 0 to 4 do not match PeerStateValue (0, 1, 3, 4, 10). A numeric cast between
    /// the two enums mislabels Connected and everything after it.
    /// </summary>
    Disconnected,
    Connecting,
    Connected,
    Disconnecting,
    InitializingApplication,
};

} // namespace PelnoTia
