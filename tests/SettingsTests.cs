/*
 * Tests config.json round trips and defaults, the reading of the learning loop's notes file, and
 * how PackManager.DeployToWorkDir lays the pack into the work folder. Each test starts with no
 * settings folder, so the first Load there writes config.json with a new install id. Values with
 * quotes, backslashes and non-ASCII letters check that Save escapes and encodes text so that Load
 * reads it back unchanged.
 */
using System.IO;
using System.Text;
using Xunit;

namespace Ortak.Tests
{
    public class SettingsTests : TestBase
    {
        public SettingsTests(Stubs s) : base(s) { }

        [Fact]
        public void SavedSettingsLoadBackWithEveryValue()
        {
            // Load on an empty settings folder must make an id and save it at once.
            OrtakConfig cfg = OrtakConfig.Load();
            string id = cfg.InstallId;
            Assert.NotEqual("", id);
            Assert.True(File.Exists(OrtakConfig.ConfigFile));
            // Embedded quotes and backslashes check the escaping done by Json.Field.
            cfg.WorkDir = @"C:\Users\Ana\Radni ""folder""";
            cfg.ClaudeCmd = @"C:\bin\claude.exe";
            cfg.Scope = "full";
            cfg.Learning = LearningLoop.Full;
            // Non-ASCII letters and quotes check UTF-8 writing and escaping together.
            cfg.CompanyName = "Čačak šećer ž đ \"DOO\"";
            cfg.CompanyField = "trgovina";
            cfg.ContactEmail = "ana@firma.rs";
            cfg.PackVersion = "1.2.3";
            cfg.LastSync = "2026-12-01 10:00";
            cfg.SkipVersion = "1.2.4";
            cfg.LicenseKey = "k";
            cfg.Onboarded = true;
            cfg.AutoCheckUpdates = false;
            cfg.Save();

            OrtakConfig back = OrtakConfig.Load();
            // The id made by the first Load survives the save and the reload.
            Assert.Equal(id, back.InstallId);
            Assert.Equal(cfg.WorkDir, back.WorkDir);
            Assert.Equal(cfg.ClaudeCmd, back.ClaudeCmd);
            Assert.Equal("full", back.Scope);
            Assert.Equal("full", back.Learning);
            Assert.Equal(cfg.CompanyName, back.CompanyName);
            Assert.Equal("trgovina", back.CompanyField);
            Assert.Equal("ana@firma.rs", back.ContactEmail);
            Assert.Equal("1.2.3", back.PackVersion);
            Assert.Equal("2026-12-01 10:00", back.LastSync);
            Assert.Equal("1.2.4", back.SkipVersion);
            Assert.Equal("k", back.LicenseKey);
            Assert.True(back.Onboarded);
            Assert.False(back.AutoCheckUpdates);
        }

        [Fact]
        public void MissingKeysKeepTheirDefaults()
        {
            Directory.CreateDirectory(PackManager.Root);
            // A file with only two keys; every other field must keep its default.
            File.WriteAllText(OrtakConfig.ConfigFile, "{\"company_name\":\"Firma\",\"install_id\":\"abc\"}");
            OrtakConfig cfg = OrtakConfig.Load();
            Assert.Equal("Firma", cfg.CompanyName);
            Assert.Equal("abc", cfg.InstallId);
            Assert.Equal("folder", cfg.Scope);
            Assert.Equal(LearningLoop.Off, cfg.Learning);
            Assert.True(cfg.AutoCheckUpdates);
            Assert.False(cfg.Onboarded);
            // The default work folder ends in Ortak, whatever the Documents path is.
            Assert.Equal("Ortak", Path.GetFileName(cfg.WorkDir));
        }

