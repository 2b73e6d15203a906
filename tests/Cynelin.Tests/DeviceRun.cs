// Test helper: runs the console device (stubs/Device) as a subprocess, fed device commands, against one server
// stand-in that the test process hosts for all tests, so tests can also read what the server holds.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Cynelin.Server;
using Microsoft.AspNetCore.Builder;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Cynelin.Tests
{
    public static class DeviceRun
    {
        private static readonly Lazy<WebApplication> _server = new Lazy<WebApplication>(() => ServerHost.Start("http://127.0.0.1:0"));

        public static string ServerUrl => _server.Value.Urls.First();

        public static ServerState Server => ServerHost.StateOf(_server.Value);

        public static string NewDataFolder() => Path.Combine(Path.GetTempPath(), "cynelin-test-" + Guid.NewGuid().ToString("N"));

        public const string ConsoleMarker = "\n== console ==\n";

        public static string NewEmail(string name) => $"{name}.{Guid.NewGuid():N}@example.org";

        /// <summary>The commands that register a new account from Onboarding, with the password Abcdef12!.</summary>
        public static string[] Register(string email) => new[]
        {
            "click btnOnboardingGoLogin", "click btn_register", "type registerEtName Ann Lee", "type registerEtEmail " + email,
            "type registerEtPassword Abcdef12!", "click registerBtnRegister"
        };

        public static string NewFile(string folder, string name, string text)
        {
            Directory.CreateDirectory(folder);
            var path = Path.Combine(folder, name);
            File.WriteAllText(path, text);
            return path;
        }

        /// <summary>The commands that check the document at path from Main, uploading it at once.</summary>
        public static string[] CheckDocument(string path) => new[] { "file " + path, "click btnMainAnalyzeFile", "click UploadTextFile_XBtnUpload" };

        /// <summary>Reads what the server holds, under its lock.</summary>
        public static T OnServer<T>(Func<ServerState, T> read)
        {
            lock (Server.Gate) return read(Server);
        }

        /// <summary>
        /// Starts the device on the data folder, sends the commands and quit, and returns what it printed, then
        /// after ConsoleMarker what the app wrote to its console.
        /// </summary>
        public static string Run(string dataFolder, params string[] commands)
        {
            var device = Path.Combine(AppContext.BaseDirectory, "Device.dll");
            var start = new ProcessStartInfo("dotnet", $"\"{device}\" --data \"{dataFolder}\" --server {ServerUrl}")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false
            };
            using (var process = Process.Start(start))
            {
                var console = new System.Text.StringBuilder();
                process.ErrorDataReceived += (sender, args) => { lock (console) console.AppendLine(args.Data); };
                process.BeginErrorReadLine();
                foreach (var command in commands.Append("quit"))
                {
                    process.StandardInput.WriteLine(command);
                }

                process.StandardInput.Close();
                var output = process.StandardOutput.ReadToEndAsync();
                if (!process.WaitForExit(240000))
                {
                    process.Kill(true);
                }

                process.WaitForExit();
                lock (console) return output.Result + ConsoleMarker + console;
            }
        }

        /// <summary>
        /// The lines the device printed after the given command (its n-th run, counting from 1).
        /// </summary>
        public static string After(this string output, string command, int occurrence = 1)
        {
            var start = -1;
            for (int i = 0; i < occurrence; i++)
            {
                start = output.IndexOf("> " + command + "\n", start + 1, StringComparison.Ordinal);
            }

            Assert.True(start >= 0, $"the device did not run '{command}':\n{output}");
            var end = output.IndexOf("\n> ", start + 2, StringComparison.Ordinal);
            if (end < 0) end = output.IndexOf(ConsoleMarker, StringComparison.Ordinal);
            return output.Substring(start, end - start);
        }
    }
}
