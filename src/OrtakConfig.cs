/*
 * Holds the app's settings as public fields with defaults, and reads and writes them as one flat
 * JSON object in config.json under PackManager.Root. Load starts from a fresh object, overwrites
 * each field whose key is present through the Json helpers, and swallows any read or parse
 * failure, so callers always get a usable object. Save rebuilds the whole file from the fields
 * alone, so any other key in the file is dropped on the next save. Load calls Save itself when
 * there is no install id, which creates the folder and the file on first run. DetectClaude
 * supplies the Claude Code command when ClaudeCmd is blank.
 */
using System;
using System.IO;
using System.Text;

namespace Ortak
{
    /// <summary>
    /// Podešavanja aplikacije, u config.json pod PackManager.Root.
    /// </summary>
    internal class OrtakConfig
    {
        /// <summary>
        /// Computed once, when the type is initialized, from PackManager.Root.
        /// </summary>
        public static readonly string ConfigFile = Path.Combine(PackManager.Root, "config.json");

        /// <summary>
        /// Default is an Ortak folder under the user's Documents; a work_dir value in the file
        /// replaces it, even an empty one, because Json.Str falls back only on null.
        /// </summary>
        public string WorkDir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "Ortak");
        /// <summary>
        /// Empty or whitespace means not set; ClaudeSetup then falls back to DetectClaude.
        /// </summary>
        public string ClaudeCmd = "";
        /// <summary>
        /// OrtakScope widens access only for "full"; this default and any other value mean folder
        /// level.
        /// </summary>
        public string Scope = "folder";
        // Nothing leaves the computer until the user turns the learning loop on.
        public string Learning = LearningLoop.Off;
        public string InstallId = "";
        public string CompanyName = "";
        public string CompanyField = "";
        public string ContactEmail = "";
        public string PackVersion = "";
        public string LastSync = "";
        public string SkipVersion = "";
        /// <summary>Only read from config.json and passed to the pack server as k.</summary>
        public string LicenseKey = "";
        public bool Onboarded = false;
        public bool AutoCheckUpdates = true;

        /// <summary>
        /// A missing or unreadable file gives the defaults, and a missing key keeps its default.
        /// </summary>
        public static OrtakConfig Load()
        {
            OrtakConfig c = new OrtakConfig();
            try
            {
                if (File.Exists(ConfigFile))
                {
                    // ParseObject gives null for JSON that is not an object, and the Str and Bool
                    // calls then return their fallbacks, so such a file leaves every default. Text
                    // that is not JSON throws here, before any field is assigned, and is caught
                    // below.
                    var o = Json.ParseObject(File.ReadAllText(ConfigFile, Encoding.UTF8));
                    c.WorkDir = Json.Str(o, "work_dir", c.WorkDir);
                    c.ClaudeCmd = Json.Str(o, "claude_cmd", c.ClaudeCmd);
                    c.Scope = Json.Str(o, "scope", c.Scope);
                    c.Learning = Json.Str(o, "learning", c.Learning);
                    c.InstallId = Json.Str(o, "install_id", c.InstallId);
                    c.CompanyName = Json.Str(o, "company_name", c.CompanyName);
                    c.CompanyField = Json.Str(o, "company_field", c.CompanyField);
                    c.ContactEmail = Json.Str(o, "contact_email", c.ContactEmail);
                    c.PackVersion = Json.Str(o, "pack_version", c.PackVersion);
                    c.LastSync = Json.Str(o, "last_sync", c.LastSync);
                    c.SkipVersion = Json.Str(o, "skip_version", c.SkipVersion);
                    c.LicenseKey = Json.Str(o, "license_key", c.LicenseKey);
                    // Bool takes only real JSON booleans, so a string such as "true" keeps the
                    // default.
                    c.Onboarded = Json.Bool(o, "onboarded", c.Onboarded);
                    c.AutoCheckUpdates = Json.Bool(o, "auto_check_updates", c.AutoCheckUpdates);
                }
            }
            catch { }
            // The id is made once and saved at once, so one install keeps one id.
            if (string.IsNullOrEmpty(c.InstallId))
            {
                // Format "N" gives 32 hex digits with no hyphens.
                c.InstallId = Guid.NewGuid().ToString("N");
                // Save swallows its own errors, so if the file cannot be written, every Load makes
                // a new id.
                c.Save();
            }
            return c;
        }

        public void Save()
        {
            try
            {
                // Creates the settings folder when it is missing; on first run Load reaches this
                // through the install-id step.
                Directory.CreateDirectory(PackManager.Root);
                StringBuilder sb = new StringBuilder();
                sb.Append("{");
                sb.Append(Json.Field("work_dir", WorkDir)).Append(",");
                sb.Append(Json.Field("claude_cmd", ClaudeCmd)).Append(",");
                sb.Append(Json.Field("scope", Scope)).Append(",");
                sb.Append(Json.Field("learning", Learning)).Append(",");
                sb.Append(Json.Field("install_id", InstallId)).Append(",");
                sb.Append(Json.Field("company_name", CompanyName)).Append(",");
                sb.Append(Json.Field("company_field", CompanyField)).Append(",");
                sb.Append(Json.Field("contact_email", ContactEmail)).Append(",");
                sb.Append(Json.Field("pack_version", PackVersion)).Append(",");
                sb.Append(Json.Field("last_sync", LastSync)).Append(",");
                sb.Append(Json.Field("skip_version", SkipVersion)).Append(",");
                sb.Append(Json.Field("license_key", LicenseKey)).Append(",");
                // Booleans go out as bare true or false, which Json.Bool reads back as bool
                // values.
                sb.Append(Json.FieldRaw("onboarded", Onboarded ? "true" : "false")).Append(",");
                sb.Append(Json.FieldRaw("auto_check_updates", AutoCheckUpdates ? "true" : "false"));
                sb.Append("}");
                // UTF-8 without a byte order mark; Load reads with Encoding.UTF8, which handles
                // the file with or without one.
                File.WriteAllText(ConfigFile, sb.ToString(), new UTF8Encoding(false));
            }
            catch { }
        }

        /// <summary>
        /// Claude Code komanda kad ClaudeCmd nije podešen: prvo poznate lokacije instalera,
        /// inače "claude" sa PATH-a.
        /// </summary>
        public static string DetectClaude()
        {
            // Checked in order, so the first path that exists wins.
            string[] candidates = new string[]
            {
                // the native installer, then npm
                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), @".local\bin\claude.exe"),
                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), @"npm\claude.cmd")
            };
            foreach (string c in candidates)
            {
                try
                {
                    if (File.Exists(c)) return c;
                }
                catch { }
            }
            // A bare name, left to process start to find on PATH; if it is not found there,
            // ClaudeSetup.Check reports Claude Code as not installed.
            return "claude";
        }
    }
}
