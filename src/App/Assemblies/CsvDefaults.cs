/*
 * Holds the three CSV column names, date, classname and guid, in that order, as an F# list built
 * once.
 */
namespace App.Assemblies;

using Microsoft.FSharp.Collections;

internal static class CsvDefaults
{
    internal static readonly FSharpList<string> Headers;

    static CsvDefaults()
    {
        Headers = FSharpList<string>.Cons("date", FSharpList<string>.Cons("classname", FSharpList<string>.Cons("guid", FSharpList<string>.Empty)));
    }
}
