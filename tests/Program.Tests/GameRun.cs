using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;

namespace Program.Tests
{
    /// <summary>
    /// Runs the game as the example does (example/: the phone app's stand-in, the launcher, the player loop), in a
    /// process of its own, with launch settings and the player's input lines; returns what it printed.
    /// </summary>
    public static class GameRun
    {
        public static readonly string Root = System.Linq.Enumerable.First(
            typeof(GameRun).Assembly.GetCustomAttributes(typeof(System.Reflection.AssemblyMetadataAttribute), false)
                .Cast<System.Reflection.AssemblyMetadataAttribute>(), a => a.Key == "ProjectRoot").Value;

        /// <summary>The settings file of example/settings for the scene, with the given keys changed.</summary>
        public static JsonObject Settings(string scene, string changes = null)
        {
            var s = JsonNode.Parse(File.ReadAllText(Path.Combine(Root, "example", "settings", scene + ".json"))).AsObject();
            if (changes != null)
                foreach (var kv in JsonNode.Parse(changes).AsObject()) s[kv.Key] = kv.Value?.DeepClone();
            return s;
        }

        /// <summary>Runs until the game quits or the input ends (with keepInputOpen, until it quits or the timeout).</summary>
        public static Result Run(JsonObject settings, string input, int timeoutSeconds = 60, bool keepInputOpen = false)
        {
            string file = Path.GetTempFileName();
            File.WriteAllText(file, settings.ToJsonString());
            var start = new ProcessStartInfo("dotnet")
            {
                RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true,
                WorkingDirectory = Root,
            };
            start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Example.dll"));
            start.ArgumentList.Add(file);
            start.Environment["PROGRAM_ASSETS"] = Path.Combine(Root, "assets");
            using var p = Process.Start(start);
            var output = p.StandardOutput.ReadToEndAsync();
            var errors = p.StandardError.ReadToEndAsync();
            p.StandardInput.Write(input.Replace("\r", ""));
            if (!keepInputOpen) p.StandardInput.Close();
            bool ended = p.WaitForExit(timeoutSeconds * 1000);
            if (!ended) p.Kill(true);
            p.WaitForExit();
            File.Delete(file);
            return new Result { Ended = ended, Output = output.Result + errors.Result };
        }

        /// <summary>An input line: the app forwards a class-server (IRC) message with that key and payload.</summary>
        public static string Irc(string key, string info, string sender = "t_801") =>
            "push app.app.api.ircMessage {\"key\":\"" + key + "\",\"sender\":\"" + sender + "\",\"messageInfo\":" + info + "}\n";

        public class Result
        {
            public bool Ended;
            public string Output;

            /// <summary>The text of the n-th `screen` print (from 0).</summary>
            public string Screen(int n) => System.Text.RegularExpressions.Regex.Split(Output, "(?m)^ApplicationQuit$")[n + 1];
            public override string ToString() => Output;
        }
    }
}
