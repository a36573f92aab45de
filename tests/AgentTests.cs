using System;
using System.IO;
using Xunit;

namespace Ortak.Tests
{
    public class AgentTests : TestBase
    {
        public AgentTests(Stubs s) : base(s) { }

        [Theory]
        [InlineData("folder", "--permission-mode acceptEdits --allowedTools Read,Edit,Write,Glob,Grep --disallowedTools Bash --add-dir ")]
        [InlineData("full", "--permission-mode bypassPermissions --add-dir ")]
        public void StartAgentAtTheAccessLevel(string scope, string flags)
        {
            OrtakConfig cfg = Config();
            cfg.Scope = scope;
            Assert.Equal("", Launcher.StartAgent(cfg));
            string line = CmdLine();
            Assert.Contains("cd /d " + WorkDir + " && claude " + flags + WorkDir, line);
            Assert.EndsWith(WorkDir, line);
        }

        [Fact]
        public void StartAgentWithoutWorkFolderStartsNothing()
        {
            OrtakConfig cfg = Config();
            cfg.WorkDir = Path.Combine(WorkDir, "nema");
            Assert.StartsWith("Radni folder ne postoji", Launcher.StartAgent(cfg));
            System.Threading.Thread.Sleep(500);
            Assert.False(File.Exists(CmdLog));
        }

        [Fact]
        public void ClaudeMdCarriesTheSavedLevel()
        {
            OrtakConfig cfg = Config();
            cfg.Scope = "full";
            cfg.Save();
            Assert.Equal("", PackManager.DeployToWorkDir(OrtakConfig.Load()));
            string md = File.ReadAllText(Path.Combine(WorkDir, "CLAUDE.md"));
            Assert.Contains(OrtakScope.SystemNote("full", WorkDir), md);
            Assert.DoesNotContain(OrtakScope.SystemNote("folder", WorkDir), md);
        }

        [Fact]
        public void AccountStatusWithTheRealCli()
        {
            BrainStatus st = ClaudeSetup.Check("");
            Assert.True(st.Installed);
            Assert.Contains("Claude Code", st.Version);
            string credentials = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".claude", ".credentials.json");
            Assert.Equal(File.Exists(credentials), st.LoggedIn);

            st = ClaudeSetup.Check("ortak-nema-ove-komande");
            Assert.False(st.Installed);
            Assert.False(st.LoggedIn);
            Assert.Equal("Claude Code nije instaliran", st.Short());
            Assert.False(ClaudeSetup.Check("false").Installed);
        }

        [Fact]
        public void ScopeExplanationFollowsTheLevel()
        {
            Assert.Equal("Ceo računar", OrtakScope.Title("full"));
            Assert.Equal("Samo radni folder", OrtakScope.Title(""));
            Assert.Contains(WorkDir, OrtakScope.Explain("folder", WorkDir));
            Assert.NotEqual(OrtakScope.Explain("folder", WorkDir), OrtakScope.Explain("full", WorkDir));
            Assert.Contains("nije podešen", OrtakScope.Explain("full", ""));
        }

        [Fact]
        public void OpenWorkFolderCreatesIt()
        {
            OrtakConfig cfg = Config();
            cfg.WorkDir = Path.Combine(WorkDir, "novi");
            Launcher.OpenWorkFolder(cfg);
            Assert.True(Directory.Exists(cfg.WorkDir));
        }

        [Fact]
        public void BrowserPagesNeverThrow()
        {
            ClaudeSetup.OpenSubscriptionPage();
            Launcher.StartCowork();
        }

        [Fact]
        public void InstallOpensAConsoleWithTheOfficialInstaller()
        {
            ClaudeSetup.StartInstall();
            Assert.Contains("install.ps1", CmdLine());
        }

        [Fact]
        public void SignInOpensAConsoleWithClaude()
        {
            ClaudeSetup.StartLogin("");
            Assert.EndsWith("&& claude", CmdLine());
        }
    }
}
