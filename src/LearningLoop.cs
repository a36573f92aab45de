/*
 * Reads gap records that the agent appends to memorija\praznine.jsonl in the work folder and
 * uploads those not yet sent to the learning endpoint. Progress is one counter in state.json under
 * the shared data root: Sync sends the records from index SentCount() to the end. Only after the
 * server answers ok does it store the new total and stamp LastSync in the config. The file is
 * therefore read as an ordered, append-only list, where the record index is the only link to the
 * counter. The consent level in the config decides whether anything is sent and whether
 * descriptions go along.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;

namespace Ortak
{
    /// <summary>
    /// Sloj 3 - petlja učenja. Agent beleži praznine u memorija\praznine.jsonl
    /// radnog foldera — ovde samo ČITAMO te zapise i šaljemo ih na
    /// ortak-learn.php, po nivou saglasnosti iz config.json.
    /// </summary>
    internal class Gap
    {
        /// <summary>
        /// Fields mirror the JSON keys read in ReadAll; missing values stay empty and Tezina
        /// defaults to 1.
        /// </summary>
        public string Ts = "";
        public string Tip = "";
        public string Naslov = "";
        public string Opis = "";
        public string Oblast = "";
        public int Tezina = 1;
    }

    internal static class LearningLoop
    {
        /// <summary>
        /// Consent levels compared with cfg.Learning: Off blocks Sync, Full adds descriptions, and
        /// any other value, Anon included, sends records without them.
        /// </summary>
        public const string Off = "off";
        public const string Anon = "anon";
        public const string Full = "full";

        /// <summary>
        /// The counter lives under the shared data root, outside the work folder.
        /// </summary>
        public static readonly string StateDir = Path.Combine(PackManager.Root, "learn");
        public static readonly string StateFile = Path.Combine(StateDir, "state.json");

        public static void EnsureFolders()
        {
            try { Directory.CreateDirectory(StateDir); } catch { }
        }

        public static string GapsFile(OrtakConfig cfg)
        {
            // An unset work folder yields "", which ReadAll treats as no file.
            if (string.IsNullOrWhiteSpace(cfg.WorkDir)) return "";
            return Path.Combine(cfg.WorkDir, "memorija", "praznine.jsonl");
        }

        public static List<Gap> ReadAll(OrtakConfig cfg)
        {
            List<Gap> list = new List<Gap>();
            try
            {
                string f = GapsFile(cfg);
                if (string.IsNullOrEmpty(f) || !File.Exists(f)) return list;
                // Each non-blank line is one JSON object; only lines that parse and have a title
                // count toward the indexes that Sync compares with the counter.
                foreach (string line in File.ReadAllLines(f, Encoding.UTF8))
                {
                    if (string.IsNullOrWhiteSpace(line)) continue;
                    var o = Json.ParseObject(line);
                    if (o == null) continue;
                    Gap g = new Gap
                    {
                        Ts = Json.Str(o, "ts", ""),
                        Tip = Json.Str(o, "tip", ""),
                        Naslov = Json.Str(o, "naslov", ""),
                        Opis = Json.Str(o, "opis", ""),
                        Oblast = Json.Str(o, "oblast", "")
                    };
                    double? t = Json.Num(o, "tezina");
                    // A missing weight becomes 1 and a fractional one is truncated, so 2.7 becomes
                    // 2.
                    g.Tezina = t.HasValue ? (int)t.Value : 1;
                    if (!string.IsNullOrEmpty(g.Naslov)) list.Add(g);
                }
            }
            catch { }
            // A read error returns whatever was collected before it, possibly an empty list.
            return list;
        }

        public static int SentCount()
        {
            try
            {
                // No state file, or no numeric sent value, counts as nothing sent yet.
                if (!File.Exists(StateFile)) return 0;
                var obj = Json.ParseObject(File.ReadAllText(StateFile, Encoding.UTF8));
                double? n = Json.Num(obj, "sent");
                return n.HasValue ? (int)n.Value : 0;
            }
            catch { return 0; }
        }

        private static void SaveSentCount(int n)
        {
            try
            {
                EnsureFolders();
                // Written as a small JSON object holding the count and a sortable local timestamp;
                // UTF8Encoding(false) writes no byte-order mark.
                File.WriteAllText(StateFile, "{\"sent\":" + n + ",\"ts\":\"" + DateTime.Now.ToString("s") + "\"}", new UTF8Encoding(false));
            }
            catch { }
        }

        /// <summary>Šalje još-ne-poslate zapise. Vraća broj poslatih, 0 ako nema šta, ili -1 kod greške / isključeno.</summary>
        public static int Sync(OrtakConfig cfg, out string error)
        {
            error = "";
            // Only the exact value "off" disables syncing; returning -1 with a message lets
            // callers tell this from 0, nothing to send.
            if (cfg.Learning == Off)
            {
                error = "Petlja učenja je isključena.";
                return -1;
            }
            List<Gap> all = ReadAll(cfg);
            int sent = SentCount();
            // Example: 7 readable records and a counter of 5 send records 5 and 6; a counter of 7
            // or more returns 0.
            if (all.Count <= sent) return 0;

            List<Gap> batch = all.GetRange(sent, all.Count - sent);
            bool full = (cfg.Learning == Full);

            StringBuilder sb = new StringBuilder();
            sb.Append("{");
            sb.Append(Json.Field("install_id", cfg.InstallId)).Append(",");
            sb.Append(Json.Field("firma_hash", CompanyHash(cfg))).Append(",");
            sb.Append(Json.Field("delatnost", cfg.CompanyField ?? "")).Append(",");
            sb.Append(Json.Field("pack", cfg.PackVersion ?? "")).Append(",");
            sb.Append(Json.Field("app", PackManager.AppVersion())).Append(",");
            sb.Append(Json.Field("nivo", cfg.Learning)).Append(",");
            sb.Append("\"zapisi\":[");
            for (int i = 0; i < batch.Count; i++)
            {
                Gap g = batch[i];
                if (i > 0) sb.Append(",");
                sb.Append("{");
                sb.Append(Json.Field("ts", g.Ts)).Append(",");
                sb.Append(Json.Field("tip", g.Tip)).Append(",");
                sb.Append(Json.Field("naslov", g.Naslov)).Append(",");
                sb.Append(Json.Field("oblast", g.Oblast)).Append(",");
                // Weight goes through FieldRaw so it is written as a bare JSON number, not a
                // string.
                sb.Append(Json.FieldRaw("tezina", g.Tezina.ToString())).Append(",");
                sb.Append(Json.Field("opis", full ? g.Opis : "")); // opis se šalje samo na punom nivou
                sb.Append("}");
            }
            sb.Append("]}");

            try
            {
                // TLS 1.2 is OR-ed into the allowed protocols without removing those already set.
                try { ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12; } catch { }
                byte[] data = Encoding.UTF8.GetBytes(sb.ToString());
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(PackManager.ApiBase + "/ortak-learn.php");
                req.Method = "POST";
                req.ContentType = "application/json; charset=utf-8";
                req.ContentLength = data.Length;
                req.Timeout = 20000;
                req.UserAgent = "Ortak/" + PackManager.AppVersion();
                using (Stream rs = req.GetRequestStream()) rs.Write(data, 0, data.Length);
                using (HttpWebResponse resp = (HttpWebResponse)req.GetResponse())
                using (StreamReader sr = new StreamReader(resp.GetResponseStream(), Encoding.UTF8))
                {
                    var obj = Json.ParseObject(sr.ReadToEnd());
                    // A reply without a true "ok" counts as rejection; the counter is not
                    // advanced, so the same batch is sent again on the next Sync.
                    if (!Json.Bool(obj, "ok", false))
                    {
                        error = Json.Str(obj, "error", "server je odbio zapise");
                        return -1;
                    }
                }
                // The counter is set to the record count read at the start of this call, not
                // incremented, so it matches what was just sent.
                SaveSentCount(all.Count);
                cfg.LastSync = DateTime.Now.ToString("yyyy-MM-dd HH:mm");
                cfg.Save();
                return batch.Count;
            }
            catch (Exception ex)
            {
                // Network, HTTP status and parsing failures all end here with the counter
                // untouched.
                error = ex.Message;
                return -1;
            }
        }

        public static string CompanyHash(OrtakConfig cfg)
        {
            // Mixing the install id into the company name makes the same name give different
            // hashes on different installs.
            string raw = cfg.CompanyName + "|" + cfg.InstallId;
            using (SHA256 sha = SHA256.Create())
            {
                byte[] h = sha.ComputeHash(Encoding.UTF8.GetBytes(raw));
                // Only the first 8 of the 32 hash bytes are kept, as 16 lowercase hex characters.
                return BitConverter.ToString(h, 0, 8).Replace("-", "").ToLowerInvariant();
            }
        }

        public static int Pending(OrtakConfig cfg)
        {
            // Clamped at 0 because the counter can exceed the number of readable records.
            int c = ReadAll(cfg).Count - SentCount();
            return c > 0 ? c : 0;
        }
    }
}
