/*
 * Builds the add-in's ribbon from folders of F# scripts, using small function objects that each
 * override FSharpFunc.Invoke so they can be passed to SeqModule, ListModule or ArrayModule as a
 * map, filter or iterate step. RibbonBuildRunner ties them together. It lists .fs scripts in the
 * subfolders of a command folder, deletes DLLs whose name stamp is from another day, and compiles
 * a base code block plus each command's code into one DLL named after a single timestamp. It then
 * hides and renames the project's earlier ribbon tabs and builds a fresh one, adding command
 * buttons and add-in registrations only when compilation returns 0. CommandFolderPicker,
 * HasValueChecker and OptionalStringDefaulter turn a fixed folder or a folder dialog into an
 * optional path paired with an index.
 */
using Autodesk.Windows;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System;
using Microsoft.WindowsAPICodePack.Dialogs;

public static partial class ask2Load
{
    /// <summary>
    /// Reads every tab of the application ribbon through ComponentManager, drops tabs whose Name is
    /// null, and returns the rest as an F# list. The Unit argument is ignored, so callers pass
    /// null. Each call reads the ribbon afresh, so a second call sees names and visibility changed
    /// since the first.
    /// </summary>
    internal static FSharpList<RibbonTab> GetRibbonTabs(Unit unit)
    {
        return SeqModule.ToList<RibbonTab>(SeqModule.Filter<RibbonTab>(ask2Load.NamedTabFilter.Instance, SeqModule.Cast<RibbonTab>(ComponentManager.Ribbon.Tabs)));
    }

    /// <summary>
    /// Adapts a string-to-string F# function by forwarding Invoke to Inner; it adds no behaviour of
    /// its own and gives the curried wrappers below a concrete type to end in.
    /// </summary>
    [System.Serializable]
    internal sealed class StringFuncWrapper : Microsoft.FSharp.Core.FSharpFunc<string, string>
    {
        public Microsoft.FSharp.Core.FSharpFunc<string, string> Inner;
        internal StringFuncWrapper(Microsoft.FSharp.Core.FSharpFunc<string, string> inner)
        {
            this.Inner = inner;
        }

        public override string Invoke(string value)
        {
            return Inner.Invoke(value);
        }
    }

    /// <summary>
    /// Wraps a two-argument curried string function: applying the first string calls Inner, and the
    /// partial function that comes back is wrapped in StringFuncWrapper, so each stage of the call
    /// chain stays one of these classes.
    /// </summary>
    [System.Serializable]
    internal sealed class StringFuncCurry2Wrapper : Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>>
    {
        public Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>> Inner;
        internal StringFuncCurry2Wrapper(Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>> inner)
        {
            this.Inner = inner;
        }

        public override Microsoft.FSharp.Core.FSharpFunc<string, string> Invoke(string value)
        {
            Microsoft.FSharp.Core.FSharpFunc<string, string> next = Inner.Invoke(value);
            return new ask2Load.StringFuncWrapper(next);
        }
    }

    /// <summary>
    /// Three-argument form of the same pattern: each Invoke peels one argument and returns the next
    /// smaller wrapper, so f.Invoke(a).Invoke(b).Invoke(c) ends at StringFuncWrapper and yields
    /// Inner's final string.
    /// </summary>
    [System.Serializable]
    internal sealed class StringFuncCurry3Wrapper : Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>>>
    {
        public Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>>> Inner;
        internal StringFuncCurry3Wrapper(Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>>> inner)
        {
            this.Inner = inner;
        }

        public override Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>> Invoke(string value)
        {
            Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>> next = Inner.Invoke(value);
            return new ask2Load.StringFuncCurry2Wrapper(next);
        }
    }

    /// <summary>
    /// Four-argument form; a full call passes through Curry4, Curry3, Curry2 and StringFuncWrapper,
    /// one wrapper per applied string.
    /// </summary>
    [System.Serializable]
    internal sealed class StringFuncCurry4Wrapper : Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>>>>
    {
        public Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>>>> Inner;
        internal StringFuncCurry4Wrapper(Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>>>> inner)
        {
            this.Inner = inner;
        }

        public override Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>>> Invoke(string value)
        {
            Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, Microsoft.FSharp.Core.FSharpFunc<string, string>>> next = Inner.Invoke(value);
            return new ask2Load.StringFuncCurry3Wrapper(next);
        }
    }

    [System.Serializable]
    internal sealed class FsFileLister : Microsoft.FSharp.Core.FSharpFunc<string, IEnumerable<string>>
    {
        /// <summary>
        /// Lists the .fs files directly inside one folder; Directory.GetFiles without a search
        /// option does not descend, so RibbonBuildRunner, which applies this to each subfolder of
        /// the command folder, finds scripts exactly one level down and none in the command folder
        /// itself or deeper.
        /// </summary>
        public override IEnumerable<string> Invoke(string dir)
        {
            return SeqModule.OfArray<string>(Directory.GetFiles(dir, "*.fs"));
        }

        /// <summary>
        /// Holds no state, so one shared instance serves every call.
        /// </summary>
        internal static readonly ask2Load.FsFileLister Instance = new FsFileLister();
    }


