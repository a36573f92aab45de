/*
 * Shared setup for the xunit test classes in the ortak collection. Stubs is created once for the
 * collection: it puts the repository's stubs folder first on PATH, starts a Python pack server on
 * a free loopback port and points ORTAK_API at it. TestBase runs per test, deleting
 * PackManager.Root before and after and giving each test its own work folder and command log.
 * Parallel runs are off for the assembly because the tests share environment variables, the
 * current directory and the settings folder.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Ortak.Tests
{
    /// <summary>
    /// The pack server stand-in on a free port of 127.0.0.1 (ORTAK_API points at it), and stubs/
    /// first on PATH, so that cmd.exe is the stand-in.
    /// </summary>
    public class Stubs : IDisposable
    {
        /// <summary>
        /// Walks up from the test binary folder to the first ancestor that holds a stubs folder.
        /// </summary>
        public static readonly string RepoRoot = FindRoot();
        public readonly string Api;
        /// <summary>
        /// Unique per run; the server writes what it receives here, and tests read it.
        /// </summary>
        public readonly string Records = Path.Combine(Path.GetTempPath(), "ortak-records-" + Guid.NewGuid().ToString("N") + ".jsonl");
        private readonly Process _server;

        public Stubs()
        {
            string stubs = Path.Combine(RepoRoot, "stubs");
            Environment.SetEnvironmentVariable("PATH", stubs + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
            // Port 0 lets the system pick a free port, and the listener is closed so the server
            // can take that port.
            TcpListener free = new TcpListener(System.Net.IPAddress.Loopback, 0);
            free.Start();
            int port = ((System.Net.IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            _server = Process.Start(new ProcessStartInfo("python3", "\"" + Path.Combine(stubs, "pack_server.py") + "\" " + port + " \"" + Records + "\"") { UseShellExecute = false });
            Api = "http://127.0.0.1:" + port + "/api";
            Environment.SetEnvironmentVariable("ORTAK_API", Api);
            for (int i = 0; i < 100; i++)
            {
                // Retries every 100 ms, about ten seconds in all, until the server accepts a
                // connection.
                try { using (new TcpClient("127.0.0.1", port)) return; }
                catch (SocketException) { Thread.Sleep(100); }
            }
            throw new Exception("pack server stand-in did not start");
        }

        private static string FindRoot()
        {
            string d = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(d, "stubs"))) d = Path.GetDirectoryName(d.TrimEnd(Path.DirectorySeparatorChar));
            return d;
        }

        public void Dispose()
        {
            try { _server.Kill(); } catch { }
            File.Delete(Records);
        }
    }

    [CollectionDefinition("ortak")]
    public class OrtakCollection : ICollectionFixture<Stubs> { }

    /// <summary>
    /// Every test starts and ends with no PackManager.Root (a relative folder under Mono) and with
    /// a fresh work folder of its own.
    /// </summary>
    [Collection("ortak")]
    public abstract class TestBase : IDisposable
    {
        protected readonly Stubs S;
        /// <summary>
        /// A new GUID per test instance, so no two tests share a work folder.
        /// </summary>
        protected readonly string WorkDir = Path.Combine(Path.GetTempPath(), "ortak-work-" + Guid.NewGuid().ToString("N"));
        protected readonly string CmdLog = Path.Combine(Path.GetTempPath(), "ortak-cmd-" + Guid.NewGuid().ToString("N") + ".log");

        protected TestBase(Stubs s)
        {
            S = s;
            Clear();
            Directory.CreateDirectory(WorkDir);
            // The cmd.exe in stubs writes the command line it receives to this file.
            Environment.SetEnvironmentVariable("CMD_STANDIN_LOG", CmdLog);
        }

        internal OrtakConfig Config()
        {
            // Load first, so the install id and the config file exist, then save the work folder
            // so that code which reloads settings sees it.
            OrtakConfig cfg = OrtakConfig.Load();
            cfg.WorkDir = WorkDir;
            cfg.Save();
            return cfg;
        }

        /// <summary>The one command line the cmd.exe stand-in received.</summary>
        protected string CmdLine()
        {
            // Waits up to about ten seconds for the log, then 200 ms more so that a late second
            // line makes Assert.Single fail.
            for (int i = 0; i < 100 && !File.Exists(CmdLog); i++) Thread.Sleep(100);
            Thread.Sleep(200);
            return Assert.Single(File.ReadAllLines(CmdLog));
        }

        private void Clear()
        {
            // Deleting Root removes config.json and the pack, so every test starts as a first run.
            if (Directory.Exists(PackManager.Root)) Directory.Delete(PackManager.Root, true);
        }

        public void Dispose()
        {
            Clear();
            if (Directory.Exists(WorkDir)) Directory.Delete(WorkDir, true);
            if (File.Exists(CmdLog)) File.Delete(CmdLog);
        }
    }
}
