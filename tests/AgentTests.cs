/*
 * Tests how the launcher and the Claude Code setup turn settings into commands, checked through
 * the single command line that the cmd.exe from stubs writes to its log. Each test gets a fresh
 * work folder and settings from TestBase, and Config saves that folder into config.json before the
 * code under test reads it. Some tests run the real claude CLI or small shell scripts, so their
 * results depend on the machine they run on.
 */
using System;
using System.IO;
using Xunit;

namespace Ortak.Tests
{
    public class AgentTests : TestBase
    {
        public AgentTests(Stubs s) : base(s) { }

        /// <summary>
        /// At folder level the allowed and disallowed tool lists from OrtakScope are added; at full
        /// level both lists are empty, and the expected line shows that no flag is written for
        /// them.
        /// </summary>
        [Theory]
        [InlineData("folder", "--permission-mode acceptEdits --allowedTools Read,Edit,Write,Glob,Grep --disallowedTools Bash --add-dir ")]
        [InlineData("full", "--permission-mode bypassPermissions --add-dir ")]
        public void StartAgentAtTheAccessLevel(string scope, string flags)
        {
            OrtakConfig cfg = Config();
            cfg.Scope = scope;
            // An empty string from StartAgent means the agent was started; otherwise it returns a
            // message.
            Assert.Equal("", Launcher.StartAgent(cfg));
            string line = CmdLine();
            // The agent runs from the work folder, and that folder is also the --add-dir value,
            // which must end the line.
            Assert.Contains("cd /d " + WorkDir + " && claude " + flags + WorkDir, line);
            Assert.EndsWith(WorkDir, line);
        }

        [Fact]
        public void StartAgentWithoutWorkFolderStartsNothing()
        {
            OrtakConfig cfg = Config();
            cfg.WorkDir = Path.Combine(WorkDir, "nema");
            Assert.StartsWith("Radni folder ne postoji", Launcher.StartAgent(cfg));
            // Gives any background start time to write the log before the check that nothing ran.
            System.Threading.Thread.Sleep(500);
            Assert.False(File.Exists(CmdLog));
        }

        [Fact]
        public void ClaudeMdCarriesTheSavedLevel()
        {
            OrtakConfig cfg = Config();
            cfg.Scope = "full";
            cfg.Save();
            // Deploy gets freshly loaded settings, so the level has to come from config.json, not
            // from the object in memory.
            Assert.Equal("", PackManager.DeployToWorkDir(OrtakConfig.Load()));
            string md = File.ReadAllText(Path.Combine(WorkDir, "CLAUDE.md"));
            Assert.Contains(OrtakScope.SystemNote("full", WorkDir), md);
            Assert.DoesNotContain(OrtakScope.SystemNote("folder", WorkDir), md);
        }

        [Fact]
        public void AccountStatusWithTheRealCli()
        {
            // An empty command makes Check use DetectClaude; this needs a real Claude Code of the
            // asserted version on the test machine.
            BrainStatus st = ClaudeSetup.Check("");
            Assert.True(st.Installed);
            Assert.Equal("2.0.76", st.Version);
            string credentials = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".claude", ".credentials.json");
            // LoggedIn depends only on the credentials file, so it is compared with that file's
            // presence rather than a fixed value.
            Assert.Equal(File.Exists(credentials), st.LoggedIn);
            Assert.Equal(st.LoggedIn ? "Claude Code 2.0.76" : "Claude Code 2.0.76 — niko nije prijavljen", st.Short());

            // A command that cannot start throws inside Check and reads as not installed.
            st = ClaudeSetup.Check("ortak-nema-ove-komande");
            Assert.False(st.Installed);
            Assert.False(st.LoggedIn);
            Assert.Equal("Claude Code nije instaliran", st.Short());
            // false starts but exits non-zero, which also counts as not installed.
            Assert.False(ClaudeSetup.Check("false").Installed);
        }

        [Fact]
        public void ScopeExplanationFollowsTheLevel()
        {
            Assert.Equal("Ceo računar", OrtakScope.Title("full"));
            // Any level other than full, even an empty one, reads as folder level.
            Assert.Equal("Samo radni folder", OrtakScope.Title(""));
            Assert.Contains(WorkDir, OrtakScope.Explain("folder", WorkDir));
            Assert.NotEqual(OrtakScope.Explain("folder", WorkDir), OrtakScope.Explain("full", WorkDir));
            // An empty work folder puts the not-set note into the text.
            Assert.Contains("nije podešen", OrtakScope.Explain("full", ""));
        }

        [Fact]
        public void OpenWorkFolderCreatesIt()
        {
            OrtakConfig cfg = Config();
            cfg.WorkDir = Path.Combine(WorkDir, "novi");
            // OpenWorkFolder must create a missing folder.
            Launcher.OpenWorkFolder(cfg);
            Assert.True(Directory.Exists(cfg.WorkDir));
        }

        [Fact]
        public void BrowserPagesOpenTheirAddresses()
        {
            // Mono's shell execute starts an executable named like the URL, relative to the current directory.
            string log = Path.Combine(WorkDir, "pages.log");
            // Each page gets an executable script at the path its URL maps to, and each script
            // appends its own path to pages.log, so the log shows which pages were opened.
            Directory.CreateDirectory(Path.Combine(WorkDir, "https:", "claude.ai"));
            foreach (string page in new[] { "upgrade", "download" })
            {
                string script = Path.Combine(WorkDir, "https:", "claude.ai", page);
                File.WriteAllText(script, "#!/bin/sh\necho \"$0\" >> \"" + log + "\"\n");
                // The scripts must be executable to be started.
                System.Diagnostics.Process.Start("chmod", "+x \"" + script + "\"").WaitForExit();
            }
            string cwd = Environment.CurrentDirectory;
            // URL paths resolve against the current directory, so it points at the work folder
            // until finally restores it.
            Environment.CurrentDirectory = WorkDir;
            try
            {
                ClaudeSetup.OpenSubscriptionPage();
                Launcher.StartCowork();
                // Polls for up to about ten seconds until both pages are logged, then waits 200 ms
                // more so that an extra launch would still show up.
                for (int i = 0; i < 100 && (!File.Exists(log) || File.ReadAllLines(log).Length < 2); i++) System.Threading.Thread.Sleep(100);
                System.Threading.Thread.Sleep(200);
            }
            finally { Environment.CurrentDirectory = cwd; }
            string[] lines = File.ReadAllLines(log);
            // Exactly two lines: each page opened once and nothing else.
            Assert.Equal(2, lines.Length);
            Assert.Single(lines, l => l.EndsWith("https://claude.ai/upgrade"));
            Assert.Single(lines, l => l.EndsWith("https://claude.ai/download"));
        }

        [Fact]
        public void InstallOpensAConsoleWithTheOfficialInstaller()
        {
            ClaudeSetup.StartInstall();
            // Only checks that the command line names the installer script.
            Assert.Contains("install.ps1", CmdLine());
        }

        [Fact]
        public void SignInOpensAConsoleWithClaude()
        {
            ClaudeSetup.StartLogin("");
            // The expected ending holds only when DetectClaude finds neither installer path on the
            // test machine and falls back to claude.
            Assert.EndsWith("&& claude", CmdLine());
        }
    }
}