    [System.Serializable]
    internal sealed partial class StaleDllDeleter : Microsoft.FSharp.Core.FSharpFunc<string, Unit>
    {
        public WindowUi.debug Logger;
        internal StaleDllDeleter(WindowUi.debug logger)
        {
            this.Logger = logger;
        }

        /// <summary>
        /// Deletes the file and then logs its path. File.Delete throws if the file is in use or
        /// access is denied, and the exception leaves SeqModule.Iterate in RibbonBuildRunner, so
        /// later files are not deleted. Returning null is the F# unit value.
        /// </summary>
        public override Unit Invoke(string path)
        {
            File.Delete(path);
            Logger.info(PrintfModule.PrintFormatToStringThen(
                    new PrintfFormat<FSharpFunc<string, string>, Unit, string, string, string>("Deleted %s"))
                .Invoke(path), FSharpOption<int>.Some(97));
            return null;
        }
    }

    [System.Serializable]
    internal sealed class StaleDllFilter : Microsoft.FSharp.Core.FSharpFunc<string, bool>
    {
        /// <summary>
        /// Stamp in yyMMdd-HHmmss form from RibbonBuildRunner; only the part before its hyphen is
        /// compared.
        /// </summary>
        public string now;
        internal StaleDllFilter(string now)
        {
            this.now = now;
        }

        /// <summary>
        /// Selects a file for deletion when the day part of its name stamp differs from the day
        /// part of now. The path is cut after the last backslash, then after the last underscore,
        /// then before the first hyphen: typ_all_&lt;day&gt;-&lt;time&gt;.dll yields &lt;day&gt;. A
        /// name with no hyphen after its last underscore yields the whole remainder including .dll,
        /// which can never equal a six-digit day part, so such files are selected too.
        /// </summary>
        public override bool Invoke(string pth)
        {
            string fileName = SeqModule.Last<string>(pth.Split('\\'));
            string stamp = SeqModule.Last<string>(fileName.Split('_'));
            string day = SeqModule.Head<string>(stamp.Split('-'));
            return !System.String.Equals(day, SeqModule.Head<string>(now.Split('-')));
        }
    }

    [System.Serializable]
    internal sealed class CommandInfoFactory : Microsoft.FSharp.Core.FSharpFunc<Loading.contentInfo, Loading.commandinfo>
    {
        public string CommandDirectory;
        public Project.Root rot;
        internal CommandInfoFactory(string dircmd, Project.Root rot)
        {
            this.CommandDirectory = dircmd;
            this.rot = rot;
        }

        /// <summary>
        /// Only the parsed script's path_file is passed on, together with the project root and
        /// command folder that every command of this pass shares.
        /// </summary>
        public override Loading.commandinfo Invoke(Loading.contentInfo c)
        {
            return new Loading.commandinfo(rot, c.path_file, CommandDirectory);
        }
    }

    [System.Serializable]
    internal sealed class ContentInfoFactory : Microsoft.FSharp.Core.FSharpFunc<string, Loading.contentInfo>
    {
        /// <summary>
        /// Parses one script path into a contentInfo; RibbonBuildRunner maps this over every .fs
        /// path it found.
        /// </summary>
        public override Loading.contentInfo Invoke(string path)
        {
            return new Loading.contentInfo(path);
        }

        internal static readonly ask2Load.ContentInfoFactory Instance = new ContentInfoFactory();
    }

    [System.Serializable]
    internal sealed partial class CommandInfoPredicate : Microsoft.FSharp.Core.FSharpFunc<Loading.commandinfo, bool>
    {
        internal static readonly ask2Load.CommandInfoPredicate Instance = new CommandInfoPredicate();

        /// <summary>
        /// A script is a command when both its namespace line and its command type were found.
        /// </summary>
        internal static bool IsCommand(Loading.contentInfo c)
        {
            // Both fields are F# options, and None is represented as null, so a null check is the
            // test for a missing value.
            return c.opt_nspace != null && c.opt_type != null;
        }

        /// <summary>
        /// Parses the script again from the commandinfo's FilePath on each call, so the result
        /// reflects the file as it reads at that moment rather than any earlier parse.
        /// </summary>
        public override bool Invoke(Loading.commandinfo ci)
        {
            return IsCommand(new Loading.contentInfo(ci.FilePath));
        }
    }

    [System.Serializable]
    internal sealed class SetDllDirectory : Microsoft.FSharp.Core.FSharpFunc<Loading.commandinfo, Loading.commandinfo>
    {
        /// <summary>
        /// Sets the process-wide current directory to the dll folder beside the command's selected
        /// folder and returns the command unchanged so it fits in a map. For a selected folder
        /// D:\work\cmd the directory becomes D:\work\dll. SetCurrentDirectory throws if that folder
        /// does not exist. Because the map visits every command, the directory left in place is the
        /// one from the last command.
        /// </summary>
        public override Loading.commandinfo Invoke(Loading.commandinfo ci)
        {
            Directory.SetCurrentDirectory(Path.Combine(Path.GetDirectoryName(ci.dirSelected), "dll"));
            return ci;
        }

