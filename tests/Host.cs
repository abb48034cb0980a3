using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace Program.Tests
{
    /// <summary>Runs the start command, the host under mono, on a data folder with commands on its standard input.</summary>
    public sealed class Host : IDisposable
    {
        public Host()
            : this(Path.Combine(Path.GetTempPath(), "program-tests-" + Path.GetRandomFileName()))
        {
        }

        public Host(string dataFolder)
        {
            DataFolder = dataFolder;
        }

        public string DataFolder { get; }

        /// <summary>The seed of the engine's random numbers, so that the pieces that fall in are the same each run.</summary>
        public int? Seed { get; set; }

        /// <summary>The scene that the start command opens instead of the first one.</summary>
        public string Scene { get; set; }

        public string Run(params string[] commands)
        {
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Example.exe");
            var start = new ProcessStartInfo("mono", "\"" + exe + "\"" + (Scene != null ? " " + Scene : ""))
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false
            };
            start.EnvironmentVariables["PROGRAM_DATA"] = DataFolder;
            // Downloads go under the user's documents, which here are the data folder.
            start.EnvironmentVariables["HOME"] = DataFolder;
            if (Seed.HasValue)
            {
                start.EnvironmentVariables["PROGRAM_SEED"] = Seed.ToString();
            }
            using (Process process = Process.Start(start))
            {
                var error = process.StandardError.ReadToEndAsync();
                var output = process.StandardOutput.ReadToEndAsync();
                foreach (string command in commands)
                {
                    process.StandardInput.WriteLine(command);
                }
                process.StandardInput.Close();
                if (!process.WaitForExit(120000))
                {
                    process.Kill();
                    throw new TimeoutException("The host did not end: " + output.Result);
                }
                ExitCode = process.ExitCode;
                return output.Result + error.Result;
            }
        }

        public int ExitCode { get; private set; }

        /// <summary>
        /// Runs the start command, then the commands and a last `show`, for a single profile that
        /// has seen the first-start story, set up by the test, and with no saved level.
        /// </summary>
        public static string AsProfile(Action<UserData> setup, params string[] commands)
        {
            InProcess.Use();
            UserDataConfig config = UserDataConfig.Instance;
            foreach (UserData data in config.userDatas.ToList())
            {
                config.userDatas.Remove(data);
                data.Remove();
            }
            string streamingAssets = Path.Combine(InProcess.DataFolder, "StreamingAssets");
            foreach (string save in Directory.Exists(streamingAssets) ? Directory.GetFiles(streamingAssets, "SavedLevelData*") : new string[0])
            {
                File.Delete(save);
            }
            config.CreateNewUserData("Player");
            UserData player = config.userDatas.Single();
            player.isFirstStartAdventureMode = false;
            setup(player);
            player.Save();
            return new Host(InProcess.DataFolder) { Seed = 1 }.Run(new[] { "wait 3" }.Concat(commands).Append("show").ToArray());
        }

        /// <summary>The single profile as it reads back from its file.</summary>
        public static UserData Saved()
        {
            var reread = new UserDataConfig();
            reread.Init();
            return reread.userDatas.Single();
        }

        /// <summary>Plays a level from the book: the profile has reached it and chosen it, and a `show` follows the level's start.</summary>
        public static string PlayLevel(int level, params string[] commands) => AsProfile(player =>
        {
            player.levelIndex = level;
            player.lastUnlockedLevelIndex = level;
        }, new[] { "click Adventure", "wait 2", "click PlayButton", "wait 1", "show" }.Concat(commands).ToArray());

        /// <summary>The board's rows in the last `show`, as piece ids; '.' for an empty cell, and '*' after a piece that is busy.</summary>
        public static string[][] Board(string output) => LastShow(output).Where(l => l.StartsWith("board ") && !char.IsLetter(l.Substring(5).Trim()[0]))
            .Select(l => l.Substring(5).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)).ToArray();

        /// <summary>The board's state in the last `show`: WaitForSwap, Swap, FakeSwap, Destroy or Move.</summary>
        public static string BoardState(string output) => LastShow(output).Single(l => l.StartsWith("board ") && char.IsLetter(l.Substring(5).Trim()[0])).Substring(6);

        /// <summary>The text that an object shows in the last `show`.</summary>
        public static string Text(string output, string pathEnd)
        {
            string line = LastShow(output).Last(l => l.Contains(pathEnd + " text=\""));
            int start = line.IndexOf(" text=\"", StringComparison.Ordinal) + 7;
            return line.Substring(start, line.Length - start - 1);
        }

        /// <summary>The output up to each `show`'s end, one a show.</summary>
        public static string[] Shows(string output)
        {
            var shows = new System.Collections.Generic.List<string>();
            for (int end = output.IndexOf("== end", StringComparison.Ordinal); end >= 0; end = output.IndexOf("== end", end + 1, StringComparison.Ordinal))
            {
                shows.Add(output.Substring(0, end + 6));
            }
            return shows.ToArray();
        }

        /// <summary>The lines of the last `show` in the output.</summary>
        public static string[] LastShow(string output)
        {
            string[] lines = output.Split('\n').Select(l => l.TrimEnd('\r')).ToArray();
            int start = Array.LastIndexOf(lines, "== show");
            int end = Array.IndexOf(lines, "== end", start);
            return lines.Skip(start + 1).Take(end - start - 1).ToArray();
        }

        public void Dispose()
        {
            if (Directory.Exists(DataFolder))
            {
                Directory.Delete(DataFolder, true);
            }
        }
    }
}
