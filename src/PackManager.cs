/*
 * Asks the pack server for a newer pack, downloads and verifies it, overlays it into the shared
 * pack folder, then deploys that folder into the configured work folder. The usual path is
 * CheckForUpdate, then DownloadAndInstall with the returned UpdateInfo, which ends by calling
 * DeployToWorkDir; DeployToWorkDir can also run on its own. State is shared through the fixed data
 * root, pack.json inside it, and the config's PackVersion, which feeds both the update query and
 * the version comparison. Overlays replace same-named files and keep all others, and memorija
 * folders are seeded only when they do not exist yet.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;

namespace Ortak
{
    /// <summary>Rezultat provere ažuriranja (ortak-pack.php).</summary>
    internal class UpdateInfo
    {
        /// <summary>
        /// Filled from the server's JSON reply; Error holds the exception message when the check
        /// fails.
        /// </summary>
        public string Latest = "";
        public string Url = "";
        public string Sha256 = "";
        public string Notes = "";
        public string MinApp = "";
        public string Error = "";
        public bool Available;
    }

    /// <summary>
    /// Sloj 1 - jezgro agenta: "pack" (skup skills + MCP + CLAUDE.md template +
    /// memorija šeme) koji se preuzima sa servera i OVERLAY-uje se u pack/.
    /// Overlay znači: novi pack pregazi isključivo fajlove koje isporučuje, a
    /// sve što je radnik/agent dodao (npr. sopstveni skills) ostaje netaknuto.
    /// </summary>
    internal static class PackManager
    {
        /// <summary>
        /// Fixed machine-wide data root; LearningLoop keeps its state under it as well.
        /// </summary>
        public static readonly string Root = @"C:\ProgramData\Ortak";
        public static readonly string PackRoot = Path.Combine(Root, "pack");
        public static readonly string PackJson = Path.Combine(PackRoot, "pack.json");

        /// <summary>The pack server; the ORTAK_API environment variable, when set, replaces it.</summary>
        public static string ApiBase { get { return Environment.GetEnvironmentVariable("ORTAK_API") ?? "https://pack-server.example/api"; } }

        /// <summary>Verzija samog instalera (za pack lineage ?app= parametar).</summary>
        public static string AppVersion()
        {
            try
            {
                Version v = Assembly.GetExecutingAssembly().GetName().Version;
                return v.Major + "." + v.Minor + "." + v.Build;
            }
            catch { return "1.0.0"; }
        }

        /// <summary>Verzija postojećeg pack/pack.json posle instalacije (ili "" ako nema).</summary>
        public static string InstalledPackVersion()
        {
            try
            {
                // A missing pack.json or any read or parse failure gives "", the same as no
                // installed version.
                if (!File.Exists(PackJson)) return "";
                var obj = Json.ParseObject(File.ReadAllText(PackJson, Encoding.UTF8));
                return Json.Str(obj, "version", "");
            }
            catch { return ""; }
        }

        /// <summary>Release notes iz pack/pack.json (za "šta je novo" balon).</summary>
        public static string PackNotes()
        {
            try
            {
                if (!File.Exists(PackJson)) return "";
                var obj = Json.ParseObject(File.ReadAllText(PackJson, Encoding.UTF8));
                return Json.Str(obj, "notes", "");
            }
            catch { return ""; }
        }

        /// <summary>
        /// Proverava preko ortak-pack.php da li postoji novija verzija packa.
        /// </summary>
        public static UpdateInfo CheckForUpdate(OrtakConfig cfg)
        {
            UpdateInfo info = new UpdateInfo();
            try
            {
                EnableModernTls();
                // Each value is escaped so spaces or & in the version, id or license key cannot
                // break the query string; null values are sent empty.
                string url = ApiBase + "/ortak-pack.php?v=" + Uri.EscapeDataString(cfg.PackVersion ?? "")
                    + "&app=" + Uri.EscapeDataString(AppVersion())
                    + "&id=" + Uri.EscapeDataString(cfg.InstallId ?? "")
                    + "&k=" + Uri.EscapeDataString(cfg.LicenseKey ?? "");
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);
                req.Method = "GET";
                req.Timeout = 12000;
                // Timeout covers getting the response and ReadWriteTimeout covers reading the
                // body, 12 seconds each.
                req.ReadWriteTimeout = 12000;
                req.UserAgent = "Ortak/" + AppVersion();
                using (HttpWebResponse resp = (HttpWebResponse)req.GetResponse())
                using (StreamReader sr = new StreamReader(resp.GetResponseStream(), Encoding.UTF8))
                {
                    var obj = Json.ParseObject(sr.ReadToEnd());
                    info.Latest = Json.Str(obj, "latest", "");
                    info.Url = Json.Str(obj, "url", "");
                    info.Sha256 = Json.Str(obj, "sha256", "");
                    info.Notes = Json.Str(obj, "notes", "");
                    info.MinApp = Json.Str(obj, "min_app", "");
                }
                // Needs both a version and a URL plus a newer version; after a failure Available
                // stays false, so callers must check Error to tell "no update" from "check
                // failed".
                info.Available = !string.IsNullOrEmpty(info.Latest) && !string.IsNullOrEmpty(info.Url)
                    && IsNewer(info.Latest, cfg.PackVersion);
            }
            catch (Exception ex)
            {
                info.Error = ex.Message;
            }
            return info;
        }

        public static bool IsNewer(string candidate, string current)
        {
            // Compares the first three parts in order: "1.10.0" against "1.9.5" is newer at the
            // second part, and equal versions give false.
            int[] a = Parts(candidate), b = Parts(current);
            for (int i = 0; i < 3; i++)
            {
                if (a[i] > b[i]) return true;
                if (a[i] < b[i]) return false;
            }
            return false;
        }

        private static int[] Parts(string v)
        {
            int[] p = new int[3];
            if (string.IsNullOrWhiteSpace(v)) return p;
            string[] s = v.Trim().Split('.');
            // Missing or non-numeric parts count as 0, so "2" equals "2.0.0" and "1.2-beta" reads
            // as 1.0.0; parts after the third are ignored.
            for (int i = 0; i < 3 && i < s.Length; i++) int.TryParse(s[i], out p[i]);
            return p;
        }

        /// <summary>
        /// Preuzima pack zip, verifikuje SHA-256 (otisak), raspakuje i overlay-uje u pack/.
        /// Vraća "" ako je sve u redu, ili poruku greške.
        /// </summary>
        public static string DownloadAndInstall(UpdateInfo info, OrtakConfig cfg)
        {
            string tmpZip = Path.Combine(Path.GetTempPath(), "ortak-pack-" + info.Latest + ".zip");
            string tmpDir = Path.Combine(Path.GetTempPath(), "ortak-pack-" + info.Latest);
            try
            {
                EnableModernTls();
                // A leftover extract folder is deleted first because ExtractToDirectory fails when
                // the target files already exist.
                if (Directory.Exists(tmpDir)) Directory.Delete(tmpDir, true);

                using (WebClient wc = new WebClient())
                {
                    wc.Headers.Add("User-Agent", "Ortak/" + AppVersion());
                    wc.DownloadFile(info.Url, tmpZip);
                }

                // Sha256File returns uppercase hex, so the comparison ignores case and trims the
                // server value; an empty expected hash also rejects the download.
                string actual = Sha256File(tmpZip);
                if (string.IsNullOrEmpty(info.Sha256) ||
                    !string.Equals(actual, info.Sha256.Trim(), StringComparison.OrdinalIgnoreCase))
                    return "Otisak fajla se ne poklapa — preuzimanje odbijeno.";

                // Extraction happens only after the hash matched.
                ZipFile.ExtractToDirectory(tmpZip, tmpDir);

                // Overlay u pack/, ali NIKAD ne pregazi memorija/ (to je znanje firme,
                // ne sadržaj novog packa - sprečava da update izbriše lokalno znanje korisnika).
                // Only the first install, with no pack/memorija yet, brings the pack's template.
                Directory.CreateDirectory(PackRoot);
                // When pack/memorija already exists, the new pack's top-level memorija folder is
                // skipped; on the first install it is copied like everything else.
                CopyOver(tmpDir, PackRoot, Directory.Exists(Path.Combine(PackRoot, "memorija")) ? "memorija" : null);

                // PackVersion changes only after the overlay succeeded, and any skipped version is
                // cleared.
                cfg.PackVersion = info.Latest;
                cfg.SkipVersion = "";
                cfg.Save();

                // The work folder is refreshed right away; DeployToWorkDir's returned message is
                // not inspected here.
                DeployToWorkDir(cfg);
                return "";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
            finally
            {
                // Temp files are removed whether the install succeeded, was rejected or threw.
                try { if (File.Exists(tmpZip)) File.Delete(tmpZip); } catch { }
                try { if (Directory.Exists(tmpDir)) Directory.Delete(tmpDir, true); } catch { }
            }
        }

        /// <summary>
        /// Overlay kopija: rekurzivno kopira podfoldere (osim skipTopLevel na prvom nivou),
        /// a fajlovi sa istim imenom na odredištu se pregaze.
        /// </summary>
        private static void CopyOver(string src, string dst, string skipTopLevel)
        {
            foreach (string dir in Directory.GetDirectories(src))
            {
                string name = Path.GetFileName(dir);
                // skipTopLevel applies only at this level because recursive calls pass null, so a
                // nested folder with the same name is still copied; files found only in the
                // destination are never deleted.
                if (string.Equals(name, skipTopLevel, StringComparison.OrdinalIgnoreCase)) continue;
                string dstDir = Path.Combine(dst, name);
                Directory.CreateDirectory(dstDir);
                CopyOver(dir, dstDir, null);
            }
            foreach (string file in Directory.GetFiles(src))
            {
                // true overwrites existing files of the same name.
                File.Copy(file, Path.Combine(dst, Path.GetFileName(file)), true);
            }
        }

        public static string Sha256File(string path)
        {
            using (SHA256 sha = SHA256.Create())
            using (FileStream fs = File.OpenRead(path))
                return BitConverter.ToString(sha.ComputeHash(fs)).Replace("-", "");
        }

        private static void EnableModernTls()
        {
            // If adding TLS 1.2 fails, the request goes out with the protocols already set.
            try { ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12; }
            catch { }
        }

        /// <summary>
        /// Overlay pack/ sadržaja u radni folder iz config.json: pregazi CLAUDE.md,
        /// .mcp.json i skills, ali NE dira memorija/ (to je lokalno znanje koje
        /// agent sam dopunjuje). Ako memorija/ ne postoji (prvi put), seje se iz
        /// pack/memorija/ šablona.
        /// </summary>
        public static string DeployToWorkDir(OrtakConfig cfg)
        {
            try
            {
                string wd = cfg.WorkDir;
                if (string.IsNullOrWhiteSpace(wd)) return "Radni folder nije podešen.";
                Directory.CreateDirectory(wd);

                string claudeMd = BuildClaudeMd(cfg);
                // CLAUDE.md is fully regenerated on every deploy, so edits made to it in the work
                // folder are lost.
                File.WriteAllText(Path.Combine(wd, "CLAUDE.md"), claudeMd, new UTF8Encoding(false));

                string packMcp = Path.Combine(PackRoot, ".mcp.json");
                if (File.Exists(packMcp))
                    File.Copy(packMcp, Path.Combine(wd, ".mcp.json"), true);

                string packSkills = Path.Combine(PackRoot, "skills");
                if (Directory.Exists(packSkills))
                {
                    string dstSkills = Path.Combine(wd, ".claude", "skills");
                    Directory.CreateDirectory(dstSkills);
                    // Pack skills are overlaid into .claude\skills, so skills that exist only in
                    // the work folder remain.
                    CopyOver(packSkills, dstSkills, null);
                }

                string dstMemorija = Path.Combine(wd, "memorija");
                // Seeded from the pack template only when the work folder has no memorija; an
                // existing one, even if empty, is never touched.
                if (!Directory.Exists(dstMemorija))
                {
                    Directory.CreateDirectory(dstMemorija);
                    string packMemorija = Path.Combine(PackRoot, "memorija");
                    if (Directory.Exists(packMemorija))
                        CopyOver(packMemorija, dstMemorija, null);
                }

                // Also makes sure the learning state folder exists before any Sync.
                LearningLoop.EnsureFolders();
                return "";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        private static string BuildClaudeMd(OrtakConfig cfg)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("# Ortak — AI agent firme");
            sb.AppendLine();
            sb.AppendLine("> Ovaj fajl generiše aplikacija Ortak. **Ne menjaj ga ručno** —");
            sb.AppendLine("> biće prepisan pri sledećem ažuriranju. Znanje o firmi ide u `memorija/`.");
            sb.AppendLine();
            sb.AppendLine("## Ova firma");
            sb.AppendLine();
            sb.AppendLine("| | |");
            sb.AppendLine("|---|---|");
            // Safe swaps "|" for "/" so values cannot split the markdown table's columns, and
            // blank values show the placeholder; the work folder on the next row is written as is.
            sb.AppendLine("| Naziv | " + Safe(cfg.CompanyName, "(nije uneto)") + " |");
            sb.AppendLine("| Delatnost | " + Safe(cfg.CompanyField, "(nije uneto)") + " |");
            sb.AppendLine("| Kontakt | " + Safe(cfg.ContactEmail, "(nije uneto)") + " |");
            sb.AppendLine("| Radni folder | " + cfg.WorkDir + " |");
            sb.AppendLine("| Verzija packa | " + Safe(cfg.PackVersion, "?") + " |");
            sb.AppendLine();
            // The scope note comes from the same scope and work folder that StartAgent turns into
            // command-line flags.
            sb.AppendLine(OrtakScope.SystemNote(cfg.Scope, cfg.WorkDir));
            sb.AppendLine();

            string packMd = Path.Combine(PackRoot, "CLAUDE.md");
            if (File.Exists(packMd))
            {
                // The pack's own CLAUDE.md follows a horizontal rule and is appended unchanged.
                sb.AppendLine("---");
                sb.AppendLine();
                sb.Append(File.ReadAllText(packMd, Encoding.UTF8));
            }
            return sb.ToString();
        }

        private static string Safe(string s, string fallback)
        {
            return string.IsNullOrWhiteSpace(s) ? fallback : s.Replace("|", "/");
        }
    }
}