        internal static readonly ask2Load.SetDllDirectory Instance = new SetDllDirectory();
    }

    [System.Serializable]
    internal sealed class RepeatCodeSelector : Microsoft.FSharp.Core.FSharpFunc<Loading.commandinfo, string>
    {
        /// <summary>
        /// Picks the code text a command contributes to the combined source; RibbonBuildRunner
        /// appends these after the base code in command order.
        /// </summary>
        public override string Invoke(Loading.commandinfo ci)
        {
            return ci.repeatcodeType;
        }

        internal static readonly ask2Load.RepeatCodeSelector Instance = new RepeatCodeSelector();
    }

    [System.Serializable]
    internal sealed class NonEmptyStringFilter : Microsoft.FSharp.Core.FSharpFunc<string, bool>
    {
        /// <summary>
        /// Keeps every string except the empty one; RibbonBuildRunner blanks out non-error
        /// diagnostics as empty strings and uses this to drop them before joining. A null string
        /// passes.
        /// </summary>
        public override bool Invoke(string str)
        {
            return !System.String.Equals(str, "");
        }

        internal static readonly ask2Load.NonEmptyStringFilter Instance = new NonEmptyStringFilter();
    }

    [System.Serializable]
    internal sealed class NamedTabFilter : Microsoft.FSharp.Core.FSharpFunc<RibbonTab, bool>
    {
        /// <summary>
        /// Keeps tabs whose Name is not null; an empty name still passes. Later filters call
        /// StartsWith on Name, which depends on null names having been removed here.
        /// </summary>
        public override bool Invoke(RibbonTab tab)
        {
            return !System.String.Equals(tab.Name, null);
        }

        internal static readonly ask2Load.NamedTabFilter Instance = new NamedTabFilter();
    }

    [System.Serializable]
    internal sealed class TabNameStamper : Microsoft.FSharp.Core.FSharpFunc<Tuple<int, RibbonTab>, RibbonTab>
    {
        /// <summary>
        /// Renames the tab in place to its old name, then _arc_, then the current time, so tyR |
        /// Proj renamed at 14:05:09 becomes tyR | Proj_arc_14:05:09. The tuple's index is ignored
        /// and the same tab object is returned. The suffix has only second precision, so tabs
        /// renamed in the same second share it.
        /// </summary>
        public override RibbonTab Invoke(Tuple<int, RibbonTab> tupledArg)
        {
            RibbonTab tab = tupledArg.Item2;
            string time = DateTime.Now.ToString("HH:mm:ss");
            tab.Name = 
                PrintfModule.PrintFormatToStringThen<string>(
                    new PrintfFormat<string, Unit, string, string>(
                        "%P()_arc_%P()", 
                        new object[] { 
                            tab.Name,
                            time }, 
                        null));
            return tab;
        }

        internal static readonly ask2Load.TabNameStamper Instance = new ask2Load.TabNameStamper();
    }

    [System.Serializable]
    internal sealed class ProjectTabFilter : Microsoft.FSharp.Core.FSharpFunc<RibbonTab, bool>
    {
        public Project.Root rot;
        internal ProjectTabFilter(Project.Root rot)
        {
            this.rot = rot;
        }

        /// <summary>
        /// Selects the shared core tab by exact name and any tab whose name starts with tyR | and
        /// the project name. With fsproject Proj, tyR | Proj, tyR | Proj 2 and tyR |
        /// Proj_arc_14:05:09 all match, and so does a tab of a project whose name merely begins
        /// with Proj.
        /// </summary>
        public override bool Invoke(RibbonTab tab)
        {
            if (System.String.Equals(tab.Name, "tyR | Core"))
                return true;

            return tab.Name.StartsWith(
                PrintfModule.PrintFormatToStringThen<FSharpFunc<string, string>>(
                    new PrintfFormat<FSharpFunc<string, string>, Unit, string, string, string>("tyR | %s"))
                .Invoke(this.rot.fsproject)
            );
        }
    }

    [System.Serializable]
    internal sealed class VisibleTabFilter : Microsoft.FSharp.Core.FSharpFunc<RibbonTab, bool>
    {
        internal static readonly ask2Load.VisibleTabFilter Instance = new VisibleTabFilter();

        /// <summary>
        /// Limits renaming to tabs still shown, so tabs hidden by an earlier pass keep the archived
        /// names they already have.
        /// </summary>
        public override bool Invoke(RibbonTab tab)
        {
            return tab.IsVisible;
        }
    }

    [System.Serializable]
    internal sealed class ProjectTabPrefixFilter : Microsoft.FSharp.Core.FSharpFunc<RibbonTab, bool>
    {
        public Project.Root rot;
        internal ProjectTabPrefixFilter(Project.Root rot)
        {
            this.rot = rot;
        }

