/*
 * Starts external programs for the app and darkens window title bars. StartAgent builds one
 * cmd.exe command line from the config's work folder and the flags OrtakScope derives from the
 * configured scope, and reports failure as a returned message instead of throwing. OpenWorkFolder
 * and StartCowork swallow every error. FindClaudeDesktop probes a fixed list of per-user install
 * paths, and StartCowork opens a download page when none of them exists. WindowChromeFix sets
 * dark-mode, border and caption attributes on a WPF window's native handle through dwmapi.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Interop;

namespace Ortak
{
    /// <summary>
    /// Pokretanje agenta (Claude Code u cmd prozoru) u radnom folderu, otvaranje
    /// radnog foldera i pokretanje Claude Desktop aplikacije.
    /// </summary>
    internal static class Launcher
    {
        /// <summary>Pokreće agenta u cmd sesiji. Vraća "" ako je uspelo, ili poruku greške.</summary>
        public static string StartAgent(OrtakConfig cfg)
        {
            try
            {
                // A blank or missing work folder stops here, before any process starts, so the
                // caller gets a readable message.
                if (string.IsNullOrWhiteSpace(cfg.WorkDir) || !Directory.Exists(cfg.WorkDir))
                    return "Radni folder ne postoji: " + cfg.WorkDir;

                // A blank ClaudeCmd falls back to OrtakConfig.DetectClaude; a configured value
                // always wins.
                string claudeCmd = string.IsNullOrWhiteSpace(cfg.ClaudeCmd) ? OrtakConfig.DetectClaude() : cfg.ClaudeCmd;

                StringBuilder claudeArgs = new StringBuilder();
                // Each flag starts with a space so the whole builder can be appended straight
                // after the quoted executable.
                claudeArgs.Append(" --permission-mode ").Append(OrtakScope.PermissionMode(cfg.Scope));

                string allowed = OrtakScope.AllowedTools(cfg.Scope);
                // Tool lists are added only when the scope yields one, so no bare flag is ever
                // passed.
                if (!string.IsNullOrEmpty(allowed))
                    claudeArgs.Append(" --allowedTools ").Append(allowed);

                string disallowed = OrtakScope.DisallowedTools(cfg.Scope);
                if (!string.IsNullOrEmpty(disallowed))
                    claudeArgs.Append(" --disallowedTools ").Append(disallowed);

                // The trailing backslash is trimmed because "C:\Work\" inside quotes would end in
                // \", which argument parsers can read as an escaped quote.
                claudeArgs.Append(" --add-dir \"").Append(cfg.WorkDir.TrimEnd('\\')).Append("\"");

                ProcessStartInfo psi = new ProcessStartInfo();
                psi.FileName = "cmd.exe";
                // /k keeps the console open after the agent exits; the && chain sets the title,
                // changes drive and folder with cd /d, then runs the quoted command, each step
                // only if the previous one succeeded.
                psi.Arguments = "/k title Ortak - agent firme && cd /d \"" + cfg.WorkDir + "\" && \"" + claudeCmd + "\"" + claudeArgs;
                psi.WorkingDirectory = cfg.WorkDir;
                psi.UseShellExecute = true;
                Process.Start(psi);

                return "";
            }
            catch (Exception ex)
            {
                // An empty string signals success, so any exception, including a failed
                // Process.Start, is turned into a non-empty message.
                return ex.Message;
            }
        }

        public static void OpenWorkFolder(OrtakConfig cfg)
        {
            try
            {
                // The folder is created when missing, then opened through the shell; any failure
                // is ignored.
                if (!Directory.Exists(cfg.WorkDir)) Directory.CreateDirectory(cfg.WorkDir);
                Process.Start(new ProcessStartInfo { FileName = cfg.WorkDir, UseShellExecute = true });
            }
            catch { }
        }

        /// <summary>
        /// Claude Desktop se instalira po korisniku, u lokalni profil (%LOCALAPPDATA%),
        /// a ne u Program Files. Ovde proveravamo poznate lokacije.
        /// </summary>
        public static string FindClaudeDesktop()
        {
            string local = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
            // Paths are relative to the local application data folder and tried in order; the
            // first existing file wins, and "" means none was found.
            string[] candidates = new string[]
            {
                @"AnthropicClaude\claude.exe",
                @"Programs\Claude\Claude.exe",
                @"Claude\Claude.exe"
            };
            foreach (string c in candidates)
            {
                try
                {
                    string path = Path.Combine(local, c);
                    if (File.Exists(path)) return path;
                }
                catch { }
            }
            return "";
        }

        public static void StartCowork()
        {
            string claudeExe = FindClaudeDesktop();
            try
            {
                if (!string.IsNullOrEmpty(claudeExe))
                    Process.Start(new ProcessStartInfo { FileName = claudeExe, UseShellExecute = true });
                else
                    ClaudeSetup.OpenUrl("https://claude.ai/download");
            }
            catch { }
        }
    }

    /// <summary>
    /// Boja naslovne linije prozora u DWM-u (sistemski okvir/dugmad) — tamna
    /// naslovna linija umesto bele iz Windows-a.
    /// </summary>
    internal static class WindowChromeFix
    {
        /// <summary>
        /// DWM attribute ids; each value passed with them is a 32-bit int.
        /// </summary>
        private const int DWMWA_USE_IMMERSIVE_DARK_MODE = 20;
        private const int DWMWA_BORDER_COLOR = 34;
        private const int DWMWA_CAPTION_COLOR = 35;
        private const int TITLEBAR_COLORREF = 0x2B2014; // #14202B
        [DllImport("dwmapi.dll")]
        private static extern int DwmSetWindowAttribute(IntPtr hwnd, int attr, ref int value, int size);

        public static void Apply(Window w)
        {
            try
            {
                IntPtr hwnd = new WindowInteropHelper(w).Handle;
                // The handle stays zero until the native window exists, so calling Apply too early
                // does nothing.
                if (hwnd == IntPtr.Zero) return;
                int dark = 1;
                Set(hwnd, DWMWA_USE_IMMERSIVE_DARK_MODE, ref dark);
                int color = TITLEBAR_COLORREF;
                // Border and caption get the same colour so they match.
                Set(hwnd, DWMWA_BORDER_COLOR, ref color);
                Set(hwnd, DWMWA_CAPTION_COLOR, ref color);
            }
            catch { }
        }

        private static void Set(IntPtr hwnd, int attr, ref int value)
        {
            // The size is 4 bytes for the int value; the returned HRESULT is ignored and
            // exceptions are swallowed, so an unsupported attribute only leaves the default look.
            try { DwmSetWindowAttribute(hwnd, attr, ref value, 4); }
            catch { }
        }
    }
}
