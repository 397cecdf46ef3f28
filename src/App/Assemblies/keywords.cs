/*
 * Supplies the single line prefix that journal.cmdsFrom matches against, kept in an internal table
 * and exposed through the journal module as keywords.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace App.Assemblies
{
    internal static class KeywordTable
    {
        internal static readonly FSharpList<string> Keywords = FSharpList<string>.Cons("'E", FSharpList<string>.Empty);
    }
}

[CompilationMapping(SourceConstructFlags.Module)]
public static partial class journal
{
    public static FSharpList<string> keywords => App.Assemblies.KeywordTable.Keywords;
}
