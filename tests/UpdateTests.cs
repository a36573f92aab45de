/*
 * Tests pack updates and the learning loop against the local pack server, which offers pack 1.0.0
 * here. CheckForUpdate, DownloadAndInstall and IsNewer cover version checks, refusal on a wrong
 * hash and installs that keep the memory folder; Sync and Pending cover sending notes by learning
 * level. WriteGaps appends one JSON line per title to the notes file, and the server records each
 * note it receives in Stubs.Records, which the tests read and delete.
 */
using System;
using System.IO;
using System.Text;
using Xunit;

namespace Ortak.Tests
{
    public class UpdateTests : TestBase
    {
        public UpdateTests(Stubs s) : base(s) { }

        [Fact]
        public void UpdateCheckOffersOnlyANewerPack()
        {
            OrtakConfig cfg = Config();
            cfg.PackVersion = "0.9.5";
            // With 0.9.5 installed, the server's 1.0.0 is offered along with its SHA-256 as 64 hex
            // characters.
            UpdateInfo info = PackManager.CheckForUpdate(cfg);
            Assert.Equal("", info.Error);
            Assert.True(info.Available);
            Assert.Equal("1.0.0", info.Latest);
            Assert.Equal(64, info.Sha256.Length);

            cfg.PackVersion = "1.0.0";
            // The same version as the installed one is not offered.
            Assert.False(PackManager.CheckForUpdate(cfg).Available);
        }

        [Fact]
        public void UpdateCheckWithoutServerGivesError()
        {
            try
            {
                // Nothing listens on loopback port 1, so the request fails; finally restores the
                // server address for later tests.
                Environment.SetEnvironmentVariable("ORTAK_API", "http://127.0.0.1:1/api");
                UpdateInfo info = PackManager.CheckForUpdate(Config());
                Assert.NotEqual("", info.Error);
                Assert.False(info.Available);
            }
            finally { Environment.SetEnvironmentVariable("ORTAK_API", S.Api); }
        }

        [Fact]
        public void InstallRefusesAZipWithTheWrongHash()
        {
            Directory.CreateDirectory(PackManager.PackRoot);
            File.WriteAllText(PackManager.PackJson, "{\"version\":\"0.9\"}");
            OrtakConfig cfg = Config();
            UpdateInfo info = PackManager.CheckForUpdate(cfg);
            // Replaces the server's hash with a different one, so the check of the downloaded zip
            // must fail.
            info.Sha256 = new string('0', 64);
            Assert.Contains("Otisak", PackManager.DownloadAndInstall(info, cfg));
            // After the refusal the pack folder still holds only pack.json, and neither the
            // installed version nor the saved setting has changed.
            Assert.Equal(new[] { PackManager.PackJson }, Directory.GetFileSystemEntries(PackManager.PackRoot));
            Assert.Equal("0.9", PackManager.InstalledPackVersion());
            Assert.Equal("", OrtakConfig.Load().PackVersion);
        }

        [Fact]
        public void InstallLaysThePackOverAndKeepsMemory()
        {
            string memory = Path.Combine(PackManager.PackRoot, "memorija", "firma.md");
            Directory.CreateDirectory(Path.GetDirectoryName(memory));
            File.WriteAllText(memory, "naše znanje");
            OrtakConfig cfg = Config();
            // A set skip version must be cleared by a successful install.
            cfg.SkipVersion = "1.0.0";
            UpdateInfo info = PackManager.CheckForUpdate(cfg);

            Assert.Equal("", PackManager.DownloadAndInstall(info, cfg));
            Assert.Equal("1.0.0", PackManager.InstalledPackVersion());
            // The memory file already in the pack survives the install.
            Assert.Equal("naše znanje", File.ReadAllText(memory));
            Assert.True(File.Exists(Path.Combine(PackManager.PackRoot, "skills", "ponuda", "SKILL.md")));
            OrtakConfig saved = OrtakConfig.Load();
            Assert.Equal("1.0.0", saved.PackVersion);
            Assert.Equal("", saved.SkipVersion);
            // A successful install also deploys into the work folder, whose CLAUDE.md then
            // mentions the notes file.
            Assert.Contains("praznine.jsonl", File.ReadAllText(Path.Combine(WorkDir, "CLAUDE.md")));

            // The first install brings the pack's memorija template, and the work folder is seeded from it.
            Directory.Delete(Path.GetDirectoryName(memory), true);
            Directory.Delete(Path.Combine(WorkDir, "memorija"), true);
            // A second install with no memory folder in either place brings the pack's own
            // template, which is then copied into the work folder.
            Assert.Equal("", PackManager.DownloadAndInstall(info, cfg));
            Assert.StartsWith("# Firma", File.ReadAllText(Path.Combine(WorkDir, "memorija", "firma.md")));
        }

