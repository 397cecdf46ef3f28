using System;
using System.IO;
using System.Runtime.CompilerServices;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Xunit;

// The ribbon stand-in and the current folder are process-wide, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FsScriptAddIn.Tests
{
    /// <summary>A solution folder written by a test: name.fsproj, cmd/, lib/ and dll/.</summary>
    internal sealed class Solution
    {
        public readonly string Dir;

        public Solution(string project)
        {
            Dir = Path.Combine(Path.GetTempPath(), "fsaddin-" + Guid.NewGuid().ToString("N"));
            foreach (string sub in new[] { "cmd", "lib", "dll" })
                Directory.CreateDirectory(Path.Combine(Dir, sub));
            File.WriteAllText(Path.Combine(Dir, project + ".fsproj"), "<Project />");
        }

        public string Cmd => Path.Combine(Dir, "cmd");

        public string Write(string relative, string text)
        {
            string path = Path.Combine(Cmd, relative);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            return path;
        }

        /// <summary>A command script: namespace ns, type name, whose Execute runs body.</summary>
        public static string Command(string ns, string name, string body) => $@"// a command
namespace {ns}

open Autodesk.Revit.UI
open Autodesk.Revit.Attributes

[<Regeneration(RegenerationOption.Manual)>]
[<TransactionAttribute(TransactionMode.Manual)>]
type {name}() =
    interface IExternalCommand with
        override x.Execute(cdata, msg, elset) =
            {body}
            Result.Succeeded
";

        /// <summary>The log window can't be built here: its owner without the window.</summary>
        public static WindowUi.debug Logger()
        {
            var logger = (WindowUi.debug)RuntimeHelpers.GetUninitializedObject(typeof(WindowUi.debug));
            logger.msgUpdate = new FSharpEvent<Unit>();
            return logger;
        }
    }
}
