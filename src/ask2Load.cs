using System;
using System.IO;
using System.Xml.Linq;
using Autodesk.Revit.UI;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

[CompilationMapping(SourceConstructFlags.Module)]
public static partial class ask2Load
{
    /// <summary>
    /// Writes the manifest to "class.addin" beside the assembly it names and hands that file to
    /// the application.
    /// </summary>
    public static void regist(UIControlledApplication uicapp, string tAddIn)
    {
        XElement addIn = XDocument.Parse(tAddIn).Root.Element("AddIn");
        string pthaddin = Path.Combine(
            Path.GetDirectoryName((string)addIn.Element("Assembly")),
            (string)addIn.Element("FullClassName") + ".addin");
        File.WriteAllText(pthaddin, tAddIn);
        uicapp.LoadAddIn(pthaddin);
    }

    /// <summary>
    /// Asks for the command folder once and, when one is given, builds the ribbon from it.
    /// </summary>
    public static FSharpList<int> load(UIControlledApplication uicapp)
    {
        FSharpList<Tuple<int, FSharpOption<string>>> picked = ListModule.Filter<Tuple<int, FSharpOption<string>>>(
            HasValueChecker.Instance,
            ListModule.Map<int, Tuple<int, FSharpOption<string>>>(CommandFolderPicker.Instance, FSharpList<int>.Cons(0, FSharpList<int>.Empty)));
        FSharpList<Tuple<int, string>> dircmds = ListModule.Map<Tuple<int, FSharpOption<string>>, Tuple<int, string>>(OptionalStringDefaulter.Instance, picked);
        return ListModule.Map<Tuple<int, string>, int>(new RibbonBuildRunner(uicapp, compileOne.Log), dircmds);
    }
}
