/*
 * Keeps a per-project list of addedin records in loaded.csv and merges it with the class names
 * that loadAddIn.classes reports. The format is a header line of cats joined by ';', then one
 * date;classname;guid line per record. writeCsv overwrites the file with these lines joined by
 * '\n' and no final newline, and readCsv parses the same layout. addeds reads a present, valid
 * file and keeps the stored guid of each class still reported. It stamps every record with the
 * root's current Label and gives newly seen classes fresh guids.
 */
using System;
using System.IO;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

public static partial class Csv
{
    /** cats:string list **/
    public static FSharpList<string> cats => App.Assemblies.CsvDefaults.Headers;

    /** writeCsv:string -> addedin list -> unit **/
    public static void writeCsv(string pth, FSharpList<addedin> lst) =>
        File.WriteAllText(
            pth,
            string.Join(
                "\n",
                FSharpList<string>.Cons(
                    string.Join(";", cats),
                    ListModule.Map(
                        FSharpFunc<addedin, string>.FromConverter(ldd => string.Join(";", ldd.date, ldd.classname, ldd.guid)),
                        lst))));

    /// <summary>
    /// addeds compares this string for exact equality with the entries that Directory.GetFiles
    /// returns.
    /// </summary>
    public static string GetCsvPath(Project.Root root) =>
        Path.Combine(root.directoryPath, "loaded.csv");

    /** readCsv:string -> addedin list option **/
    public static FSharpOption<FSharpList<addedin>> readCsv(string pth)
    {
        // A missing file makes ReadAllLines throw instead of returning None.
        string[] lines = File.ReadAllLines(pth);
        // Only a record that starts with the header writeCsv writes is read.
        if (lines.Length == 0 || !string.Equals(lines[0], string.Join(";", cats))) return null;
        // Splits every line after the header on ';'. A file holding only the header yields Some of
        // an empty list.
        FSharpList<string[]> rows = ListModule.Map(
            FSharpFunc<string, string[]>.FromConverter(ln => ln.Split(';')),
            ListModule.Tail(ListModule.OfArray(lines)));
        // Any line with other than three parts rejects the whole file. An empty line splits into
        // one part and a field containing ';' into more than three, so readCsv returns None (null)
        // rather than a partial list.
        if (!ListModule.ForAll(FSharpFunc<string[], bool>.FromConverter(r => r.Length == 3), rows)) return null;
        // Fields are kept exactly as written and in file order, with no trimming or Guid parsing.
        return FSharpOption<FSharpList<addedin>>.Some(
            ListModule.Map(FSharpFunc<string[], addedin>.FromConverter(r => new addedin(r[0], r[1], r[2])), rows));
    }

    /** ClassToAddedIn:Root -> string -> addedin **/
    internal static addedin ClassToAddedIn(Project.Root root, string cls) =>
        new addedin(root.Label, cls, Guid.NewGuid().ToString());

    /** Rebase:Root -> addedin -> addedin **/
    internal static addedin Rebase(Project.Root root, addedin ldd) =>
        new addedin(root.Label, ldd.classname, ldd.guid);

    /// <summary>
    /// Each class gets a fresh Guid.NewGuid string and the root's Label as its date. Calling this
    /// twice on the same classes therefore gives different guids.
    /// </summary>
    internal static FSharpList<addedin> ClassesToAddedIns(Project.Root root, FSharpList<string> classes) =>
        ListModule.Map(FSharpFunc<string, addedin>.FromConverter(c => ClassToAddedIn(root, c)), classes);

    /// <summary>
    /// Rebase keeps classname and guid and replaces only the date with root.Label. A stored record
    /// keeps its identity while its date follows the current root.
    /// </summary>
    internal static FSharpList<addedin> RebaseAll(Project.Root root, FSharpList<addedin> addeds) =>
        ListModule.Map(FSharpFunc<addedin, addedin>.FromConverter(ldd => Rebase(root, ldd)), addeds);

    /// <summary>
    /// Walks the list with F# generic equality and stops at the first match. A null TailOrNull
    /// marks the empty list, so an empty list gives false.
    /// </summary>
    [System.Diagnostics.DebuggerNonUserCodeAttribute]
    internal static bool ContainsElement<a>(a e, FSharpList<a> xs1)
    {
        static bool incl<b>(b e_, FSharpList<b> xs)
        {
            while (true)
            {
                switch (xs.TailOrNull)
                {
                    case null:
                        return false;

                    default:
                        var tail = xs.TailOrNull;
                        var head = xs.HeadOrDefault;
                        switch (LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(e_, head))
                        {
                            case true:
                                return true;

                            default:
                                xs = tail;
                                break;
                        }
                        break;
                }
            }
        }
        return incl(e, xs1);
    }

    /// <summary>
    /// Walks the list exactly as ContainsElement does. addeds uses it to test each stored classname
    /// against the classes found in the file.
    /// </summary>
    [System.Diagnostics.DebuggerNonUserCodeAttribute]
    internal static bool ContainsMember<a>(a e, FSharpList<a> xs1)
    {
        static bool incl<b>(b e_, FSharpList<b> xs)
        {
            while (true)
            {
                switch (xs.TailOrNull)
                {
                    case null:
                        return false;

                    default:
                        var tail = xs.TailOrNull;
                        var head = xs.HeadOrDefault;
                        switch (LanguagePrimitives.HashCompare.GenericEqualityIntrinsic(e_, head))
                        {
                            case true:
                                return true;

                            default:
                                xs = tail;
                                break;
                        }
                        break;
                }
            }
        }
        return incl(e, xs1);
    }
    /** addeds:Root -> addedin list **/
    public static FSharpList<addedin> addeds(Project.Root root)
    {
        // TryFind's None is null, which the next check tests.
        var pexists = SeqModule.TryFind(
            FSharpFunc<string, bool>.FromConverter(x => string.Equals(x, GetCsvPath(root))),
            Directory.GetFiles(root.directoryPath));
        if (pexists is null)
        {
            // The new file is empty, and readCsv returns None for an empty file. A later call with
            // that file still present therefore also builds fresh records.
            File.Create(GetCsvPath(root)).Close();
            return ClassesToAddedIns(root, loadAddIn.classes(root));
        }
        else
        {
            var pth = pexists.Value;
            var clssOpt = readCsv(pth);
            // A file with the wrong header or row shape is treated like a missing one and is left
            // unchanged.
            if (clssOpt is null) return ClassesToAddedIns(root, loadAddIn.classes(root));
            else
            {
                var loaded = clssOpt.Value;
                // Splits the reported classes by whether the file names them. For example, file
                // rows A and B with reported classes B and C give ad_incsv [B] and ad_noncsv [C].
                var (ad_incsv, ad_noncsv) = ListModule.Partition(
                    FSharpFunc<string, bool>.FromConverter(str => ContainsElement(str, ListModule.Map(FSharpFunc<addedin, string>.FromConverter(ai => ai.classname), loaded))),
                    loadAddIn.classes(root));
                // Keeps the file rows whose class is still reported, in file order, so row A above
                // is dropped. Duplicate rows for one class are all kept.
                var csvE = RebaseAll(root, ListModule.Filter(FSharpFunc<addedin, bool>.FromConverter(ldd => ContainsMember(ldd.classname, ad_incsv)), loaded));
                // Stored records come first, then new ones. The example gives B with its stored
                // guid, then C with a new guid, both dated with the current Label.
                var addeds = ListModule.Append(csvE, ClassesToAddedIns(root, ad_noncsv));
                return addeds;
            }
        }
    }
}
