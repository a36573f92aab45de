using System;

namespace Ortak
{
    /// <summary>
    /// Nivo pristupa agenta: "folder" (samo radni folder) ili "full" (ceo računar).
    /// Sve osim "full" važi kao "folder".
    /// </summary>
    internal static class OrtakScope
    {
        private static bool IsFull(string scope) { return scope == "full"; }

        public static string Title(string scope)
        {
            return IsFull(scope) ? "Ceo računar" : "Samo radni folder";
        }

        public static string Explain(string scope, string workDir)
        {
            string wd = string.IsNullOrWhiteSpace(workDir) ? "(radni folder još nije podešen)" : workDir;
            if (IsFull(scope))
                return "Agent sme da radi bilo gde na računaru i da pokreće komande. Pre izmene ili brisanja bilo čega van foldera " + wd + " pita vas za dozvolu.";
            return "Agent čita i menja fajlove samo u folderu " + wd + ". Ne pokreće komande i ne dira ništa van tog foldera.";
        }

        /// <summary>The value of Claude Code's --permission-mode.</summary>
        public static string PermissionMode(string scope)
        {
            return IsFull(scope) ? "bypassPermissions" : "acceptEdits";
        }

        public static string AllowedTools(string scope)
        {
            return IsFull(scope) ? "" : "Read,Edit,Write,Glob,Grep";
        }

        public static string DisallowedTools(string scope)
        {
            // A shell reaches past the work folder, so it is off at folder level.
            return IsFull(scope) ? "" : "Bash";
        }

        /// <summary>The section of the generated CLAUDE.md that tells the agent its level.</summary>
        public static string SystemNote(string scope, string workDir)
        {
            string rule = IsFull(scope)
                ? "Nivo: **Ceo računar**. Smeš da radiš bilo gde na ovom računaru, ali pre nego što izmeniš ili obrišeš bilo šta van radnog foldera `" + workDir + "`, pitaj korisnika."
                : "Nivo: **Samo radni folder**. Radiš isključivo u radnom folderu `" + workDir + "` i ništa van njega ne čitaš, ne menjaš i ne brišeš.";
            return "## Nivo pristupa" + Environment.NewLine + Environment.NewLine + rule;
        }
    }
}
