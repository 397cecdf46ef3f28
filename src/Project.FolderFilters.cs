/*
 * Predicates over DirectoryInfo, each wrapped as an F# function object so F# Seq functions can
 * take them. Root uses them to find the standalone subfolders, and step by step the Microsoft.NET,
 * Framework64 and version folders. Each class keeps one shared Instance because none holds state.
 */
using System.IO;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

public static partial class Project
{
    internal sealed class StandaloneFolderFilter : FSharpFunc<DirectoryInfo, bool>
    {
        internal StandaloneFolderFilter()
        {
        }

        public override bool Invoke(DirectoryInfo di)
        {
            // Lowercases the name and keeps the part before the first dot, so "Standalone.x64" and
            // "standalone" match but "mystandalone" does not. Split always returns at least one
            // element, so Head has something to return.
            string[] s = di.Name.ToLower().Split(new char[] { '.' });
            return string.Equals(SeqModule.Head(s), "standalone");
        }

        internal static readonly StandaloneFolderFilter Instance = new StandaloneFolderFilter();
    }

    internal sealed class Framework64Filter : FSharpFunc<DirectoryInfo, bool>
    {
        internal Framework64Filter()
        {
        }

        public override bool Invoke(DirectoryInfo d)
        {
            // The match is exact and case-sensitive, unlike the standalone filter.
            return string.Equals(d.Name, "Framework64");
        }

        internal static readonly Framework64Filter Instance = new Framework64Filter();
    }

    internal sealed class VersionFolderFilter : FSharpFunc<DirectoryInfo, bool>
    {
        internal VersionFolderFilter()
        {
        }

        public override bool Invoke(DirectoryInfo d)
        {
            return d.Name.StartsWith("v");
        }

        internal static readonly VersionFolderFilter Instance = new VersionFolderFilter();
    }

    internal sealed class MicrosoftNetFilter : FSharpFunc<DirectoryInfo, bool>
    {
        internal MicrosoftNetFilter()
        {
        }

        public override bool Invoke(DirectoryInfo di)
        {
            return string.Equals(di.Name, "Microsoft.NET");
        }

        internal static readonly MicrosoftNetFilter Instance = new MicrosoftNetFilter();
    }
}
