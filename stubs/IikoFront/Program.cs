// Stand-in for iikoFront, the host program: IikoFront.exe [configs folder]. It loads the plug-in (it checks no licence),
// takes typed orders (order <product> <amount> ...) and disposes the plug-in on quit or at the end of input.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Resto.Front.Api.Data.Orders;
using Resto.Front.Api.Host;

var host = new FrontHost(Path.GetFullPath(args.FirstOrDefault() ?? "stubs/IikoFront/config"));
var plugin = new Plugin.EntryPoint();
Console.WriteLine($"Plugins menu: {string.Join(", ", host.Buttons.Select(b => b.Caption))}");
string line;
while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
{
    var words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
    if (words.Length < 3 || words.Length % 2 == 0 || words[0] != "order")
    {
        Console.WriteLine("order <product> <amount> [<product> <amount> ...] | quit");
        continue;
    }

    var items = Enumerable.Range(0, words.Length / 2)
        .Select(i => (IOrderRootItem)new ProductItem(host.Product(words[2 * i + 1]), decimal.Parse(words[2 * i + 2], CultureInfo.InvariantCulture)));
    Console.WriteLine($"Order {host.AddOrder(items.ToArray()).Revision} added");
}

plugin.Dispose();
