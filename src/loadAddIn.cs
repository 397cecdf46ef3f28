/*
 * Builds a command add-in manifest from an assembly path, class name and id, and lists the
 * standalone commands. Small FSharpFunc subclasses supply the file lister and the curried printf
 * steps that fill the manifest template.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using System;
using System.Diagnostics;
using System.IO;

[CompilationMapping(SourceConstructFlags.Module)]
public static class loadAddIn
{
  /// <summary>
  /// Fills the template's four %s slots in order: the assembly path, the full class name, the
  /// add-in id, and the last dot-separated segment of the class name as display text. For example,
  /// cls "Tools.Walls.Cmd" gives Text "Standalone Add-In: Cmd". A class name without dots is used
  /// whole.
  /// </summary>
  [CompilationArgumentCounts(new int[] {1, 1, 1})]
  public static string tAddInXml(string pthdll, string cls, string guid)
  {
    // The format yields a curried function that takes four strings, one slot at a time, and
    // returns the finished manifest text.
    FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>> format = 
      PrintfModule.PrintFormatToStringThen<FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, 
        FSharpFunc<string, string>>>>>(new PrintfFormat<FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>, Unit, string, string, 
              Tuple<string, string, string, string>>("<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n<RevitAddIns>\r\n  <AddIn Type=\"Command\">\r\n    <Assembly>%s</Assembly>\r\n    <FullClassName>%s</FullClassName>\r\n    <AddInId>%s</AddInId>\r\n    <Name>tyr</Name>\r\n    <Text>Standalone Add-In: %s</Text>\r\n    <VendorId>VNDR</VendorId>\r\n    <VendorDescription>addin-vendor.example</VendorDescription>\r\n    <Description></Description>\r\n    <VisibilityMode>AlwaysVisible</VisibilityMode>\r\n    <Discipline>Any</Discipline>\r\n    <AvailabilityClassName></AvailabilityClassName>\r\n    <LargeImage></LargeImage>\r\n    <SmallImage></SmallImage>\r\n    <LongDescription></LongDescription>\r\n    <TooltipImage></TooltipImage>\r\n    <LanguageType></LanguageType>\r\n    <AllowLoadIntoExistingSession></AllowLoadIntoExistingSession>\r\n  </AddIn>\r\n</RevitAddIns> "));
    // Wrapping the function lets InvokeFast apply all four arguments in one call. Each applied
    // argument passes down through PartiallyAppliedThree, PartiallyAppliedTwo and
    // BoundStringFunction.
    loadAddIn.PartiallyAppliedFour curried = new loadAddIn.PartiallyAppliedFour(format);
    // A cls without any '.' splits into a single piece, so Last returns the whole name.
    string[] pieces = cls.Split(new char[1]{ '.' });
    return FSharpFunc<string, string>.InvokeFast<string, string, string>(curried, pthdll, cls, guid, SeqModule.Last<string>(pieces));
  }

  /// <summary>
  /// The standalone commands: for each *.fs in the root's standalone folders whose namespace and
  /// command type were found, the full name of its wrapper command in the built assembly,
  /// "TYB.TYR.DLL." + namespace + "_" + type.
  /// </summary>
  public static FSharpList<string> classes(Project.Root root)
  {
    FSharpList<string> paths = 
      SeqModule.ToList<string>(SeqModule.Concat<string[], string>(SeqModule.Map<DirectoryInfo, string[]>(loadAddIn.DirectoryFsLister.Instance, root.dirstdaln)));
    FSharpList<Loading.contentInfo> commands = 
      ListModule.Filter<Loading.contentInfo>(FSharpFunc<Loading.contentInfo, bool>.FromConverter(ask2Load.CommandInfoPredicate.IsCommand),
        ListModule.Map<string, Loading.contentInfo>(loadAddIn.ContentInfoFactory.Instance, paths));
    return ListModule.Map<Loading.contentInfo, string>(
      FSharpFunc<Loading.contentInfo, string>.FromConverter(c => "TYB.TYR.DLL." + c.name_nspace_dll + "_" + c.name_type_dll), commands);
  }

  /// <summary>
  /// Maps a path to a new contentInfo. It has no state, so the single shared Instance is enough.
  /// </summary>
  [Serializable]
  internal sealed class ContentInfoFactory : FSharpFunc<string, Loading.contentInfo>
  {
    [DebuggerNonUserCode]
    internal ContentInfoFactory()
      : base()
    {
    }

    public override Loading.contentInfo Invoke(string arg00)
    {
      return new Loading.contentInfo(arg00);
    }

    internal static readonly loadAddIn.ContentInfoFactory Instance = new loadAddIn.ContentInfoFactory();
  }

  /// <summary>
  /// Maps a directory to the full paths of the "*.fs" files directly inside it. Subfolders are not
  /// searched.
  /// </summary>
  [Serializable]
  internal sealed class DirectoryFsLister : FSharpFunc<DirectoryInfo, string[]>
  {
    [DebuggerNonUserCode]
    internal DirectoryFsLister()
      : base()
    {
    }

    public override string[] Invoke(DirectoryInfo di)
    {
      return Directory.GetFiles(di.FullName, "*.fs");
    }

    internal static readonly loadAddIn.DirectoryFsLister Instance = new loadAddIn.DirectoryFsLister();
  }

  /// <summary>
  /// Last link of the four-step chain: it passes the final string to the inner function, which
  /// returns the formatted text.
  /// </summary>
  [Serializable]
  internal sealed class BoundStringFunction : FSharpFunc<string, string>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpFunc<string, string> Inner;
    [DebuggerNonUserCode]
    internal BoundStringFunction(FSharpFunc<string, string> clo4)
      : base()
    {
      this.Inner = clo4;
    }

    public override string Invoke(string arg40)
    {
      return this.Inner.Invoke(arg40);
    }
  }

  /// <summary>
  /// Applies the third argument to the inner function and wraps the result so the fourth can
  /// follow.
  /// </summary>
  [Serializable]
  internal sealed class PartiallyAppliedTwo : FSharpFunc<string, FSharpFunc<string, string>>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpFunc<string, FSharpFunc<string, string>> Inner;
    [DebuggerNonUserCode]
    internal PartiallyAppliedTwo(FSharpFunc<string, FSharpFunc<string, string>> clo3)
      : base()
    {
      this.Inner = clo3;
    }

    public override FSharpFunc<string, string> Invoke(string arg30)
    {
      FSharpFunc<string, string> a = this.Inner.Invoke(arg30);
      return new loadAddIn.BoundStringFunction(a);
    }
  }

  /// <summary>
  /// Applies the second argument and hands the rest to PartiallyAppliedTwo.
  /// </summary>
  [Serializable]
  internal sealed class PartiallyAppliedThree : FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>> Inner;
    [DebuggerNonUserCode]
    internal PartiallyAppliedThree(FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>> clo2)
      : base()
    {
      this.Inner = clo2;
    }

    public override FSharpFunc<string, FSharpFunc<string, string>> Invoke(string arg20)
    {
      FSharpFunc<string, FSharpFunc<string, string>> a = 
        this.Inner.Invoke(arg20);
      return new loadAddIn.PartiallyAppliedTwo(a);
    }
  }

  /// <summary>
  /// Applies the first argument and hands the remaining three to PartiallyAppliedThree.
  /// </summary>
  [Serializable]
  internal sealed class PartiallyAppliedFour : FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>> Inner;
    [DebuggerNonUserCode]
    internal PartiallyAppliedFour(FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>> clo1)
      : base()
    {
      this.Inner = clo1;
    }

    public override FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>> Invoke(string arg10)
    {
      FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>> a = 
        this.Inner.Invoke(arg10);
      return new loadAddIn.PartiallyAppliedThree(a);
    }
  }
}
