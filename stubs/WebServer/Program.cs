// Stand-in for the game's web servers: starts StandInServer on 127.0.0.1 (arguments: port, asset folder, product ids
// the shop sells and quest ids players may choose, both comma-separated).
using System;
using System.Threading;

namespace WebServer
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            int port = args.Length > 0 ? int.Parse(args[0]) : 8780;
            string assetFolder = args.Length > 1 ? args[1] : "AssetBundles";
            using (var server = new StandInServer(port, assetFolder))
            {
                if (args.Length > 2)
                {
                    server.Products.AddRange(args[2].Split(',', StringSplitOptions.RemoveEmptyEntries));
                }
                if (args.Length > 3)
                {
                    server.Quests.AddRange(Array.ConvertAll(args[3].Split(',', StringSplitOptions.RemoveEmptyEntries), int.Parse));
                }
                server.Start();
                Console.WriteLine("Stand-in web servers at " + server.BaseUrl + " (game/, account/, vulcan, assets/ from " + assetFolder + ")");
                var quit = new ManualResetEvent(false);
                Console.CancelKeyPress += (sender, e) => { e.Cancel = true; quit.Set(); };
                quit.WaitOne();
            }
            return 0;
        }
    }
}