        [Fact]
        public void VersionComparisonRules()
        {
            // Parts compare as numbers, so 10 beats 9.
            Assert.True(PackManager.IsNewer("1.2.10", "1.2.9"));
            Assert.False(PackManager.IsNewer("1.3.0", "2.0.0"));
            // A missing part does not make a version newer: 1.2 is not newer than 1.2.0.
            Assert.False(PackManager.IsNewer("1.2", "1.2.0"));
            // A part that is not a number does not stop the comparison; these two results match x
            // being read as 0.
            Assert.True(PackManager.IsNewer("2.x.1", "2.0.0"));
            Assert.False(PackManager.IsNewer("2.x.1", "2.0.1"));
            // Any version is newer than an empty one.
            Assert.True(PackManager.IsNewer("0.0.1", ""));
        }

        internal void WriteGaps(OrtakConfig cfg, params string[] titles)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(LearningLoop.GapsFile(cfg)));
            // Every note has weight 2 and its own opis, so the level sent decides whether the opis
            // goes out.
            foreach (string t in titles)
                File.AppendAllText(LearningLoop.GapsFile(cfg), "{\"ts\":\"2026-12-01T10:00:00\",\"tip\":\"alat\",\"naslov\":\"" + t + "\",\"opis\":\"opis " + t + "\",\"oblast\":\"prodaja\",\"tezina\":2}\n", new UTF8Encoding(false));
        }

        [Fact]
        public void LearningLoopOffSendsNothing()
        {
            OrtakConfig cfg = Config();
            WriteGaps(cfg, "a");
            string err;
            // -1 means nothing was sent, and err carries the reason.
            Assert.Equal(-1, LearningLoop.Sync(cfg, out err));
            Assert.Contains("isključena", err);
            Assert.Equal(1, LearningLoop.Pending(cfg));
            // The server got no request, so its records file was never created.
            Assert.False(File.Exists(S.Records));
        }

        [Fact]
        public void LearningLoopSendsPendingNotesByLevel()
        {
            OrtakConfig cfg = Config();
            cfg.Learning = LearningLoop.Anon;
            WriteGaps(cfg, "a", "b");
            Assert.Equal(2, LearningLoop.Pending(cfg));
            string err;
            Assert.Equal(2, LearningLoop.Sync(cfg, out err));
            // Sent notes no longer count as pending, and the sync time is saved to config.json.
            Assert.Equal(0, LearningLoop.Pending(cfg));
            Assert.NotEqual("", OrtakConfig.Load().LastSync);

            cfg.Learning = LearningLoop.Full;
            WriteGaps(cfg, "c");
            Assert.Equal(1, LearningLoop.Sync(cfg, out err));
            string[] sent = File.ReadAllLines(S.Records);
            File.Delete(S.Records);
            // Three records: a and b sent at anon level, then c at full level.
            Assert.Equal(3, sent.Length);
            Assert.Contains("\"naslov\": \"a\"", sent[0]);
            // At anon level the opis goes out empty; at full level it is sent together with the
            // company hash.
            Assert.Contains("\"opis\": \"\"", sent[0]);
            Assert.Contains("\"nivo\": \"anon\"", sent[1]);
            Assert.Contains("\"opis\": \"opis c\"", sent[2]);
            Assert.Contains("\"firma_hash\": \"" + LearningLoop.CompanyHash(cfg) + "\"", sent[2]);
        }

        [Fact]
        public void LearningLoopKeepsTheCountWhenTheServerRefuses()
        {
            OrtakConfig cfg = Config();
            cfg.Learning = LearningLoop.Anon;
            // An empty install id makes the server refuse the request.
            cfg.InstallId = "";
            WriteGaps(cfg, "a");
            string err;
            Assert.Equal(-1, LearningLoop.Sync(cfg, out err));
            Assert.Equal("neispravan zahtev", err);
            // Refused notes stay pending for the next sync.
            Assert.Equal(1, LearningLoop.Pending(cfg));
        }
    }
}
