/*
 * Tests that compileOne.by_given_path compiles a single script and returns its button on the
 * process-wide stub ribbon, and that a click then runs the script. A click is imitated by loading
 * the button's AssemblyName, creating its ClassName by reflection and calling Execute. Each test
 * uses its own project name, so its "tyR | " tab does not clash with another test's tab, because
 * CreateRibbonTab throws on a repeated name.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Autodesk.Windows;
using Microsoft.FSharp.Core;
using Xunit;

namespace FsScriptAddIn.Tests
{
    public class ButtonTests
    {
        [Fact]
        public void ClickCompilesAndRunsTheScriptOrShowsItsError()
        {
            var sln = new Solution("Clicks");
            string mark = Path.Combine(sln.Dir, "ran.txt");
            string body = $"System.IO.File.WriteAllText(@\"{mark}\", \"ran\")";
            string script = sln.Write("Walls/Mark.fs", Solution.Command("Walls", "Mark", body));
            var uiapp = new UIControlledApplication("test");
            var root = new Project.Root("click-" + Guid.NewGuid().ToString("N"), sln.Cmd);

            // Empty tab and panel names and a null pulldown leave placement to the script. The tab
            // comes from Clicks.fsproj and the panel from the script's folder, Walls.
            PushButton button = compileOne.by_given_path(uiapp, root, "", "", null, script);

            Assert.Same(button, uiapp.GetRibbonPanels("tyR | Clicks").Single(p => p.Name == "Walls").GetItems().Single());
            // Namespace Walls and type Mark are joined with an underscore under TYB.TYR.DLL.
            Assert.Equal("TYB.TYR.DLL.Walls_Mark", button.ClassName);
            var command = (IExternalCommand)Assembly.LoadFrom(button.AssemblyName).CreateInstance(button.ClassName);
            string message = "";
            Assert.Equal(Result.Succeeded, command.Execute(new ExternalCommandData(), ref message, new ElementSet()));
            Assert.Equal("ran", File.ReadAllText(mark));

            File.Delete(mark);
            // The same command instance runs again after the script gains a type error. ran.txt
            // stays absent and the error names string, which shows that the click rebuilt the
            // script instead of rerunning the first build.
            File.WriteAllText(script, Solution.Command("Walls", "Mark", "let n : int = \"text\""));
            var console = new StringWriter();
            TextWriter stdout = Console.Out;
            // Console.Out is put back in finally, because the stub TaskDialog prints "[title]
            // text" there.
            Console.SetOut(console);
            try { command.Execute(new ExternalCommandData(), ref message, new ElementSet()); }
            finally { Console.SetOut(stdout); }
            Assert.Contains("[error]", console.ToString());
            Assert.Contains("string", console.ToString());
            Assert.False(File.Exists(mark));
        }

        [Fact]
        public void ByGivenPathAddsOneButtonWhereTheFolderOrTheCallerSays()
        {
            var sln = new Solution("Given");
            string tools = sln.Write("Walls.Tools/Measure.fs", Solution.Command("Walls", "Measure", "()"));
            string plain = sln.Write("Doors/Count.fs", Solution.Command("Doors", "Count", "()"));
            var uiapp = new UIControlledApplication("test");
            var root = new Project.Root("given-" + Guid.NewGuid().ToString("N"), sln.Cmd);

            PushButton first = compileOne.by_given_path(uiapp, root, "", "", null, tools);
            Assert.True(File.Exists(Path.Combine(sln.Dir, "dll", $"typ_all_{root.Label}.dll")));
            // Passing the same script again returns the very same button and adds nothing. A
            // second button with that name would make the stub's AddPushButton throw.
            PushButton again = compileOne.by_given_path(uiapp, root, "", "", null, tools);
            var pulldown = (PulldownButton)uiapp.GetRibbonPanels("tyR | Given").Single(p => p.Name == "Walls").GetItems().Single();
            Assert.Equal("Tools", pulldown.Name);
            Assert.Same(first, again);
            Assert.Same(first, pulldown.GetItems().Single());

            // The caller's tab Mine, panel Picked and pulldown Menu take the place of the Doors
            // folder. The class name still comes from the script's namespace and type.
            PushButton given = compileOne.by_given_path(uiapp, root, "Mine", "Picked", FSharpOption<string>.Some("Menu"), plain);
            var menu = (PulldownButton)uiapp.GetRibbonPanels("Mine").Single(p => p.Name == "Picked").GetItems().Single();
            Assert.Equal("Menu", menu.Name);
            Assert.Same(given, menu.GetItems().Single());
            Assert.Equal("TYB.TYR.DLL.Doors_Count", given.ClassName);
        }
    }
}
