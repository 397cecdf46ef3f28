// Does the host's part and no more: makes the application, starts the add-in as its manifest says,
// then prints the ribbon and the add-ins that LoadAddIn received.
using System;
using Autodesk.Revit.UI;
using Autodesk.Windows;

var uicapp = new UIControlledApplication("stand-in");
try
{
    new TALVORIO.RVT.CMD.App().OnStartup(uicapp);
}
catch (Exception e)
{
    // The host reports an add-in that fails to start and goes on.
    Console.WriteLine("OnStartup failed: " + (e.InnerException ?? e).Message);
}

foreach (RibbonTab tab in ComponentManager.Ribbon.Tabs)
{
    Console.WriteLine($"tab {tab.Name} ({(tab.IsVisible ? "visible" : "hidden")})");
    foreach (RibbonPanel panel in uicapp.GetRibbonPanels(tab.Name))
    {
        Console.WriteLine($"  panel {panel.Name}");
        foreach (RibbonItem item in panel.GetItems())
        {
            if (item is PushButton button)
                Console.WriteLine($"    button {button.Name}: {button.ClassName}");
            else if (item is PulldownButton pulldown)
            {
                Console.WriteLine($"    pulldown {pulldown.Name}");
                foreach (PushButton inner in pulldown.GetItems())
                    Console.WriteLine($"      button {inner.Name}: {inner.ClassName}");
            }
        }
    }
}
foreach (LoadedAddIn addIn in uicapp.LoadedAddIns)
    Console.WriteLine($"add-in {addIn.Text}: {addIn.ClassName} in {addIn.Assembly}");
