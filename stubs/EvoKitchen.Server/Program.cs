// Starts the EvoKitchen server stand-in: EvoKitchen.Server.exe [prefix] [--update-menu]
using System;
using System.Linq;
using System.Threading;
using EvoKitchen.Server;

var prefix = args.FirstOrDefault(a => !a.StartsWith("--")) ?? "http://127.0.0.1:5080/";
new EvoKitchenServer(prefix) { UpdateMenuEnabled = args.Contains("--update-menu") }.Start();
Console.WriteLine($"EvoKitchen server stand-in listening on {prefix}");
Thread.Sleep(Timeout.Infinite);
