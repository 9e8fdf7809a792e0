using System;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;

/// <summary>
/// Loads the game and this test assembly into a load context of their own and creates a
/// NetClient there, so two clients in one test process keep separate static state, as two
/// game processes would.
/// </summary>
public class IsolatedClient : AssemblyLoadContext
{
    private readonly string directory_;

    private IsolatedClient() : base(true)
    {
        directory_ = AppContext.BaseDirectory;
    }

    protected override Assembly Load(AssemblyName name)
    {
        if (name.Name == "Game" || name.Name == "Game.Tests")
        {
            return LoadFromAssemblyPath(Path.Combine(directory_, name.Name + ".dll"));
        }
        return null;
    }

    public static dynamic Create(int port, string client = "NetClient")
    {
        IsolatedClient context = new IsolatedClient();
        Type type = context.LoadFromAssemblyName(new AssemblyName("Game.Tests")).GetType(client);
        return Activator.CreateInstance(type, port);
    }
}
