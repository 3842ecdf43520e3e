using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace MacMBoxExport.Tests
{
    /// <summary>Starts the built program as a user would and feeds it window actions on standard input.</summary>
    public static class ProgramRun
    {
        /// <summary>A fresh home folder, so that each run has its own config file and logs.</summary>
        public static string NewHome()
        {
            string home = Path.Combine(Path.GetTempPath(), "mbx-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(home);
            return home;
        }

        /// <summary>Runs the program with the given lines as its input and returns what it printed.</summary>
        public static string Run(string home, params string[] lines)
        {
            var info = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "MacMBoxExport.dll"))
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            info.Environment["HOME"] = home;
            info.Environment.Remove("XDG_CONFIG_HOME");
            info.Environment["http_proxy"] = "http://127.0.0.1:8085";
            info.Environment["MBX_DROPBOX_DIR"] = Path.Combine(home, "dropbox");
            info.Environment["MBX_GDRIVE_DIR"] = Path.Combine(home, "gdrive");
            using (var process = Process.Start(info))
            {
                process.StandardInput.Write(string.Join("\n", lines) + "\n");
                process.StandardInput.Close();
                var error = process.StandardError.ReadToEndAsync();
                string output = process.StandardOutput.ReadToEnd();
                if (!process.WaitForExit(300000))
                    process.Kill();
                return output + error.Result;
            }
        }

        /// <summary>
        /// Exports the accounts ("email,password" rows) from the seed IMAP server through the source
        /// batch dialog to the destination type and folder, then waits for the run to end. Rows that
        /// begin with "set " are further window settings.
        /// </summary>
        public static string Export(string home, string type, string dest, params string[] accounts)
        {
            string csv = Path.Combine(home, "accounts.csv");
            File.WriteAllLines(csv, accounts.Where(a => !a.StartsWith("set ")));
            return Run(home, new[] { "set Tab1Host 127.0.0.1", "set Tab1Port 10143", "set Tab2Combo " + type, "set Tab2DestPath " + dest }
                .Concat(accounts.Where(a => a.StartsWith("set ")))
                .Concat(new[] { "segue BatchModeDlg", "set CsvPath " + csv, "click StartButton", "wait Batch mode completed", "quit" }).ToArray());
        }

        /// <summary>The window actions of one source batch export of the accounts in home/accounts.csv.</summary>
        public static string[] Job(string home, string type, string folder) => new[] { "set Tab2Combo " + type, "set Tab2DestPath " + Path.Combine(home, folder),
            "segue BatchModeDlg", "set CsvPath " + Path.Combine(home, "accounts.csv"), "click StartButton", "wait Batch mode completed" };

        /// <summary>The program's log files under a home folder given to Run.</summary>
        public static string Log(string home, string name = "MacMBoxExport.log")
        {
            string path = Path.Combine(home, ".config", "MacMBoxExport", name);
            return File.Exists(path) ? File.ReadAllText(path) : "";
        }
    }
}
