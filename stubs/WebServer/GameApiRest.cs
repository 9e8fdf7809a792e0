// Stand-in for the game's API server (see GameApi.cs): the version check, grace matchings, the local data save and the world mesh.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;

namespace WebServer
{
    public partial class GameApi
    {
        public const int YaorozuGraceMatchingInvalidYaorozuGraceMatchingID = 10110601;
        public const int YaorozuGraceMatchingNotEnoughYaorozuGrace = 10110602;
        /// <summary>The status the client reads as "this app version is out of date" (CustomYieldInstructionBase).</summary>
        public const int AppVersionOutOfDate = 427;

        /// <summary>The local data each account last saved (savedata/save-local-data).</summary>
        readonly Dictionary<Account, string> localData_ = new Dictionary<Account, string>();
        /// <summary>The world mesh's weights of each big block players have walked (world-mesh/*), one per sub-block (50 x 50).</summary>
        readonly Dictionary<int, int[]> worldMesh_ = new Dictionary<int, int[]>();
        const int SubBlockNum = 50 * 50;

        /// <summary>The server's address, unless the app version is below the server's StandInServer.MinimumAppVersion.</summary>
        JsonNode VersionCheck(string appVersion)
        {
            Version minimum, version;
            if (Version.TryParse(server_.MinimumAppVersion ?? string.Empty, out minimum)
                && (!Version.TryParse(appVersion ?? string.Empty, out version) || version < minimum))
            {
                throw new ServerError(AppVersionOutOfDate, new JsonObject { ["status"] = "NG", ["rescode"] = "E_" + AppVersionOutOfDate, ["exception"] = string.Empty });
            }
            return new JsonObject { ["server_url"] = server_.GameUrl };
        }

        /// <summary>
        /// A grace matching of the shipped GraceMatching table is made when each of its yaorozu has its grace (the
        /// account's likability reaches the yaorozu's graceThreshold_, as YaorozuData.IsGetGrace reads it); the save
        /// data then lists it in yaorozu_grace_matching_ids.
        /// </summary>
        JsonNode CreateGraceMatching(Account account, JsonObject request)
        {
            int id = (int?)request["yaorozu_grace_matching_master_id"] ?? 0;
            var matching = server_.MasterData("GraceMatching/GraceMatching").FirstOrDefault(x => (int)x["id_"] == id);
            if (matching == null) { throw Error(YaorozuGraceMatchingInvalidYaorozuGraceMatchingID); }
            var likability = account.Save["yaorozu_likability"].AsArray();
            foreach (int member in matching["yaorozus_"].AsArray().Select(x => (int)x))
            {
                int value = likability.Where(x => (int)x["yaorozu_master_id"] == member).Select(x => (int)x["value"]).FirstOrDefault();
                var yaorozu = JsonNode.Parse(File.ReadAllText(Path.Combine(server_.MasterDataFolder, "Yaorozu", member + ".asset.json")));
                if (value < (int)yaorozu["fields"]["graceThreshold_"]) { throw Error(YaorozuGraceMatchingNotEnoughYaorozuGrace); }
            }
            var ids = account.Save["yaorozu_grace_matching_ids"].AsArray();
            if (!ids.Any(x => (int)x == id)) { ids.Add(id); }
            return new JsonObject();
        }

        JsonNode SaveLocalData(Account account, JsonObject request)
        {
            localData_[account] = (string)request["contents"] ?? string.Empty;
            return new JsonObject();
        }

        /// <summary>The weights of the asked big blocks that players have walked; the others stay at the client's default.</summary>
        JsonNode WorldMeshWeights(JsonObject request)
        {
            var ids = (request["big_block_ids"] as JsonArray ?? new JsonArray()).Select(x => (int)x).Where(worldMesh_.ContainsKey);
            return new JsonObject
            {
                ["status"] = "OK",
                ["results"] = new JsonArray(ids.Select(id => (JsonNode)new JsonObject { ["big_block_id"] = id, ["weights"] = new JsonArray(worldMesh_[id].Select(w => (JsonNode)w).ToArray()) }).ToArray()),
            };
        }

        /// <summary>Each sub-block a player walked adds 1 to its weight (from 1, the client's default); a subtraction takes it back.</summary>
        JsonNode IntegrateWorldMesh(JsonObject request)
        {
            Integrate(request["add"] as JsonArray, 1);
            Integrate(request["subtract"] as JsonArray, -1);
            return new JsonObject();
        }

        void Integrate(JsonArray lists, int delta)
        {
            foreach (var list in lists ?? new JsonArray())
            {
                int id = (int)list["big_block_id"];
                int[] weights;
                if (!worldMesh_.TryGetValue(id, out weights)) { worldMesh_[id] = weights = Enumerable.Repeat(1, SubBlockNum).ToArray(); }
                foreach (int block in (list["block_ids"] as JsonArray ?? new JsonArray()).Select(x => (int)x).Where(x => x >= 0 && x < SubBlockNum))
                {
                    weights[block] = Math.Max(1, weights[block] + delta);
                }
            }
        }
    }
}
