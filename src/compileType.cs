/*
 * Writes F# source to a temporary script file, compiles it in-process into a library assembly,
 * then deletes the temporary files.
 */
using System;
using System.IO;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Control;
using FSharp.Compiler.CodeAnalysis;
using FSharp.Compiler.Diagnostics;

public static class compileType {
    /// <summary>
    /// Compiles fullcode into typ_all_{root.Label}.dll and returns the compiler diagnostics with its
    /// exit code.
    /// </summary>
    public static Tuple<FSharpDiagnostic[], int> compilationAllOf(Project.Root root, string fullcode) {
        var checker = FSharpChecker.Create(null, null, null, null, null, null, null, null, null, null, null, null, null, null);
        // GetTempFileName creates an empty file, and the same name with a .fsx extension becomes
        // the source path, so both files are deleted afterwards.
        string fn = Path.GetTempFileName();
        string fncc = Path.ChangeExtension(fn, ".fsx");
        File.WriteAllText(fncc, fullcode);
        string[] fsc_args = new string[] {
            "fsc.exe",
            "-o", Path.Combine(Project.dirOf(root.BaseDirectory, "dll"), $"typ_all_{root.Label}.dll"),
            "-a", fncc,
            "-r", "RevitAPI",
            "-r", "RevitAPIUI",
            "-r", "FSharp.Compiler.Service.dll",
            "-r", "netstandard",
            "-I", root.dirassembly,
            "-I", root.dirdotnet
        };
        var errors = checker.Compile(fsc_args, null);
        // Compile returns an async computation, and running it synchronously blocks until
        // compilation ends, with null keeping the default timeout and cancellation.
        var result = FSharpAsync.RunSynchronously(errors, null, null);
        File.Delete(fncc);
        File.Delete(fn);
        return result;
    }
}