        /// <summary>
        /// Same prefix test as ProjectTabFilter without the core-tab case. RibbonBuildRunner
        /// applies it to all named tabs, hidden ones included, so archived tabs from earlier passes
        /// still count towards the number in the new tab's name.
        /// </summary>
        public override bool Invoke(RibbonTab tab)
        {
            return tab.Name.StartsWith(
                PrintfModule.PrintFormatToStringThen<FSharpFunc<string, string>>(
                    new PrintfFormat<FSharpFunc<string, string>, Unit, string, string, string>("tyR | %s"))
                .Invoke(this.rot.fsproject)
            );
        }
    }

    [System.Serializable]
    internal sealed class PanelNameMatcher : Microsoft.FSharp.Core.FSharpFunc<Autodesk.Revit.UI.RibbonPanel, bool>
    {
        public Loading.commandinfo CommandInfo;
        internal PanelNameMatcher(Loading.commandinfo ci)
        {
            this.CommandInfo = ci;
        }

        /// <summary>
        /// Matches a Revit panel whose name equals the first element of the command's strucure
        /// pair; String.Equals on two strings is ordinal and case-sensitive.
        /// </summary>
        public override bool Invoke(Autodesk.Revit.UI.RibbonPanel rbpnl)
        {
            return System.String.Equals(rbpnl.Name, CommandInfo.strucure.Item1);
        }
    }

    [System.Serializable]
    internal sealed class ItemNameMatcher : Microsoft.FSharp.Core.FSharpFunc<Autodesk.Revit.UI.RibbonItem, bool>
    {
        public Loading.commandinfo CommandInfo;
        internal ItemNameMatcher(Loading.commandinfo ci)
        {
            this.CommandInfo = ci;
        }

        public override bool Invoke(Autodesk.Revit.UI.RibbonItem pdb)
        {
            // Matches a panel item by the second element of strucure, the name of the pulldown the
            // command is grouped under.
            return System.String.Equals(pdb.Name, CommandInfo.strucure.Item2);
        }
    }

    [System.Serializable]
    internal sealed class PushButtonNameMatcher : Microsoft.FSharp.Core.FSharpFunc<Autodesk.Revit.UI.PushButton, bool>
    {
        public Loading.commandinfo CommandInfo;
        internal PushButtonNameMatcher(Loading.commandinfo ci)
        {
            this.CommandInfo = ci;
        }

        public override bool Invoke(Autodesk.Revit.UI.PushButton pb)
        {
            // Matches a button named after the script's type name with backticks removed, the same
            // name PushButtonCreator gives new buttons, so an existing button is found instead of
            // being added twice. The script is parsed again from FilePath for every comparison.
            return System.String.Equals(pb.Name, new Loading.contentInfo(CommandInfo.FilePath).name_type.Replace("`", ""));
        }
    }

    [System.Serializable]
    internal sealed class PushButtonCreator : Microsoft.FSharp.Core.FSharpFunc<Loading.commandinfo, Autodesk.Revit.UI.PushButton>
    {
        public Autodesk.Revit.UI.UIControlledApplication uicapp;
        public string CommandDirectory;
        public string now;
        /// <summary>
        /// Name of the tab created in this pass; panels are looked up and created only in this tab.
        /// </summary>
        public string tab;
        internal PushButtonCreator(Autodesk.Revit.UI.UIControlledApplication uicapp, string dircmd, string now, string tab)
        {
            this.uicapp = uicapp;
            this.CommandDirectory = dircmd;
            this.now = now;
            this.tab = tab;
        }

