// Stand-in for the host CAD program's user interface API (RevitAPIUI.dll and the ribbon of
// AdWindows), which no registry serves. It is not the host: it keeps the ribbon's tabs, panels and
// buttons and the add-ins handed to LoadAddIn, so that a caller can read them and run a button.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;

namespace Autodesk.Windows
{
    public class RibbonTab
    {
        internal readonly List<Autodesk.Revit.UI.RibbonPanel> Panels = new List<Autodesk.Revit.UI.RibbonPanel>();

        public string Name { get; set; }

        public bool IsVisible { get; set; } = true;
    }

    public class RibbonTabCollection : Collection<RibbonTab>
    {
    }

    public class RibbonControl
    {
        public RibbonTabCollection Tabs { get; } = new RibbonTabCollection();
    }

    public static class ComponentManager
    {
        public static RibbonControl Ribbon { get; } = new RibbonControl();
    }
}

namespace Autodesk.Revit.UI
{
    using Autodesk.Windows;

    public enum Result { Failed = -1, Succeeded = 0, Cancelled = 1 }

    public enum TaskDialogResult { None, Ok, Cancel }

    public interface IExternalCommand
    {
        Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements);
    }

    public interface IExternalApplication
    {
        Result OnStartup(UIControlledApplication application);

        Result OnShutdown(UIControlledApplication application);
    }

    /// <summary>
    /// Empty in this stub, so Execute gets nothing from it; Revit's ExternalCommandData carries the
    /// running Application, the active View and JournalData.
    /// </summary>
    public class ExternalCommandData
    {
    }

    public static class TaskDialog
    {
        /// <summary>
        /// Writes "[title] instruction" to the console and returns Ok at once, where Revit shows a
        /// modal dialog and returns the button the user picked.
        /// </summary>
        public static TaskDialogResult Show(string title, string mainInstruction)
        {
            Console.WriteLine("[" + title + "] " + mainInstruction);
            return TaskDialogResult.Ok;
        }
    }

    public abstract class RibbonItemData
    {
        protected RibbonItemData(string name, string text)
        {
            Name = name;
            Text = text;
        }

        public string Name { get; }

        public string Text { get; }
    }

    public class PushButtonData : RibbonItemData
    {
        public PushButtonData(string name, string text, string assemblyName, string className) : base(name, text)
        {
            AssemblyName = assemblyName;
            ClassName = className;
        }

        public string AssemblyName { get; }

        public string ClassName { get; }
    }

    public class PulldownButtonData : RibbonItemData
    {
        public PulldownButtonData(string name, string text) : base(name, text)
        {
        }
    }

    public abstract class RibbonItem
    {
        internal RibbonItem(RibbonItemData data)
        {
            Name = data.Name;
            ItemText = data.Text;
        }

        public string Name { get; }

        public string ItemText { get; }

        internal static RibbonItem Create(RibbonItemData data)
        {
            if (data is PushButtonData push)
                return new PushButton(push);
            return new PulldownButton((PulldownButtonData)data);
        }
    }

    /// <summary>Keeps the assembly path and class name that the host loads and runs on a click.</summary>
    public class PushButton : RibbonItem
    {
        internal PushButton(PushButtonData data) : base(data)
        {
            AssemblyName = data.AssemblyName;
            ClassName = data.ClassName;
        }

        public string AssemblyName { get; }

        public string ClassName { get; }
    }

    public class PulldownButton : RibbonItem
    {
        private readonly List<PushButton> buttons = new List<PushButton>();

        internal PulldownButton(PulldownButtonData data) : base(data)
        {
        }

        public PushButton AddPushButton(PushButtonData data)
        {
            if (buttons.Any(b => b.Name == data.Name))
                throw new ArgumentException("A button named " + data.Name + " is already in " + Name);
            var button = new PushButton(data);
            buttons.Add(button);
            return button;
        }

        public IList<PushButton> GetItems() => buttons.ToList();
    }

    public class RibbonPanel
    {
        private readonly List<RibbonItem> items = new List<RibbonItem>();

        internal RibbonPanel(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public RibbonItem AddItem(RibbonItemData data)
        {
            if (items.Any(i => i.Name == data.Name))
                throw new ArgumentException("An item named " + data.Name + " is already on " + Name);
            var item = RibbonItem.Create(data);
            items.Add(item);
            return item;
        }

        public IList<RibbonItem> GetItems() => items.ToList();
    }

    /// <summary>One command of a manifest that LoadAddIn read.</summary>
    public class LoadedAddIn
    {
        public LoadedAddIn(string text, string assembly, string className)
        {
            Text = text;
            Assembly = assembly;
            ClassName = className;
        }

        public string Text { get; }

        public string Assembly { get; }

        public string ClassName { get; }
    }

    public class UIControlledApplication
    {
        public UIControlledApplication(string versionName)
        {
            ControlledApplication = new ControlledApplication(versionName);
        }

        public ControlledApplication ControlledApplication { get; }

        /// <summary>The commands of every manifest handed to LoadAddIn, in the order they came.</summary>
        public List<LoadedAddIn> LoadedAddIns { get; } = new List<LoadedAddIn>();

        public void CreateRibbonTab(string tabName)
        {
            if (ComponentManager.Ribbon.Tabs.Any(t => t.Name == tabName))
                throw new ArgumentException("A tab named " + tabName + " already exists.");
            ComponentManager.Ribbon.Tabs.Add(new RibbonTab { Name = tabName });
        }

        public RibbonPanel CreateRibbonPanel(string tabName, string panelName)
        {
            RibbonTab tab = FindTab(tabName);
            if (tab.Panels.Any(p => p.Name == panelName))
                throw new ArgumentException("A panel named " + panelName + " is already on " + tabName);
            var panel = new RibbonPanel(panelName);
            tab.Panels.Add(panel);
            return panel;
        }

        public List<RibbonPanel> GetRibbonPanels(string tabName) => FindTab(tabName).Panels.ToList();

        /// <summary>Reads the manifest and keeps each command's text, assembly and class.</summary>
        public void LoadAddIn(string fileName)
        {
            // Only records each AddIn element's Text (or Name when Text is missing), Assembly and
            // FullClassName; Revit's LoadAddIn loads the manifest's add-ins into the session,
            // which nothing here does.
            foreach (XElement addIn in XDocument.Load(fileName).Root.Elements("AddIn"))
                LoadedAddIns.Add(new LoadedAddIn(
                    (string)addIn.Element("Text") ?? (string)addIn.Element("Name"),
                    (string)addIn.Element("Assembly"),
                    (string)addIn.Element("FullClassName")));
        }

        private static RibbonTab FindTab(string tabName) =>
            ComponentManager.Ribbon.Tabs.FirstOrDefault(t => t.Name == tabName)
            ?? throw new ArgumentException("No tab named " + tabName);
    }
}
