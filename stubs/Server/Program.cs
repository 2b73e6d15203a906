// Stand-in for the app's backend server, run alone:
//   dotnet run --project stubs/Server -- --urls http://127.0.0.1:5080
// It listens on 127.0.0.1 only (default port 5080) until stopped with Ctrl+C.
using System;

namespace Cynelin.Server
{
    internal static class Program
    {
        private static void Main(string[] args)
        {
            string url = null;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--urls" && i + 1 < args.Length) url = args[++i];
                else if (args[i].StartsWith("--urls=", StringComparison.Ordinal)) url = args[i].Substring(7);
            }
            var app = ServerHost.Build(url?.Split(';')[0], quiet: false);
            app.Run();
        }
    }
}
