/*
 * Tests RibbonBuildRunner, which builds a cmd folder's scripts into one dated dll, puts their
 * buttons on the project's tab and loads the standalone ones through a manifest. A run with 1
 * archives the earlier tab, and a failed build leaves only the Load button.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.UI;
using Autodesk.Windows;
using Xunit;

namespace FsScriptAddIn.Tests
{
    public class LoadingTests
    {
        [Fact]
        public void RibbonBuildRunnerBuildsTheTabAndArchivesItOnReload()
        {
            var sln = new Solution("Loads");
            sln.Write("Walls/A.fs", Solution.Command("Walls", "A", "()"));
            sln.Write("Walls.Tools/B.fs", Solution.Command("Walls", "B", "()"));
            sln.Write("standalone/C.fs", Solution.Command("Standalone", "C", "()"));
            // D loses its TransactionAttribute and Helper is a bare module, so neither should get
            // a button. The stale file copies the typ_all_ dll name with an older date.
            sln.Write("Walls/D.fs", Solution.Command("Walls", "D", "()").Replace("[<TransactionAttribute(TransactionMode.Manual)>]", ""));
            sln.Write("standalone/Helper.fs", "namespace Standalone\n\nmodule Helper =\n    let one = 1\n");
            string stale = Path.Combine(sln.Dir, "dll", "typ_all_200101-000000.dll");
            File.WriteAllText(stale, "");
            var uiapp = new UIControlledApplication("test");
            var runner = new ask2Load.RibbonBuildRunner(uiapp, Solution.Logger());

            runner.Invoke(Tuple.Create(0, sln.Cmd));

            Assert.False(File.Exists(stale));
            string today = DateTime.Now.ToString("yyMMdd");
            // The old dll is removed and exactly one dll carrying today's yyMMdd date is left.
            Assert.Single(Directory.GetFiles(Path.Combine(sln.Dir, "dll"), $"typ_all_{today}-*.dll"));
            var panels = uiapp.GetRibbonPanels("tyR | Loads");
            var load = (PulldownButton)panels.Single(p => p.Name == "Core").GetItems().Single();
            Assert.Equal("Load", load.Name);
            Assert.Equal("TALVORIO.RVT.CMD.LoadFSharpCodes", load.GetItems().Single().ClassName);
            var walls = panels.Single(p => p.Name == "Walls").GetItems();
            // Walls holds A as a push button and B in a Tools pulldown from the Walls.Tools
            // folder. D has no button, so OfType<PushButton>().Single() finds only A.
            Assert.Equal("TYB.TYR.DLL.Walls_A", walls.OfType<PushButton>().Single().ClassName);
            Assert.Equal("B", walls.OfType<PulldownButton>().Single(p => p.Name == "Tools").GetItems().Single().Name);
            Assert.Equal("C", panels.Single(p => p.Name == "standalone").GetItems().Single().Name);
            // The standalone class is written to cmd/loaded.csv and is also handed to LoadAddIn,
            // which the stub records in LoadedAddIns.
            var loaded = Csv.readCsv(Path.Combine(sln.Cmd, "loaded.csv")).Value;
            Assert.Equal("TYB.TYR.DLL.Standalone_C", loaded.Single().classname);
            Assert.Equal("TYB.TYR.DLL.Standalone_C", uiapp.LoadedAddIns.Single().ClassName);

            runner.Invoke(Tuple.Create(1, sln.Cmd));

            // The second run hides the first tab under a name beginning "tyR | Loads_arc_". It
            // then builds "tyR | Loads 2" with the same three panels: Core, Walls and standalone.
            RibbonTab archived = ComponentManager.Ribbon.Tabs.Single(t => t.Name.StartsWith("tyR | Loads_arc_"));
            Assert.False(archived.IsVisible);
            Assert.Contains(ComponentManager.Ribbon.Tabs, t => t.Name == "tyR | Loads 2" && t.IsVisible);
            Assert.Equal(3, uiapp.GetRibbonPanels("tyR | Loads 2").Count);
        }

        [Fact]
        public void RibbonBuildRunnerKeepsOnlyTheLoadButtonWhenTheBuildFails()
        {
            var sln = new Solution("Fails");
            sln.Write("Walls/A.fs", Solution.Command("Walls", "A", "()"));
            // Doors/A.fs declares the same Walls.A type as Walls/A.fs, so the build fails with a
            // duplicate definition.
            sln.Write("Doors/A.fs", Solution.Command("Walls", "A", "()"));
            sln.Write("standalone/C.fs", Solution.Command("Standalone", "C", "()"));
            var uiapp = new UIControlledApplication("test");
            var logger = Solution.Logger();
            var log = new List<string>();
            // Each updateMsg event copies the logger's current msg, so the log holds every message
            // raised through that event.
            logger.updateMsg.AddHandler((sender, unit) => log.Add(logger.msg));

            new ask2Load.RibbonBuildRunner(uiapp, logger).Invoke(Tuple.Create(0, sln.Cmd));

            Assert.Contains(log, m => m.Contains("Duplicate definition"));
            Assert.DoesNotContain(log, m => m.Contains("success"));
            // After the failure the tab keeps one panel with only the Load pulldown, and
            // standalone C is never loaded.
            Assert.Equal("Load", uiapp.GetRibbonPanels("tyR | Fails").Single().GetItems().Single().Name);
            Assert.Empty(uiapp.LoadedAddIns);
        }
    }
}