        public override Autodesk.Revit.UI.PushButton Invoke(Loading.commandinfo ci)
        {
            ask2Load.PanelNameMatcher panelMatcher = new PanelNameMatcher(ci);
            // Reuses a panel already in the tab when one carries the command's panel name, so
            // commands sharing that name end up together; otherwise a new panel with that name is
            // created.
            FSharpOption<Autodesk.Revit.UI.RibbonPanel> foundPanel = SeqModule.TryFind<Autodesk.Revit.UI.RibbonPanel>(panelMatcher, uicapp.GetRibbonPanels(tab));
            Autodesk.Revit.UI.RibbonPanel panel;
            if (foundPanel == null) {
                panel = uicapp.CreateRibbonPanel(tab, ci.strucure.Item1);
            } else {
                panel = foundPanel.Value;
            }
            // Button name and text are both the script's type name without backticks. The target
            // is class TYB.TYR.DLL.<ClassDllName> inside typ_all_<now>.dll in the folder
            // Project.dirOf gives for the command folder and dll; for ClassDllName Foo`1 the class
            // becomes TYB.TYR.DLL.Foo1.
            Autodesk.Revit.UI.PushButtonData buttonData = new Autodesk.Revit.UI.PushButtonData(
                new Loading.contentInfo(ci.FilePath).name_type.Replace("`", ""),
                new Loading.contentInfo(ci.FilePath).name_type.Replace("`", ""),
                Path.Combine(Project.dirOf(CommandDirectory, "dll"),
                PrintfModule.PrintFormatToStringThen<FSharpFunc<string, string>>(
                    new PrintfFormat<FSharpFunc<string, string>, Unit, string, string, string>("typ_all_%s.dll"))
                .Invoke(now)) ,
                "TYB.TYR.DLL." +
                PrintfModule.PrintFormatToStringThen<FSharpFunc<string, string>>(
                    new PrintfFormat<FSharpFunc<string, string>, Unit, string, string, string>("%s"))
                .Invoke(ci.ClassDllName.Replace("`", "")));
            // An empty second name means no pulldown: the button goes straight onto the panel, and
            // the RibbonItem that AddItem returns is cast back to PushButton.
            if (System.String.Equals(ci.strucure.Item2, "")) {
                return (Autodesk.Revit.UI.PushButton)panel.AddItem(buttonData);
            }
            ask2Load.ItemNameMatcher itemMatcher = new ItemNameMatcher(ci);
            // With a pulldown name, the pulldown is looked up among the panel's items and created
            // only when missing, so later commands with the same pulldown name join it.
            FSharpOption<Autodesk.Revit.UI.RibbonItem> foundItem = SeqModule.TryFind<Autodesk.Revit.UI.RibbonItem>(itemMatcher, panel.GetItems());
            Autodesk.Revit.UI.RibbonItem item;
            if (foundItem == null) {
                item = panel.AddItem(new Autodesk.Revit.UI.PulldownButtonData(ci.strucure.Item2, ci.strucure.Item2));
            } else {
                item = foundItem.Value;
            }
            // This cast throws InvalidCastException when an existing item with that name is some
            // other kind of ribbon item.
            Autodesk.Revit.UI.PulldownButton pulldown = (Autodesk.Revit.UI.PulldownButton)item;
            ask2Load.PushButtonNameMatcher buttonMatcher = new PushButtonNameMatcher(ci);
            // An existing button of the same name is returned as it is rather than added again, so
            // the result list can hold the same button more than once.
            FSharpOption<Autodesk.Revit.UI.PushButton> foundButton = SeqModule.TryFind<Autodesk.Revit.UI.PushButton>(buttonMatcher, pulldown.GetItems());
            if (foundButton == null) {
                return pulldown.AddPushButton(buttonData);
            }
            return foundButton.Value;
        }
    }

    [System.Serializable]
    internal sealed class AddInXmlPathSelector : Microsoft.FSharp.Core.FSharpFunc<Csv.addedin, string>
    {
        public string CommandDirectory;
        public string now;
        internal AddInXmlPathSelector(string dircmd, string now)
        {
            this.CommandDirectory = dircmd;
            this.now = now;
        }

        /// <summary>
        /// Builds, through loadAddIn.tAddInXml, the string that RibbonBuildRunner later hands to
        /// regist, from this pass's DLL path and the classname and guid of one added entry.
        /// </summary>
        public override string Invoke(Csv.addedin added)
        {
            return loadAddIn.tAddInXml(
                Path.Combine(Project.dirOf(CommandDirectory, "dll"),
                PrintfModule.PrintFormatToStringThen<FSharpFunc<string, string>>(
                    new PrintfFormat<FSharpFunc<string, string>, Unit, string, string, string>("typ_all_%s.dll"))
                .Invoke(now)),
                added.classname,
                added.guid
            );
        }
    }

    /// <summary>
    /// Runs the whole startup for one command folder per call; the tuple's int is ignored and only
    /// Item2, the folder path, is used. It returns the compiler's exit code when that is non-zero
    /// and 0 after the ribbon and add-ins are set up.
    /// </summary>
    [System.Serializable]
    internal sealed class RibbonBuildRunner : Microsoft.FSharp.Core.FSharpFunc<Tuple<int, string>, int>
    {
        public Autodesk.Revit.UI.UIControlledApplication uicapp;
        public WindowUi.debug Logger;
        internal RibbonBuildRunner(Autodesk.Revit.UI.UIControlledApplication uicapp, WindowUi.debug logger)
        {
            this.uicapp = uicapp;
            this.Logger = logger;
        }

