using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace Program.Tests
{
    /// <summary>Runs the start command, the host under mono, on a data folder with commands on its standard input.</summary>
    public sealed class Host : IDisposable
    {
        public string DataFolder { get; } = Path.Combine(Path.GetTempPath(), "program-tests-" + Path.GetRandomFileName());

        public string Run(params string[] commands)
        {
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Example.exe");
            var start = new ProcessStartInfo("mono", "\"" + exe + "\"")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false
            };
            start.EnvironmentVariables["PROGRAM_DATA"] = DataFolder;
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
