/*
 * Derives names and folders for F# script commands from where a script sits. contentInfo holds a
 * script path plus optional namespace and type lines, and turns them into plain names,
 * underscore-joined names and a dotted full name. commandinfo is a record of a project root, a
 * script path and a selected directory. Its properties build a new contentInfo from the path on
 * each access, so nothing is cached between reads. Small FSharpFunc subclasses supply the line
 * filters, folder matcher and the curried printf steps that fill the "%s.%s" template.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;

[CompilationMapping(SourceConstructFlags.Module)]
public static partial class Loading
{
  [Serializable]
  [CompilationMapping(SourceConstructFlags.ObjectType)]
  public partial class contentInfo
  {
    /// <summary>
    /// Script path from which every other name is derived.
    /// </summary>
    internal string filePath;
    /// <summary>
    /// Namespace line text. name_nspace and everything built on it read Value, so it must hold a
    /// value first.
    /// </summary>
    internal FSharpOption<string> opt_nspace;
    /// <summary>
    /// Type line text. name_type and everything built on it read Value, so it must hold a value
    /// first.
    /// </summary>
    internal FSharpOption<string> opt_type;
    /// <summary>
    /// Reads the script without its "//" lines: the first namespace line, and the first type line
    /// after the manual-transaction attribute line. Each is None when absent.
    /// </summary>
    public contentInfo(string path)
      : base()
    {
      this.filePath = path;
      FSharpList<string> lines = 
        ListModule.Filter<string>(Loading.NonCommentLineFilter.Instance, ListModule.OfArray<string>(File.ReadAllLines(path)));
      this.opt_nspace = ListModule.TryFind<string>(Loading.NamespaceLineFilter.Instance, lines);
      FSharpOption<int> attributeIndex = ListModule.TryFindIndex<string>(Loading.TransactionAttributeLineFilter.Instance, lines);
      if (attributeIndex == null)
        this.opt_type = null;
      else
        this.opt_type = ListModule.TryFind<string>(Loading.TypeLineFilter.Instance, ListModule.Skip<string>(attributeIndex.Value, lines));
    }

    public string path_file
    {
      get
      {
        return this.filePath;
      }
    }

    public string name_file
    {
      get
      {
        return Path.GetFileNameWithoutExtension(this.filePath);
      }
    }

    /// <summary>
    /// Name of the folder that directly contains the script. For "C:\s\Walls.Tools\Cmd.fs" this is
    /// "Walls.Tools".
    /// </summary>
    public string name_fldr
    {
      get
      {
        return new DirectoryInfo(Path.GetDirectoryName(this.filePath)).Name;
      }
    }

    /// <summary>
    /// Removes each "namespace " keyword and joins the remaining pieces with "namespace ". For a
    /// single keyword this leaves the bare name: "namespace Tools.Walls" gives "Tools.Walls".
    /// </summary>
    public string name_nspace
    {
      get
      {
        string[] pieces = 
          this.opt_nspace.Value.Trim().Split(new string[1]{ "namespace " }, StringSplitOptions.RemoveEmptyEntries);
        return StringModule.Concat("namespace ", pieces);
      }
    }

    /// <summary>
    /// Splits on "type " and "()", drops empty pieces and keeps the first. "type Cmd() =" gives
    /// "Cmd", but "type Cmd =" gives "Cmd =". An all-empty result makes Head throw.
    /// </summary>
    public string name_type
    {
      get
      {
        string[] pieces = 
          this.opt_type.Value.Trim().Split(new string[2]
          {
            "type ",
            "()"
          }, StringSplitOptions.RemoveEmptyEntries);
        return SeqModule.Head<string>(pieces);
      }
    }

    /// <summary>
    /// Namespace in identifier form through underline, e.g. "My-Tools.Walls" gives
    /// "My_Tools_Walls".
    /// </summary>
    public string name_nspace_dll
    {
      get
      {
        return underline(name_nspace);
      }
    }

    public string name_type_dll
    {
      get
      {
        return underline(name_type);
      }
    }

    /// <summary>
    /// Joins the backtick-free namespace and type with a dot. "Tools.Walls" and "Cmd" give
    /// "Tools.Walls.Cmd".
    /// </summary>
    public string fullname
    {
      get
      {
        FSharpFunc<string, FSharpFunc<string, string>> format = 
          PrintfModule.PrintFormatToStringThen<FSharpFunc<string, FSharpFunc<string, string>>>(
            new PrintfFormat<FSharpFunc<string, FSharpFunc<string, string>>, Unit, string, string, Tuple<string, string>>("%s.%s"));
        return FSharpFunc<string, string>.InvokeFast<string>(new Loading.PartialStringFunction(format), name_nspace.Replace("`", "")
          , name_type.Replace("`", ""));
      }
    }

    public string[] ary_fullname
    {
      get
      {
        return fullname.Split(new char[1]{ '.' });
      }
    }

    /// <summary>
    /// Index of the last fullname segment that equals the parent folder name, ignoring case. For
    /// "Tools.Walls.Cmd" in folder "walls" this is Some 1. A folder name that contains a dot can
    /// never equal a single segment, so it gives None.
    /// </summary>
    public FSharpOption<int> opt_idx_fldr
    {
      get
      {
        return SeqModule.TryFindIndexBack<string>(new Loading.FolderNameMatcher(this), fullname.Split(new char[1]{ '.' }));
      }
    }

    /// <summary>
    /// Turns '-', '.' and ' ' into '_' and deletes backticks, so the result can be joined into one
    /// name.
    /// </summary>
    [DebuggerNonUserCode]
    internal string underline(string s)
    {
      return s.Replace("-", "_").Replace(".", "_").Replace(" ", "_").Replace("`", "");
    }
  }

  /// <summary>
  /// Keeps lines that do not begin with "//". Leading spaces are not trimmed, so an indented
  /// comment line is kept.
  /// </summary>
  [Serializable]
  internal sealed class NonCommentLineFilter : FSharpFunc<string, bool>
  {
    [DebuggerNonUserCode]
    internal NonCommentLineFilter()
      : base()
    {
    }

    public override bool Invoke(string str)
    {
      return !str.StartsWith("//");
    }

    internal static readonly Loading.NonCommentLineFilter Instance = new Loading.NonCommentLineFilter();
  }

  /// <summary>
  /// Selects lines that begin with "namespace", for text that feeds opt_nspace.
  /// </summary>
  [Serializable]
  internal sealed class NamespaceLineFilter : FSharpFunc<string, bool>
  {
    [DebuggerNonUserCode]
    internal NamespaceLineFilter()
      : base()
    {
    }

    public override bool Invoke(string ln)
    {
      return ln.StartsWith("namespace");
    }

    internal static readonly Loading.NamespaceLineFilter Instance = new Loading.NamespaceLineFilter();
  }

  /// <summary>
  /// Selects lines that begin with the exact manual-transaction attribute text. Any change in
  /// spacing or mode does not match.
  /// </summary>
  [Serializable]
  internal sealed class TransactionAttributeLineFilter : FSharpFunc<string, bool>
  {
    [DebuggerNonUserCode]
    internal TransactionAttributeLineFilter()
      : base()
    {
    }

    public override bool Invoke(string ln)
    {
      return ln.StartsWith("[<TransactionAttribute(TransactionMode.Manual)>]");
    }

    internal static readonly Loading.TransactionAttributeLineFilter Instance = new Loading.TransactionAttributeLineFilter();
  }

  /// <summary>
  /// Selects lines that begin with "type". Any line whose text merely starts with those letters
  /// matches too.
  /// </summary>
  [Serializable]
  internal sealed class TypeLineFilter : FSharpFunc<string, bool>
  {
    [DebuggerNonUserCode]
    internal TypeLineFilter()
      : base()
    {
    }

    public override bool Invoke(string ln)
    {
      return ln.StartsWith("type");
    }

    internal static readonly Loading.TypeLineFilter Instance = new Loading.TypeLineFilter();
  }

  /// <summary>
  /// Second link of the "%s.%s" chain: it passes the type name to the inner function to finish the
  /// text.
  /// </summary>
  [Serializable]
  internal sealed class StringFunctionWrapper : FSharpFunc<string, string>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpFunc<string, string> Inner;
    [DebuggerNonUserCode]
    internal StringFunctionWrapper(FSharpFunc<string, string> clo2)
      : base()
    {
      this.Inner = clo2;
    }

    public override string Invoke(string arg20)
    {
      return this.Inner.Invoke(arg20);
    }
  }

  /// <summary>
  /// Applies the namespace to the two-slot format and wraps the result so fullname's InvokeFast can
  /// pass the type next.
  /// </summary>
  [Serializable]
  internal sealed class PartialStringFunction : FSharpFunc<string, FSharpFunc<string, string>>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public FSharpFunc<string, FSharpFunc<string, string>> Inner;
    [DebuggerNonUserCode]
    internal PartialStringFunction(FSharpFunc<string, FSharpFunc<string, string>> clo1)
      : base()
    {
      this.Inner = clo1;
    }

    public override FSharpFunc<string, string> Invoke(string arg10)
    {
      FSharpFunc<string, string> a = this.Inner.Invoke(arg10);
      return new Loading.StringFunctionWrapper(a);
    }
  }

  /// <summary>
  /// Holds the contentInfo so that every segment tested by opt_idx_fldr is compared with the same
  /// parent folder name. Both sides are lower-cased before an exact comparison.
  /// </summary>
  [Serializable]
  internal sealed class FolderNameMatcher : FSharpFunc<string, bool>
  {
    public Loading.contentInfo Content;
    [DebuggerNonUserCode]
    internal FolderNameMatcher(Loading.contentInfo x)
      : base()
    {
      this.Content = x;
    }

    public override bool Invoke(string str)
    {
      return string.Equals(str.ToLower(), new DirectoryInfo(Path.GetDirectoryName(this.Content.filePath)).Name.ToLower());
    }
  }

  /// <summary>
  /// Record of a project root, a script path and the directory the user selected. Equality,
  /// ordering and hashing cover these three fields, and every other property is derived from them.
  /// </summary>
  [Serializable]
  [CompilationMapping(SourceConstructFlags.RecordType)]
  public sealed class commandinfo : IEquatable<Loading.commandinfo>, 
    IStructuralEquatable, IComparable<Loading.commandinfo>, IComparable, IStructuralComparable
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal Project.Root rootValue;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal string filePath;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    internal string selectedDirectory;
    [CompilationMapping(SourceConstructFlags.Field, 0)]
    public Project.Root OwningRoot
    {
      [DebuggerNonUserCode]
      get
      {
        return rootValue;
      }
    }

    [CompilationMapping(SourceConstructFlags.Field, 1)]
    public string FilePath
    {
      [DebuggerNonUserCode]
      get
      {
        return filePath;
      }
    }

    [CompilationMapping(SourceConstructFlags.Field, 2)]
    public string dirSelected
    {
      [DebuggerNonUserCode]
      get
      {
        return selectedDirectory;
      }
    }

    public commandinfo(Project.Root root, string pthfs, string dirSelected)
      : base()
    {
      rootValue = root;
      filePath = pthfs;
      selectedDirectory = dirSelected;
    }

    public override string ToString()
    {
      return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<Loading.commandinfo, string>>((PrintfFormat<FSharpFunc<Loading.commandinfo, string>, 
        Unit, string, string>) 
        new PrintfFormat<FSharpFunc<Loading.commandinfo, string>, Unit, string, string, Loading.commandinfo>("%+A")).Invoke(this);
    }

    /// <summary>
    /// Orders by root using the generic comparer, then by file path, then by selected directory,
    /// both strings compared ordinally. A null argument sorts before any record.
    /// </summary>
    [DebuggerNonUserCode]
    public int CompareTo(Loading.commandinfo obj)
    {
      if (this != null)
      {
        if (obj != null)
        {
          int a;
          IComparer b = LanguagePrimitives.GenericComparer;
          Project.Root c = rootValue;
          Project.Root d = obj.rootValue;
          a = c.CompareTo((object) d, b);
          if (a < 0)
            return a;
          if (a > 0)
            return a;
          int e = string.CompareOrdinal(filePath, obj.filePath);
          if (e < 0)
            return e;
          if (e > 0)
            return e;
          return string.CompareOrdinal(selectedDirectory, obj.selectedDirectory);
        }
        return 1;
      }
      if (obj != null)
        return -1;
      return 0;
    }

    /// <summary>
    /// The cast throws when obj is not a commandinfo.
    /// </summary>
    [DebuggerNonUserCode]
    public int CompareTo(object obj)
    {
      return this.CompareTo((Loading.commandinfo) obj);
    }

    /// <summary>
    /// Same field order as CompareTo(commandinfo), but the root is compared structurally with the
    /// given comparer.
    /// </summary>
    [DebuggerNonUserCode]
    public int CompareTo(object obj, IComparer comp)
    {
      Loading.commandinfo a = (Loading.commandinfo) obj;
      if (this != null)
      {
        if ((Loading.commandinfo) obj != null)
        {
          int b;
          Project.Root c = rootValue;
          Project.Root d = a.rootValue;
          b = ((IStructuralComparable)c).CompareTo((object) d, comp);
          if (b < 0)
            return b;
          if (b > 0)
            return b;
          int e = string.CompareOrdinal(filePath, a.filePath);
          if (e < 0)
            return e;
          if (e > 0)
            return e;
          return string.CompareOrdinal(selectedDirectory, a.selectedDirectory);
        }
        return 1;
      }
      if ((Loading.commandinfo) obj != null)
        return -1;
      return 0;
    }

    /// <summary>
    /// Folds selectedDirectory, then filePath, then the root's structural hash into one value. Each
    /// step adds the fixed constant, the field hash and (a&lt;&lt;6)+(a&gt;&gt;2), with a null
    /// string counting as 0. Equal records therefore hash alike.
    /// </summary>
    [DebuggerNonUserCode]
    public int GetHashCode(IEqualityComparer comp)
    {
      if (this != null)
      {
        int a = 0;
        int c = -1640531527;
        string b = selectedDirectory;
        int d;
        if (b == null)
          d = 0;
        else
          d = ((object) b).GetHashCode();
        a = c + (d + ((a << 6) + (a >> 2)));
        int e = -1640531527;
        b = filePath;
        int g;
        if (b == null)
          g = 0;
        else
          g = ((object) b).GetHashCode();
        a = e + (g + ((a << 6) + (a >> 2)));
        a = -1640531527 + (((IStructuralEquatable) rootValue).GetHashCode(comp) + ((
            a << 6) + (a >> 2)));
        return a;
      }
      return 0;
    }

    [DebuggerNonUserCode]
    public sealed override int GetHashCode()
    {
      return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }

    /// <summary>
    /// Equal only when obj is a commandinfo whose root is structurally equal under comp and whose
    /// two strings match exactly.
    /// </summary>
    [DebuggerNonUserCode]
    public bool Equals(object obj, IEqualityComparer comp)
    {
      if (this != null)
      {
        Loading.commandinfo a = obj as Loading.commandinfo;
        if (a != null)
        {
          Project.Root b = rootValue;
          Project.Root c = a.rootValue;
          if (((IStructuralEquatable) b).Equals((object) c, comp))
          {
            if (string.Equals(filePath, a.filePath))
              return string.Equals(selectedDirectory, a.selectedDirectory);
            return false;
          }
          return false;
        }
        return false;
      }
      return ! (obj != null);
    }

    /// <summary>
    /// Builds a new contentInfo from filePath on every read.
    /// </summary>
    public Loading.contentInfo Content
    {
      get
      {
        return new Loading.contentInfo(this.filePath);
      }
    }

    public string Extension
    {
      get
      {
        return System.IO.Path.GetExtension(this.filePath);
      }
    }

    public string TypeName
    {
      get
      {
        return new Loading.contentInfo(this.filePath).name_type;
      }
    }

    public string Directory
    {
      get
      {
        return System.IO.Path.GetDirectoryName(this.filePath);
      }
    }

    public string FolderName
    {
      get
      {
        return new DirectoryInfo(System.IO.Path.GetDirectoryName(this.filePath)).Name;
      }
    }

    /// <summary>
    /// Splits the script's parent folder name on '.' into a panel name and the rest. "Walls" gives
    /// ("Walls", ""); "Walls.Tools" gives ("Walls", "Tools"); "Walls.Tools.Extra" gives ("Walls",
    /// "Tools.Extra").
    /// </summary>
    public Tuple<string, string> strucure
    {
      get
      {
        FSharpList<string> pieces = SeqModule.ToList<string>(
          new DirectoryInfo(System.IO.Path.GetDirectoryName(this.filePath)).Name.Split(new char[1]{ '.' }));
        if (pieces.TailOrNull == null)
          throw new Exception("Error at determine panel and pulldown button names");
        FSharpList<string> rest = pieces.TailOrNull;
        string panel = pieces.HeadOrDefault;
        // The rest is joined back with '.' only when at least one piece follows the panel name;
        // otherwise the pulldown name is empty.
        if (rest.TailOrNull != null)
          return new Tuple<string, string>(panel, StringModule.Concat(".", rest));
        else
          return new Tuple<string, string>(panel, "");
      }
    }

    public string PanelName
    {
      get
      {
        return strucure.Item1;
      }
    }

    public string pullbut
    {
      get
      {
        return strucure.Item2;
      }
    }

    /// <summary>
    /// Push button label: the parsed type name without backticks.
    /// </summary>
    public string pushbut
    {
      get
      {
        return new Loading.contentInfo(this.filePath).name_type.Replace("`", "");
      }
    }

    /// <summary>
    /// Parent of the selected directory: "C:\sol\scripts" gives "C:\sol". With a trailing
    /// backslash, GetDirectoryName returns the selected folder itself.
    /// </summary>
    public string dirSolution
    {
      get
      {
        return Path.GetDirectoryName(this.selectedDirectory);
      }
    }

    public string nam_solution
    {
      get
      {
        return new DirectoryInfo(Path.GetDirectoryName(this.selectedDirectory)).Name;
      }
    }

    /// <summary>
    /// The "lib" folder next to the selected directory, e.g. "C:\sol\lib".
    /// </summary>
    public string dirlib
    {
      get
      {
        return Path.Combine(new string[2]{ Path.GetDirectoryName(this.selectedDirectory), "lib"});
      }
    }

    public string dirdll
    {
      get
      {
        return Path.Combine(new string[2]{ Path.GetDirectoryName(this.selectedDirectory), "dll"});
      }
    }

    /// <summary>
    /// Splits on backslashes only, so forward-slash paths stay in one piece.
    /// </summary>
    public string[] arypth
    {
      get
      {
        return this.filePath.Split(new char[1]{ '\\'});
      }
    }

    /// <summary>
    /// Path pieces from the innermost outward, without the file name. "C:\s\Cmds\Walls\Cmd.fs"
    /// gives ["Walls", "Cmds", "s", "C:"].
    /// </summary>
    public string[] aryfold
    {
      get
      {
        return ArrayModule.Tail<string>(ArrayModule.Reverse<string>(this.filePath.Split(new char[1]{ '\\'})));
      }
    }

    /// <summary>
    /// Grandparent folder of the script: "Cmds" in the aryfold example. Fewer than three path
    /// pieces leave nothing to take, and the call throws.
    /// </summary>
    public string CommandType
    {
      get
      {
        return ArrayModule.Head<string>(ArrayModule.Tail<string>(aryfold));
      }
    }

    /// <summary>
    /// Tab label made from the root's fsproject, e.g. "tyR | MyProject" for fsproject "MyProject".
    /// </summary>
    public string TabTitle
    {
      get
      {
        return PrintfModule.PrintFormatToStringThen<FSharpFunc<string, string>>(
          new PrintfFormat<FSharpFunc<string, string>, Unit, string, string, string>("tyR | %s")).Invoke(rootValue.fsproject);
      }
    }

    public string tooltip
    {
      get
      {
        return "tooltip";
      }
    }

    /// <summary>
    /// Underlined namespace and type joined by '_'. "Tools.Walls" and "Cmd" give "Tools_Walls_Cmd".
    /// </summary>
    public string ClassDllName
    {
      get
      {
        Loading.contentInfo content = new Loading.contentInfo(this.filePath);
        string nspace = content.underline(content.name_nspace);
        content = new Loading.contentInfo(this.filePath);
        return StringModule.Concat("_", FSharpList<string>.Cons(nspace, FSharpList<string>.Cons(content.underline(content.name_type), FSharpList<string>.Empty)));
      }
    }

    /// <summary>
    /// Passes the dll class name, the script path, the namespace and the backtick-free type, in
    /// that order, to basecode.unique and returns its text.
    /// </summary>
    public string repeatcodeType
    {
      get
      {
        return FSharpFunc<string, string>.InvokeFast<string, string, string>(basecode.unique, ClassDllName, this.filePath, new Loading.contentInfo(this.filePath).name_nspace, 
          new Loading.contentInfo(this.filePath).name_type.Replace("`", ""));
      }
    }

    /// <summary>
    /// Compares the roots with their own Equals, then both strings exactly; all three must match.
    /// </summary>
    [DebuggerNonUserCode]
    public bool Equals(Loading.commandinfo obj)
    {
      if (this != null)
      {
        if (obj != null)
        {
          if (rootValue.Equals(obj.rootValue))
          {
            if (string.Equals(filePath, obj.filePath))
              return string.Equals(selectedDirectory, obj.selectedDirectory);
            return false;
          }
          return false;
        }
        return false;
      }
      return ! (obj != null);
    }

    /// <summary>
    /// Any non-commandinfo argument, including null, gives false.
    /// </summary>
    [DebuggerNonUserCode]
    public sealed override bool Equals(object obj)
    {
      Loading.commandinfo a = obj as Loading.commandinfo;
      if (a != null)
        return this.Equals(a);
      return false;
    }
  }

}
