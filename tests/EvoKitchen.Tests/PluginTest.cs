/*
 * Base for tests that run the real plug-in. Each instance starts a server and writes a config file
 * naming that server into a new temp folder. It then starts the in-memory FrontHost on that folder
 * and creates the EntryPoint. Derived tests reach the plug-in's services through the static
 * container and check the server's PointState for the restaurant's token. Dispose waits for the
 * worker's first ping and batch, then disposes the plug-in and the server.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Autofac;
using EvoKitchen.Server;
using Plugin;
using Resto.Front.Api.Host;
using Xunit;

namespace EvoKitchen.Tests;

/// <summary>
/// The plug-in's container is static, so tests in this collection run one at a time rather than
/// sharing it.
/// </summary>
[CollectionDefinition(nameof(PluginTest), DisableParallelization = true)]
public class PluginCollection { }

/// <summary>Starts the plug-in on the in-memory host, with its config pointing at an in-process server stand-in.</summary>
[Collection(nameof(PluginTest))]
public abstract class PluginTest : IDisposable
{
    protected readonly EvoKitchenServer Server = new EvoKitchenServer().Start();
    /// <summary>
    /// Each instance gets its own GUID-named folder, so no two tests share a config file.
    /// </summary>
    protected readonly string ConfigPath = Path.Combine(Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName, "evo_kitchen_config.xml");
    protected readonly FrontHost Host;
    protected readonly EntryPoint Plugin;

    protected PluginTest()
    {
        File.WriteAllText(ConfigPath, $"<EvoKitchenConfig><Server>{Server.Prefix}</Server></EvoKitchenConfig>");
        Host = new FrontHost(Path.GetDirectoryName(ConfigPath));
        Plugin = new EntryPoint();
    }

    protected static IContainer Container => global::Plugin.Sdk.Wpf.PluginContext.Container;

    /// <summary>
    /// The restaurant's id, as a string, is the token the server files this point under.
    /// </summary>
    protected string Token => Host.Restaurant.Id.ToString();

    /// <summary>
    /// GetOrAdd lets a test read or set the point's state before the plug-in has contacted the
    /// server.
    /// </summary>
    protected PointState Point => Server.Points.GetOrAdd(Token, _ => new PointState());

    /// <summary>
    /// Polls every 50 ms for up to 20 seconds. It returns one last check of the condition, so a
    /// condition met right at the timeout still counts.
    /// </summary>
    protected static bool WaitFor(Func<bool> condition)
    {
        var watch = Stopwatch.StartNew();
        while (!condition() && watch.Elapsed < TimeSpan.FromSeconds(20))
        {
            Thread.Sleep(50);
        }

        return condition();
    }

    public void Dispose()
    {
        // The result is ignored, so a point that never pings only delays disposal by 20 seconds;
        // it does not fail the test.
        WaitFor(() => Point.Pings > 0 && Point.Batches.Count > 0); // no worker's run at start is left behind
        Plugin.Dispose();
        Server.Dispose();
    }
}
