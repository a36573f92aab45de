using System;
using System.Diagnostics;
using System.IO;

namespace Ortak
{
    /// <summary>Stanje Claude Code-a na ovom računaru.</summary>
    internal class BrainStatus
    {
        public bool Installed;
        public bool LoggedIn;
        public string Version = "";

        public string Short()
        {
            if (!Installed) return "Claude Code nije instaliran";
            if (!LoggedIn) return "Claude Code " + Version + " — niko nije prijavljen";
            return "Claude Code " + Version;
        }
    }

    /// <summary>
    /// Mozak agenta: provera, instalacija i prijava za Claude Code.
    /// </summary>
    internal static class ClaudeSetup
    {
        private static string Cmd(string claudeCmd)
        {
            return string.IsNullOrWhiteSpace(claudeCmd) ? OrtakConfig.DetectClaude() : claudeCmd;
        }

        /// <summary>
        /// Runs "claude --version". It runs on a background thread and on a timer, so it never
        /// throws: any failure means not installed.
        /// </summary>
        public static BrainStatus Check(string claudeCmd)
        {
            BrainStatus st = new BrainStatus();
            try
            {
                ProcessStartInfo psi = new ProcessStartInfo(Cmd(claudeCmd), "--version");
                psi.UseShellExecute = false;
                psi.CreateNoWindow = true;
                psi.RedirectStandardOutput = true;
                using (Process p = Process.Start(psi))
                {
                    var output = p.StandardOutput.ReadToEndAsync();
                    if (!p.WaitForExit(15000))
                    {
                        try { p.Kill(); } catch { }
                        return st;
                    }
                    st.Installed = p.ExitCode == 0;
                    if (output.Wait(15000)) st.Version = output.Result.Trim().Split(' ', '\r', '\n')[0];
                }
                string credentials = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".claude", ".credentials.json");
                st.LoggedIn = st.Installed && File.Exists(credentials);
            }
            catch { }
            return st;
        }

        public static void OpenUrl(string url)
        {
            try { Process.Start(new ProcessStartInfo { FileName = url, UseShellExecute = true }); }
            catch { }
        }

        public static void OpenSubscriptionPage()
        {
            OpenUrl("https://claude.ai/upgrade");
        }

        /// <summary>Zvanični Anthropic instaler za Windows, u cmd prozoru.</summary>
        public static void StartInstall()
        {
            OpenConsole("Ortak - instalacija", "powershell -NoProfile -ExecutionPolicy Bypass -Command \"irm https://claude.ai/install.ps1 | iex\"");
        }

        /// <summary>Prvo pokretanje claude komande prijavljuje korisnika preko pretraživača.</summary>
        public static void StartLogin(string claudeCmd)
        {
            OpenConsole("Ortak - prijava", "\"" + Cmd(claudeCmd) + "\"");
        }

        private static void OpenConsole(string title, string command)
        {
            // A failure to start throws, and the button handler shows it in the status bar.
            ProcessStartInfo psi = new ProcessStartInfo();
            psi.FileName = "cmd.exe";
            psi.Arguments = "/k title " + title + " && " + command;
            psi.UseShellExecute = true;
            Process.Start(psi);
        }
    }
}
