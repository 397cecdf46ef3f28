/*
 * Builds curried F# string formatters that produce F# source text for Revit external commands that
 * compile and run a script file at run time. The helper template yields a namespace with a
 * commandinfo record, which derives folders and a .dll path from a script path, and a run module
 * that writes the script as .fsx, compiles it through FSharpChecker and loads the result. The
 * wrapper template yields an IExternalCommand type whose Execute calls that module and runs the
 * compiled command. Each template is a chain of one-string functions, so a caller must apply every
 * placeholder in turn before any text comes out. The static constructor builds both templates
 * once, then sets the Format fields from the Instance members of HelperSourceStart and
 * CommandWrapperStart.
 */
using System;
using System.Diagnostics;
using static basecode;
using Microsoft.FSharp.Core;

namespace App.Assemblies
{
    /// <summary>
    /// Being static, the fields are built once, when the class is first used, and every caller
    /// shares them.
    /// </summary>
    internal static class CommandTemplates
    {
        /// <summary>
        /// Has the same curried three-string shape as HelperSourceTemplate, so it takes the same
        /// placeholder order. DebuggerBrowsable Never keeps it out of the debugger's variable
        /// windows.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>> FormatHelperSource;

        /// <summary>
        /// Each argument lands inside a verbatim @"..." literal, so backslashes pass through
        /// unchanged, but a double quote in a path would end the literal. Doubled %%s in the format
        /// come out as a single %s, so the generated sprintf calls keep their own placeholders. For
        /// a script at C:\s\cmd\pnl\Foo.fs, the generated pthdllcmd is C:\s\cmd\pnl/..\pnl\Foo.dll,
        /// which is the script's own folder. fullcodeCmd drops every line that starts with #if or
        /// #endif before the .fsx is written. The assembly is loaded only when the compile exit
        /// code is 0; otherwise None comes back with the diagnostics.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>> HelperSourceTemplate;

        /// <summary>
        /// Has the same four-string shape as CommandWrapperTemplate, so arguments go in the same
        /// order.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>> FormatWrapperSource;

        /// <summary>
        /// Example: applying "Wrap", @"C:\x\Foo.fs", "NS" and "Foo" gives type Wrap(), whose
        /// Execute compiles C:\x\Foo.fs and runs the type named NS.Foo. The script is recompiled on
        /// every Execute. Only Error-severity diagnostics add text and the others add empty
        /// strings. The parts are joined by the verbatim @"\n", which is a backslash followed by n.
        /// If the compile fails, the message is shown in a TaskDialog. Otherwise Array.head takes
        /// the first matching class and throws if none has that full name. Execute returns
        /// Result.Succeeded on both branches and ignores the inner command's result.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>> CommandWrapperTemplate;

        /// <summary>
        /// A mutable value shared across the process; the constructor never sets it, so it starts
        /// at 0.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static int SequenceNumber;