        [Fact]
        public void NotesFileReadingRules()
        {
            OrtakConfig cfg = Config();
            Directory.CreateDirectory(Path.GetDirectoryName(LearningLoop.GapsFile(cfg)));
            // The lines cover a number weight, a blank line, a JSON array, a string weight, a note
            // with no naslov, broken JSON and a valid note after it.
            File.WriteAllLines(LearningLoop.GapsFile(cfg), new[]
            {
                "{\"naslov\":\"prvi\",\"tezina\":2.7}",
                "",
                "[1,2]",
                "{\"naslov\":\"drugi\",\"tezina\":\"3\"}",
                "{\"opis\":\"bez naslova\"}",
                "{ovo nije json",
                "{\"naslov\":\"posle greške\"}"
            }, new UTF8Encoding(false));

            var gaps = LearningLoop.ReadAll(cfg);
            // Only the first and fourth lines count: the blank, array and untitled lines are
            // skipped, and the valid note after the broken line is not counted either.
            Assert.Equal(2, gaps.Count);
            // 2.7 becomes 2, so the weight is cut toward zero rather than rounded.
            Assert.Equal(2, gaps[0].Tezina);
            Assert.Equal("drugi", gaps[1].Naslov);
            // A weight given as the string "3" is not a number to Json.Num, so this note gets
            // weight 1.
            Assert.Equal(1, gaps[1].Tezina);
            // Pending counts by the same rules as ReadAll.
            Assert.Equal(2, LearningLoop.Pending(cfg));
        }

        [Fact]
        public void DeployLaysThePackIntoTheWorkFolder()
        {
            // Builds a small pack by hand: instructions, an MCP file, one skill and one memory
            // template.
            Directory.CreateDirectory(Path.Combine(PackManager.PackRoot, "skills", "ponuda"));
            Directory.CreateDirectory(Path.Combine(PackManager.PackRoot, "memorija"));
            File.WriteAllText(Path.Combine(PackManager.PackRoot, "CLAUDE.md"), "UPUTSTVO IZ PACKA");
            File.WriteAllText(Path.Combine(PackManager.PackRoot, ".mcp.json"), "{}");
            File.WriteAllText(Path.Combine(PackManager.PackRoot, "skills", "ponuda", "SKILL.md"), "skill");
            File.WriteAllText(Path.Combine(PackManager.PackRoot, "memorija", "firma.md"), "šablon");
            OrtakConfig cfg = Config();
            // A pipe would split a Markdown table cell; the expected output shows it written as a
            // slash.
            cfg.CompanyName = "Alfa | Beta";

            Assert.Equal("", PackManager.DeployToWorkDir(cfg));
            string md = File.ReadAllText(Path.Combine(WorkDir, "CLAUDE.md"));
            Assert.Contains("| Naziv | Alfa / Beta |", md);
            // The company table goes above the pack's own instructions.
            Assert.True(md.IndexOf("| Naziv |") < md.IndexOf("UPUTSTVO IZ PACKA"));
            Assert.True(File.Exists(Path.Combine(WorkDir, ".mcp.json")));
            // Skills land under .claude/skills in the work folder.
            Assert.Equal("skill", File.ReadAllText(Path.Combine(WorkDir, ".claude", "skills", "ponuda", "SKILL.md")));
            string memory = Path.Combine(WorkDir, "memorija", "firma.md");
            Assert.Equal("šablon", File.ReadAllText(memory));

            // Changes the memory file as the agent would, then deploys again: an existing memory
            // file is not overwritten.
            File.WriteAllText(memory, "agent je ovo naučio");
            Assert.Equal("", PackManager.DeployToWorkDir(cfg));
            Assert.Equal("agent je ovo naučio", File.ReadAllText(memory));
        }

        [Fact]
        public void DeployWithoutWorkFolderWritesNothing()
        {
            OrtakConfig cfg = OrtakConfig.Load();
            // A whitespace-only work folder counts as not set.
            cfg.WorkDir = " ";
            Assert.Equal("Radni folder nije podešen.", PackManager.DeployToWorkDir(cfg));
            // The refusal writes nothing, not even the learning state folder.
            Assert.False(Directory.Exists(LearningLoop.StateDir));
        }
    }
}
