/*
 * Compiles one script by joining shared base code with its generated command type, logging only
 * error-level diagnostics, then places a push button for it on the Revit ribbon. The button goes
 * into a tab and a panel, each found by name or created, and optionally into a pulldown. The
 * button loads a class from the project's combined DLL, so compilation runs before placement.
 */
using System.Collections.Generic;
using System.Linq;
using App.Assemblies;
using Autodesk.Revit.UI;
using FSharp.Compiler.Diagnostics;
using Microsoft.FSharp.Core;

public static class compileOne
{
  public static WindowUi.debug Log => LogWindow.Log;

  internal static List<Autodesk.Windows.RibbonTab> GetRibbonTabs() =>
    Autodesk.Windows.ComponentManager.Ribbon.Tabs
      .Cast<Autodesk.Windows.RibbonTab>()
      .Where(tab => !string.Equals(tab.Name, null))
      .ToList();

  internal static List<RibbonPanel> GetRibbonPanels(UIControlledApplication uiapp, Autodesk.Windows.RibbonTab tab) =>
    uiapp.GetRibbonPanels(tab.Name)
      .Cast<RibbonPanel>()
      .Where(pnl => !string.Equals(pnl.Name, null))
      .ToList();

  public static PushButton by_given_path(UIControlledApplication uiapp, Project.Root rot, string tab_override, string pnl_override, FSharpOption<string> plb_option, string pthfs)
  {
    var cmdinfo = new Loading.commandinfo(rot, pthfs, rot.BaseDirectory);
    //compilation
    var sources = new List<string>
    {
      basecode.common.Invoke(rot.BaseDirectory).Invoke(rot.dirassembly).Invoke(rot.dirdotnet),
      cmdinfo.repeatcodeType
    };
    // Item1 of the compile result holds the diagnostics; warnings are mapped to empty strings and
    // then dropped, so the log shows only errors.
    var errors = compileType.compilationAllOf(rot, string.Join("\n", sources)).Item1;
    // show errors
    if (0 < errors.Length)
    {
      var text = string.Join("\n", errors
        .Select(x => x.Severity.Equals(FSharpDiagnosticSeverity.Error) ? x.Message : "")
        .Where(str => !string.Equals(str, "")));
      if (text.Length > 0)
        Log.info(text, FSharpOption<int>.Some(31));
    }

    // An empty override falls back to a tab named after the project.
    var tab_name = string.Equals(tab_override, "") ? $"tyR | {rot.fsproject}" : tab_override;
    var tb = GetRibbonTabs().FirstOrDefault(t => string.Equals(t.Name, tab_name));
    // CreateRibbonTab returns nothing, so the tab is looked up again after creation; First throws
    // if it still cannot be found.
    if (tb == null)
    {
      uiapp.CreateRibbonTab(tab_name);
      tb = GetRibbonTabs().First(t => string.Equals(t.Name, tab_name));
    }

    // The default panel and pulldown names both come from cmdinfo.strucure, as Item1 and Item2.
    var pnl_name = string.Equals(pnl_override, "") ? cmdinfo.strucure.Item1 : pnl_override;
    var pnl = GetRibbonPanels(uiapp, tb).FirstOrDefault(pl => string.Equals(pl.Name, pnl_name))
      ?? uiapp.CreateRibbonPanel(tb.Name, pnl_name);

    // An F# None option arrives here as null.
    var plb_name = plb_option == null ? cmdinfo.strucure.Item2 : plb_option.Value;
    // Both the internal name and the button text are the script's type name with backticks
    // removed, so names like Foo`1 become Foo1.
    var pb_data = new PushButtonData(
      new Loading.contentInfo(pthfs).name_type.Replace("`", ""),
      new Loading.contentInfo(pthfs).name_type.Replace("`", ""),
      System.IO.Path.Combine(Project.dirOf(rot.BaseDirectory, "dll"), $"typ_all_{rot.Label}.dll"),
      $"TYB.TYR.DLL.{cmdinfo.ClassDllName.Replace("`", "")}");

    // An empty pulldown name puts the button straight on the panel.
    if (string.Equals(plb_name, ""))
      return (PushButton)pnl.AddItem(pb_data);

    var plb = (PulldownButton)(
      pnl.GetItems().Cast<RibbonItem>().FirstOrDefault(pdb => string.Equals(pdb.Name, plb_name))
      ?? pnl.AddItem(new PulldownButtonData(plb_name, plb_name)));

    // Looking the button up by name first means calling again with the same script returns the
    // existing button instead of adding a duplicate.
    var existing = plb.GetItems().Cast<PushButton>()
      .FirstOrDefault(pb => string.Equals(pb.Name, new Loading.contentInfo(pthfs).name_type.Replace("`", "")));
    if (existing == null)
      return plb.AddPushButton(pb_data);
    return existing;
  }
}