        /// <summary>
        /// This runs one full startup pass for a single command folder. The stamp in now
        /// is taken once and reused for the project root, the stale-DLL check, the DLL path and the
        /// button targets. Those must all agree on the same file name.
        /// </summary>
        public override int Invoke(Tuple<int, string> tupledArg)
        {
            string dircmd = tupledArg.Item2;
            // yyMMdd-HHmmss puts the day before the hyphen, the shape StaleDllFilter splits on.
            string now = DateTime.Now.ToString("yyMMdd-HHmmss");
            Project.Root rot = new Project.Root(now, dircmd);
            string str;

            // Header line of tyR©, Revit's version name, the user name and a timestamp read
            // separately from now, so it can differ from now by a second; only now feeds file
            // names.
            str = PrintfModule.PrintFormatToStringThen(
                    new PrintfFormat<FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>, Unit, string, string, Tuple<string, string, string, string>>(
                        "%s | %s | %s | %s"))
            .Invoke(
                "tyR©")
            .Invoke(
                uicapp.ControlledApplication.VersionName
            ).Invoke(
                System.Environment.UserName
            ).Invoke(
                DateTime.Now.ToString("yyMMdd-HHmmss")
            );
            Logger.info(str, FSharpOption<int>.Some(66));

            Logger.info("Start loading Taior your Revit core of tailor-your-Revit (tyRCore).", FSharpOption<int>.Some(68));
            Logger.info($"Executing assembly from directory {rot.dirassembly}", FSharpOption<int>.Some(72));

            str = PrintfModule.PrintFormatToStringThen(
                    new PrintfFormat<FSharpFunc<string, string>, Unit, string, string, string>("Location commands F# scource files %s"))
            .Invoke(dircmd);
            Logger.info(str, FSharpOption<int>.Some(74));

            // Gathers the .fs paths of each immediate subfolder of the command folder, in the
            // order Directory.GetDirectories returns them, into one list; that order carries
            // through to the combined code and the buttons.
            FSharpList<string> pthfss = SeqModule.ToList<string>(
                SeqModule.Concat<IEnumerable<string>, string>(
                    SeqModule.Map<string, IEnumerable<string>>(
                        ask2Load.FsFileLister.Instance,
                        Directory.GetDirectories(dircmd))));

            str = PrintfModule.PrintFormatToStringThen(
                    new PrintfFormat<FSharpFunc<string, string>, Unit, string, string, string>("Clean dll folder %s, .dlls not built today will be deleted......"))
            .Invoke(Project.dirOf(dircmd, "dll"));
            Logger.info(str, FSharpOption<int>.Some(87));
            ask2Load.StaleDllDeleter deleter = new StaleDllDeleter(Logger);
            // These are DLLs in the dll folder whose name stamp is from a day other than today.
            // Each one is handed to StaleDllDeleter.
            SeqModule.Iterate<string>(deleter, SeqModule.Filter<string>(new StaleDllFilter(now), System.IO.Directory.GetFiles(Project.dirOf(dircmd, "dll"))));
            Logger.info(
                PrintfModule.PrintFormatToStringThen<string>(
                    new PrintfFormat<string, Unit, string, string, Unit>("...... Done cleaning.")),
                FSharpOption<int>.Some(107));

            // create
            FSharpList<Loading.commandinfo> commands = Microsoft.FSharp.Collections.ListModule.Map<Loading.contentInfo, Loading.commandinfo>(new ask2Load.CommandInfoFactory(dircmd, rot), Microsoft.FSharp.Collections.ListModule.Map<string, Loading.contentInfo>(ask2Load.ContentInfoFactory.Instance, pthfss));

            // compile
            // Every command is first passed through SetDllDirectory, which changes the
            // process-wide current directory to the "dll" folder beside each command's selected
            // folder.
            // Only the commands that satisfy CommandInfoPredicate (Item1 of the partition)
            // contribute code to the build; the rest are dropped here.
            Tuple<FSharpList<Loading.commandinfo>, FSharpList<Loading.commandinfo>> parts = Microsoft.FSharp.Collections.ListModule.Partition<Loading.commandinfo>(ask2Load.CommandInfoPredicate.Instance, Microsoft.FSharp.Collections.ListModule.Map<Loading.commandinfo, Loading.commandinfo>(ask2Load.SetDllDirectory.Instance, commands));
            FSharpList<string> repeatCodes = Microsoft.FSharp.Collections.ListModule.Map<Loading.commandinfo, string>(ask2Load.RepeatCodeSelector.Instance, parts.Item1);
            // The combined source starts with basecode.common applied to the command folder, the
            // assembly directory and the .NET directory, followed by each command's code; for
            // commands A and B the text is base, A and B joined by newlines.
            FSharpList<string> codes = Microsoft.FSharp.Core.Operators.op_Append<string>(Microsoft.FSharp.Collections.FSharpList<string>.Cons(Microsoft.FSharp.Core.FSharpFunc<string, string>.InvokeFast<string, string>(basecode.common, dircmd, rot.dirassembly, rot.dirdotnet), Microsoft.FSharp.Collections.FSharpList<string>.Empty), repeatCodes);
            // compilationAllOf returns the diagnostics and an exit code, and the exit code decides
            // below whether the tab gets command buttons.
            Tuple<FSharp.Compiler.Diagnostics.FSharpDiagnostic[], int> result = compileType.compilationAllOf(rot, Microsoft.FSharp.Core.StringModule.Concat("\n", codes));
            FSharp.Compiler.Diagnostics.FSharpDiagnostic[] diagnostics = result.Item1;
            int count = diagnostics.Length;
            // Only error messages are logged: every other severity becomes an empty string and is
            // filtered out. For error A, warning B and error C the log gets A and C joined by a
            // newline; a build with only warnings logs nothing here.
            if (count != 0) {
                string[] messages = new string[diagnostics.Length];
                for (int position = 0; position < messages.Length; position = position + 1) {
                    FSharp.Compiler.Diagnostics.FSharpDiagnostic diagnostic = diagnostics[position];
                    string message;
                    if (diagnostic.Severity.IsError) {
                        message = diagnostic.Message;
                    } else {
                        message = "";
                    }
                    messages[position] = message;
                }
                messages = Microsoft.FSharp.Collections.ArrayModule.Filter<string>(ask2Load.NonEmptyStringFilter.Instance, messages);
                str = Microsoft.FSharp.Core.StringModule.Concat("\n", messages);
                if (str.Length != 0) {
                    Logger.info(str, FSharpOption<int>.Some(147));
                }
            }
            // Success is logged only when the compiler built the assembly (exit code 0).
            if (result.Item2 == 0) {
                Logger.info("......success!", FSharpOption<int>.Some(149));
            }
            Logger.info("Create UI...", FSharpOption<int>.Some(150));

            // Logs the DLL path expected for this pass, the same path PushButtonCreator and
            // AddInXmlPathSelector build from now.
            str = Path.Combine(Project.dirOf(dircmd, "dll"),
                PrintfModule.PrintFormatToStringThen<FSharpFunc<string, string>>(
                    new PrintfFormat<FSharpFunc<string, string>, Unit, string, string, string>("typ_all_%s.dll"))
                .Invoke(now));
            Logger.info(str, FSharpOption<int>.Some(152));

            // Visible tabs that are the core tab or carry the project prefix are renamed inside
            // this map, before the loop below hides them; the index added by Indexed is not used
            // by TabNameStamper.
            FSharpList<RibbonTab> hiddenTabs =
                Microsoft.FSharp.Collections.ListModule.Map<
                    Tuple<int, RibbonTab>
                    , RibbonTab
                    >(ask2Load.TabNameStamper.Instance,
                      Microsoft.FSharp.Collections.ListModule.Indexed<RibbonTab>(
                          Microsoft.FSharp.Collections.ListModule.Filter<RibbonTab>(
                              new ask2Load.ProjectTabFilter(rot), 
                              Microsoft.FSharp.Collections.ListModule.Filter<RibbonTab>(ask2Load.VisibleTabFilter.Instance, ask2Load.GetRibbonTabs(null)))));


            // Walking the nodes until TailOrNull is null visits every element once, since only the
            // terminating empty list has a null tail; an empty list skips the loop.
            for (FSharpList<RibbonTab> node = hiddenTabs; node.TailOrNull != null; node = node.TailOrNull) {
                RibbonTab hiddenTab = node.HeadOrDefault;
                hiddenTab.IsVisible = false;
            }

            // Counts named tabs with the project prefix, hidden archived ones included: none gives
            // the name tyR | Proj, one earlier tab gives tyR | Proj 2, two give tyR | Proj 3.
            count = ListModule.Filter<RibbonTab>(new ask2Load.ProjectTabPrefixFilter(rot), ask2Load.GetRibbonTabs(null)).Length;
            string tabName;
            if (count > 0) {
                tabName = PrintfModule.PrintFormatToStringThen<string>(
                    new PrintfFormat<string, Unit, string, string, Tuple<string, int>>(
                        "%P() %P()",
                        new object[] {
                            PrintfModule.PrintFormatToStringThen<FSharpFunc<string, string>>(new PrintfFormat<FSharpFunc<string, string>, Unit, string, string, string>("tyR | %s")).Invoke(rot.fsproject),
                            count + 1 },
                        null));
            } else {
                tabName = PrintfModule.PrintFormatToStringThen<FSharpFunc<string, string>>(
                        new PrintfFormat<FSharpFunc<string, string>, Unit, string, string, string>(
                            "tyR | %s"))
                    .Invoke(rot.fsproject);
            }
            // The Core panel below and every panel PushButtonCreator makes are placed in this tab
            // by its name.
            uicapp.CreateRibbonTab(tabName);


            // Every new tab gets a Core panel with a Load pulldown holding one button that runs a
            // type from this executing assembly rather than from the compiled DLL, so it exists
            // even when compilation failed.
            Autodesk.Revit.UI.RibbonPanel corePanel = uicapp.CreateRibbonPanel(tabName, "Core");
            Autodesk.Revit.UI.PulldownButtonData loadPulldownData = new Autodesk.Revit.UI.PulldownButtonData("Load", "Load");
            Autodesk.Revit.UI.PulldownButton loadPulldown = (Autodesk.Revit.UI.PulldownButton)corePanel.AddItem(loadPulldownData);
            System.Reflection.Assembly assembly = System.Reflection.Assembly.GetExecutingAssembly();
            string location = assembly.Location;
            // The type is looked up by its full name. If it is not found,
            // loadType is null and the FullName call below throws.
            System.Type loadType = assembly.GetType("TALVORIO.RVT.CMD.LoadFSharpCodes");
            Autodesk.Revit.UI.PushButtonData loadButtonData = new Autodesk.Revit.UI.PushButtonData("LoadFs", "Your FSharp codes.", location, loadType.FullName);
            Autodesk.Revit.UI.PushButton loadButton = loadPulldown.AddPushButton(loadButtonData);
            // Without the assembly the tab keeps the Load button alone: no command buttons and no
            // manifests point at a DLL that was not built, and the scripts can be loaded again.
            if (result.Item2 != 0) {
                return result.Item2;
            }
            // Creates one button per command that passed CommandInfoPredicate, in the tab created
            // above, in command order.
            FSharpList<Autodesk.Revit.UI.PushButton> buttons = Microsoft.FSharp.Collections.ListModule.Map<Loading.commandinfo, Autodesk.Revit.UI.PushButton>(new ask2Load.PushButtonCreator(uicapp, dircmd, now, tabName), parts.Item1);
            Logger.info("......success!", FSharpOption<int>.Some(227));

            // Entries come from Csv.addeds for this root and are written to the path
            // Csv.GetCsvPath gives; Csv.addeds is read again below for registration.
            FSharpList<Csv.addedin> addedins = Csv.addeds(rot);
            Csv.writeCsv(
                Csv.GetCsvPath(rot),
                addedins);

            // Each entry becomes a string from AddInXmlPathSelector, which regist then receives
            // along with the UI application, one entry at a time in list order.
            FSharpList<string> addInXmls = Microsoft.FSharp.Collections.ListModule.Map<Csv.addedin, string>(new ask2Load.AddInXmlPathSelector(dircmd, now), Csv.addeds(rot));
            for (FSharpList<string> node = addInXmls; node.TailOrNull != null; node = node.TailOrNull) {
                str = node.HeadOrDefault;
                regist(uicapp, str);
            }

            return 0;
        }
    }

