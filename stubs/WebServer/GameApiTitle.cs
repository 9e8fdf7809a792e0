// Stand-in for the game's API server: the title's take-over, player-account/transfer, which the account server calls
// at the endpoint the client names when it replaces a guest id.
using System.Text.Json.Nodes;

namespace WebServer
{
    public partial class GameApi
    {
        /// <summary>
        /// The old guest's account (save data, ids, friends and messages) moves to the guest that asks, with the device
        /// the request names; the old guest id ends.
        /// </summary>
        JsonNode Transfer(Account account, JsonObject request)
        {
            var old = server_.FindAccount((string)request["old_guest_id"]);
            if (old == null || old.Save == null) { throw Error(UserDataNotExists); }
            server_.accounts_.Remove(old.GuestId);
            old.GuestId = account.GuestId;
            old.Token = account.Token;
            old.DeviceId = (string)request["device_id"];
            server_.accounts_[old.GuestId] = old;
            return new JsonObject { ["contents"] = old.Save.ToJsonString() };
        }
    }
}