        /// <summary>
        /// The helper template must be built before FormatHelperSource and the wrapper template
        /// before FormatWrapperSource; static fields are assigned in this constructor's order, so a
        /// field read before its assignment here is still null.
        /// </summary>
        static CommandTemplates()
        {
            // Shared helper module: command path info, dynamic compilation and command lookup.
            // Placeholders: command folder, assembly folder, .NET folder.
            HelperSourceTemplate = PrintfModule.PrintFormatToStringThen<FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>(
                new PrintfFormat<FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>, Unit, string, string, Tuple<string, string, string>>(
                    "\r\nnamespace TYB.TYR.DLL\r\n\r\nopen Autodesk.Revit.UI\r\nopen Autodesk.Revit.Attributes\r\nopen System.IO\r\nopen System.Reflection\r\n//open FSharp.Compiler.SourceCodeServices\r\nopen FSharp.Compiler.CodeAnalysis\r\nopen FSharp.Compiler.Diagnostics\r\n\r\ntype commandinfo = \r\n    {\r\n        pthfs: string                                                    \r\n    }\r\n    member x.dir = x.pthfs |> System.IO.Path.GetDirectoryName\r\n    member x.name = x.pthfs |> System.IO.Path.GetFileNameWithoutExtension\r\n    member x.ext = x.pthfs |> System.IO.Path.GetExtension\r\n \r\n    member x.dircmd = sprintf \"%%s/..\" x.dir \r\n    member x.dirsln = sprintf \"%%s/../..\" x.dir\r\n    member x.dirlib = [x.dirsln; \"lib\"] |> String.concat \"\\\\\"\r\n    member x.dirdlltyp = [x.dirsln; \"dll\"] |> String.concat \"\\\\\"\r\n\r\n    member x.arypth = x.pthfs.Split(System.IO.Path.DirectorySeparatorChar)\r\n    member x.aryfold = x.arypth |> Array.rev |> Array.tail \r\n    member x.pnl = x.aryfold |> Array.head \r\n    member x.namdllcmd = x.name + \".dll\"\r\n    member x.pthdllcmd = [x.dircmd; x.pnl; x.namdllcmd] |> String.concat (string System.IO.Path.DirectorySeparatorChar)\r\n    member x.fullcodeCmd = //x.pthfs |> System.IO.File.ReadAllText\r\n        x.pthfs |> System.IO.File.ReadAllLines |> List.ofSeq\r\n        |> List.filter(fun ln -> ln.StartsWith \"#if\" <> true && ln.StartsWith \"#endif\" <> true) \r\n        |> String.concat \"\\n\"\r\nmodule run =\r\n    let dircmd = @\"%s\"\r\n    let dirassembly = @\"%s\"\r\n    let dirdotnet = @\"%s\"\r\n\r\n    let dirUpOf(n:int)(pth:string) = \r\n        let ary = pth.Split '\\\\'\r\n        ary.[.. ary.Length - 1 - (n + 1)] |> String.concat \"\\\\\"\r\n    let pthsln(pthfs:string) = pthfs |> dirUpOf 2\r\n    let pthlib(pthfs:string) = [pthfs |> pthsln; \"lib\"] |> String.concat \"\\\\\"\r\n    let pthfslibs(pthfs:string) = pthfs |> pthlib |> fun x -> System.IO.Directory.GetFiles(x, \"*.fs\")\r\n\r\n    let arytxtload(pthfs:string) =\r\n        pthfs |> pthfslibs\r\n        |> Array.map(\r\n            fun pth -> sprintf \"#load @\\\"%%s\\\"\" pth  \r\n        )\r\n\r\n    /// Compile each command file into its .dll file and load that assembly\r\n    let compilationDynamicallyOf(cmd:commandinfo) =\r\n        let checker = FSharpChecker.Create()\r\n        let pthfsx = cmd.pthfs |> fun fs -> System.IO.Path.ChangeExtension(fs, \".fsx\")\r\n        let loadlib =  \r\n            cmd.fullcodeCmd \r\n            |> (fun t -> \r\n                t.Split '\\n' \r\n                //|> Array.append (arytxtload cmd.pthfs) \r\n                |> String.concat \"\\n\"\r\n            )\r\n            |> fun txt -> System.IO.File.WriteAllText(pthfsx, txt)\r\n            \r\n        let dirNetOf(dir:string) = System.IO.Directory.GetDirectories(dir, \"netstandard2.0\", System.IO.SearchOption.AllDirectories)\r\n        let dllsOf(dir:string) = System.IO.Directory.GetFiles(dir, \"*.dll\", System.IO.SearchOption.AllDirectories)\r\n        //let dirPackage = dircmd + \"/../packages\"\r\n\r\n        //let aryRefs = \r\n        //    dirPackage |> (dirNetOf >> Array.map dllsOf) |> Array.concat \r\n        //    |> Array.groupBy(fun pth -> pth |> System.IO.Path.GetFileNameWithoutExtension)\r\n        //    |> Array.filter(fun(nam, _) -> nam.Contains \"FSharp.Data\" = false)\r\n        //    |> Array.map(fun(nam, ary) -> \r\n        //        ary |> Array.maxBy(\r\n        //            fun pth -> \r\n        //                let vi = System.Diagnostics.FileVersionInfo.GetVersionInfo pth\r\n        //                vi.FileVersion\r\n        //        )\r\n        //    )\r\n        //    |> Array.map(fun str -> [|\"-r\"; str|]) |> Array.concat\r\n\r\n        let ary = \r\n            Array.append [| \r\n                \"fsc.exe\"; \"-o\"; cmd.pthdllcmd; \"-a\"; pthfsx; \r\n                \"-I\"; dirassembly; \"-I\"; dirdotnet;\r\n                \"-r\"; \"FSharp.Core.dll\";\r\n                \"-r\"; \"RevitAPI\"; \"-r\"; \"RevitAPIUI\";\r\n                \"-r\"; \"PresentationFramework\"; \"-r\"; \"PresentationCore\"; \"-r\"; \"WindowsBase\";\r\n                \"-r\"; \"netstandard\";\r\n                //\"-r\"; \"FSharp.Data.dll\";\r\n            |] [||] //aryRefs\r\n\r\n        //System.AppDomain.CurrentDomain.add_AssemblyResolve(\r\n        //    System.ResolveEventHandler(fun _ args ->\r\n        //        let resolveAssembly =\r\n        //            System.AppDomain.CurrentDomain.GetAssemblies()\r\n        //            |> Array.tryFind(fun loadedAssembly ->\r\n        //                args.Name = loadedAssembly.FullName || args.Name = loadedAssembly.GetName().Name\r\n        //            )\r\n        //        defaultArg resolveAssembly null\r\n        //    )\r\n        //)\r\n\r\n        let aryErr, n = checker.Compile(ary) |> Async.RunSynchronously\r\n        aryErr, n, (if n = 0 then Some(Assembly.Load(File.ReadAllBytes cmd.pthdllcmd)) else None)\r\n\r\n    let pipExtCmd(nam:string) =\r\n        \r\n        Array.filter (fun t -> t <> null)\r\n        >> Array.filter (fun (t:System.Type) -> t.IsClass)\r\n        >> Array.filter (fun (t:System.Type) -> t.GetInterface(\"IExternalCommand\") <> null)\r\n        >> Array.filter (fun (t:System.Type) -> t.FullName = nam)\r\n        >> Array.map (fun t -> System.Activator.CreateInstance(t):?>Autodesk.Revit.UI.IExternalCommand)\r\n"));

            // HelperSourceTemplate has already been assigned above, so this line runs after it.
            FormatHelperSource = HelperSourceStart.Instance;

            // Wrapper command type. Placeholders: type name, script path, namespace, command type name.
            CommandWrapperTemplate = PrintfModule.PrintFormatToStringThen<FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>>(
                new PrintfFormat<FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>, Unit, string, string, Tuple<string, string, string, string>>(
                    "\r\n[<Regeneration(RegenerationOption.Manual)>]\r\n[<TransactionAttribute(TransactionMode.Manual)>]\r\ntype %s() =\r\n    interface IExternalCommand with\r\n        override x.Execute(cdata, msg, elset) =\r\n            let command = {pthfs = @\"%s\";}\r\n            let aryErr, n, opt = run.compilationDynamicallyOf command\r\n            do\r\n                msg <-\r\n                    aryErr\r\n                    |> Array.map(\r\n                        fun er ->\r\n                            match er.Severity with\r\n                            //| FSharpErrorSeverity.Error -> er.Message\r\n                            | FSharpDiagnosticSeverity.Error -> er.Message\r\n                            | _ -> \"\"\r\n                    ) |> String.concat @\"\\n\"\r\n                \r\n                match opt with\r\n                | None ->\r\n                    TaskDialog.Show(\"error\", msg) |> ignore\r\n                    ()\r\n                | Some asm ->\r\n                    \r\n                    let cmd = asm.GetTypes() |> run.pipExtCmd \"%s.%s\" |> Array.head\r\n                    let res = cmd.Execute(cdata, ref msg, elset)\r\n                    ()\r\n            Result.Succeeded\r\n"));

            // This is the last assignment and follows CommandWrapperTemplate, so both templates
            // exist once the constructor finishes.
            FormatWrapperSource = CommandWrapperStart.Instance;
        }
    }
}