    [System.Serializable]
    internal sealed class OptionalStringDefaulter : Microsoft.FSharp.Core.FSharpFunc<Tuple<int, FSharpOption<string>>, Tuple<int, string>>
    {
        /// <summary>
        /// Unwraps an optional path while keeping its index: (i, Some p) becomes (i, p) and (i,
        /// None) becomes (i, empty string).
        /// </summary>
        public override Tuple<int, string> Invoke(Tuple<int, FSharpOption<string>> tupledArg)
        {
            int index = tupledArg.Item1;
            FSharpOption<string> value = tupledArg.Item2;
            return new Tuple<int, string>(index, OptionModule.DefaultValue<string>("", value));
        }

        internal static readonly ask2Load.OptionalStringDefaulter Instance = new ask2Load.OptionalStringDefaulter();
    }

    [System.Serializable]
    internal sealed class HasValueChecker : Microsoft.FSharp.Core.FSharpFunc<Tuple<int, FSharpOption<string>>, bool>
    {
        /// <summary>
        /// True only for pairs whose option is Some, since None is null; this separates a chosen
        /// folder from a dialog that returned nothing.
        /// </summary>
        public override bool Invoke(Tuple<int, FSharpOption<string>> x)
        {
            return x.Item2 != null;
        }

        internal static readonly ask2Load.HasValueChecker Instance = new ask2Load.HasValueChecker();
    }

