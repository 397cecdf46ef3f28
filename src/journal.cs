/*
 * Splits a journal's lines into short command slices that start at a keyword line and whose next
 * line contains "TYB".
 */
using System;
using Autodesk.Revit.DB;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using static Microsoft.FSharp.Core.ExtraTopLevelOperators;

public static partial class journal
{
    public static string[][] cmdsFrom(string[] ary)
    {
        int[] indexes = ArrayModule.Map(
            FSharpFunc<Tuple<int, string>, int>.FromConverter(a => a.Item1),
            ArrayModule.Filter(
                FSharpFunc<Tuple<int, string>, bool>.FromConverter(a => ListModule.Filter(
                    FSharpFunc<string, bool>.FromConverter(kw => a.Item2.Trim().StartsWith(kw)), journal.keywords).Length == 1),
                ArrayModule.Indexed(ary)));

        string[][] cmds = ArrayModule.Filter(
            FSharpFunc<string[], bool>.FromConverter(cmd => cmd.Length > 1 && cmd[1].Contains("TYB")),
            Array.ConvertAll(indexes, i => ArrayModule.GetSubArray(ary, i, Math.Min(i + 1, ary.Length - 1) - i + 1))
        );

        return cmds;
    }
}
