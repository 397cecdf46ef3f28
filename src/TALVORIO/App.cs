using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Microsoft.FSharp.Core;

namespace TALVORIO.RVT.CMD
{
    /// <summary>
    /// The application class that the host loads through FsScriptAddIn.addin: it keeps the
    /// application it is given and loads the command scripts.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public class App : IExternalApplication
    {
        internal static UIControlledApplication uicapp;

        public Result OnStartup(UIControlledApplication application)
        {
            uicapp = application;
            ask2Load.load(application);
            return Result.Succeeded;
        }

        public Result OnShutdown(UIControlledApplication application)
        {
            return Result.Succeeded;
        }
    }

    /// <summary>
    /// The Load button: loads the command scripts again into the kept application.
    /// </summary>
    [Regeneration(RegenerationOption.Manual)]
    [Transaction(TransactionMode.Manual)]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public class LoadFSharpCodes : IExternalCommand
    {
        public Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            ask2Load.load(App.uicapp);
            return Result.Succeeded;
        }
    }
}
