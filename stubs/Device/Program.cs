// The console phone (no Android counterpart): starts the server stand-in in-process on 127.0.0.1 (unless --server
// names a running one), boots the app on the Android stand-in, then runs one command per line from standard input and
// prints what changed. The device's lines go to standard output; what the app itself writes to the console goes to
// standard error.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using AndroidHost;
using Cynelin.Server;
using Microsoft.AspNetCore.Builder;

public static class Program
{
    public static int Main(string[] args)
    {
        string data = null, server = null;
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
            else if (args[i] == "--server" && i + 1 < args.Length) server = args[++i];
            else
            {
                Console.Error.WriteLine("usage: Device [--data <dir>] [--server <url>]");
                return 2;
            }
        }
        data = Path.GetFullPath(data ?? Path.Combine(Path.GetTempPath(), "cynelin-device-" + Guid.NewGuid().ToString("N").Substring(0, 8)));
        Directory.CreateDirectory(Path.Combine(data, "Documents"));
        Environment.SetEnvironmentVariable("HOME", data);

        var output = Console.Out;
        output.NewLine = "\n";
        Console.SetOut(Console.Error);

        WebApplication started = null;
        if (server == null)
        {
            started = ServerHost.Start("http://127.0.0.1:0");
            server = started.Urls.First();
        }
        server = server.TrimEnd('/');
        Environment.SetEnvironmentVariable("SERVER_API_URL", server);
        output.WriteLine($"device: data={data} server={server}");

        var device = Device.Boot(Assembly.Load("comcynelincoapp"), data);
        Print(output, device.BootOutput);
        string line;
        while (!device.Killed && (line = Console.In.ReadLine()) != null)
        {
            line = line.Trim();
            if (line == "quit") break;
            if (line.Length == 0 || line.StartsWith("#")) continue;
            output.WriteLine("> " + line);
            Print(output, device.Run(line));
        }
        started?.StopAsync().Wait(TimeSpan.FromSeconds(5));
        return 0;
    }

    private static void Print(TextWriter output, string text)
    {
        if (!string.IsNullOrEmpty(text)) output.WriteLine(text);
        output.Flush();
    }
}