    [System.Serializable]
    internal sealed class CommandFolderPicker : Microsoft.FSharp.Core.FSharpFunc<int, Tuple<int, FSharpOption<string>>>
    {
        /// <summary>
        /// Returns the cmd subfolder of a fixed path, paired with the index i, without asking when
        /// that folder exists. Otherwise a folder picker opens, starting at the fixed path if it
        /// exists or else at the Desktop.
        /// </summary>
        public override Tuple<int, FSharpOption<string>> Invoke(int i)
        {
            string str = System.IO.Path.Combine(
                     @"C:\Users\someone\Dropbox\998_scripts\fsproj\Revit\fs_ext_cmd\fs_ext_cmd",
                     "cmd");
            if (new DirectoryInfo(str).Exists)
            {
                return new Tuple<int, FSharpOption<string>>(i, FSharpOption<string>.Some(str));
            }
            else
            {
                // ShowDialog below is modal, so this call blocks until the user closes the picker.
                Microsoft.WindowsAPICodePack.Dialogs.CommonOpenFileDialog dialog = new Microsoft.WindowsAPICodePack.Dialogs.CommonOpenFileDialog();
                dialog.IsFolderPicker = true;
                dialog.ShowPlacesList = true;
                
                if (new DirectoryInfo(@"C:\Users\someone\Dropbox\998_scripts\fsproj\Revit\fs_ext_cmd\fs_ext_cmd").Exists)
                {
                    dialog.InitialDirectory = @"C:\Users\someone\Dropbox\998_scripts\fsproj\Revit\fs_ext_cmd\fs_ext_cmd";
                }
                else
                {
                    dialog.InitialDirectory = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);
                }

                // Because IsFolderPicker is set, FileName holds the chosen folder; any result
                // other than Ok, such as cancel, gives None, which HasValueChecker rejects and
                // OptionalStringDefaulter turns into an empty string.
                FSharpOption<string> selected =
                    dialog.ShowDialog() switch
                    {
                        CommonFileDialogResult.Ok => FSharpOption<string>.Some(dialog.FileName),
                        _ => null
                    };
                return new Tuple<int, FSharpOption<string>>(i, selected);


            }
        }

        internal static readonly ask2Load.CommandFolderPicker Instance = new ask2Load.CommandFolderPicker();
    }
}
