/*
 * Derives file-system locations and names from a Root: sibling folders of its base directory, the
 * F# project name in its parent folder, its standalone subfolders, the folder of the running
 * assembly, and the newest 64-bit .NET Framework folder under windir. Every property recomputes
 * its value on each read and reads the disk where needed, so results follow the current file
 * system.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

public static partial class Project
{
    /// <summary>
    /// The folder name beside dir: "C:\sol\cmd" and "dll" give "C:\sol\dll".
    /// </summary>
    public static string dirOf(string dir, string name)
    {
        // For a drive root such as "C:\", GetDirectoryName returns null and Path.Combine then
        // throws ArgumentNullException.
        return Path.Combine(Path.GetDirectoryName(dir), name);
    }

    public sealed partial class Root
    {
        public override string ToString()
        {
            return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<Root, string>>(new PrintfFormat<FSharpFunc<Root, string>, Unit, string, string, Root>("%+A")).Invoke(this);
        }

        public string fsproject
        {
            get
            {
                // Only the parent of the base directory is searched. A name is returned only when
                // exactly one .fsproj file is there, so zero or several files give an empty
                // string.
                string[] prj = Directory.GetFiles(Path.GetDirectoryName(directoryPath), "*.fsproj", SearchOption.TopDirectoryOnly);
                if (prj.Length == 1)
                {
                    return Path.GetFileNameWithoutExtension(prj[0]);
                }
                else
                {
                    return "";
                }
            }
        }

        public string namstdaln
        {
            get
            {
                return "standalone";
            }
        }

        public string ProjectSummary
        {
            get
            {
                // When fsproject is empty, the summary is just the fixed prefix and separator.
                return PrintfModule.PrintFormatToStringThen<FSharpFunc<string, string>>(new PrintfFormat<FSharpFunc<string, string>, Unit, string, string, string>("zalriNix | %s")).Invoke(fsproject);
            }
        }

        public string dirassembly
        {
            get
            {
                // CodeBase is a URI string. UriBuilder extracts its path, and UnescapeDataString
                // turns escapes such as %20 back into characters before the folder is taken.
                string codeBase = Assembly.GetExecutingAssembly().CodeBase;
                UriBuilder uri = new UriBuilder(codeBase);
                string path = Uri.UnescapeDataString(uri.Path);
                return Path.GetDirectoryName(path);
            }
        }

        /// <summary>
        /// The newest version folder of Microsoft.NET\Framework64 in the Windows folder (windir).
        /// </summary>
        public string dirdotnet
        {
            get
            {
                // Find throws KeyNotFoundException when nothing matches, and MaxBy throws on an
                // empty sequence, so a missing folder at any step surfaces as an exception. MaxBy
                // compares the names as strings, so "v4.0.30319" wins over "v2.0.50727".
                DirectoryInfo windows = new DirectoryInfo(Environment.GetEnvironmentVariable("windir"));
                DirectoryInfo net = SeqModule.Find<DirectoryInfo>(MicrosoftNetFilter.Instance, windows.GetDirectories());
                DirectoryInfo framework64 = SeqModule.Find<DirectoryInfo>(Framework64Filter.Instance, net.GetDirectories());
                IEnumerable<DirectoryInfo> versions = SeqModule.Filter<DirectoryInfo>(VersionFolderFilter.Instance, framework64.GetDirectories());
                return SeqModule.MaxBy<DirectoryInfo, string>(FSharpFunc<DirectoryInfo, string>.FromConverter(d => d.Name), versions).FullName;
            }
        }

        public string dirlib
        {
            get
            {
                return Project.dirOf(directoryPath, "lib");
            }
        }

        public string dirdll
        {
            get
            {
                return Project.dirOf(directoryPath, "dll");
            }
        }

        public IEnumerable<DirectoryInfo> dirstdaln
        {
            get
            {
                var dir = new DirectoryInfo(directoryPath);
                var dirs = dir.GetDirectories();
                // The directory listing is read once here, and the returned sequence filters it
                // lazily.
                return SeqModule.Filter<DirectoryInfo>(StandaloneFolderFilter.Instance, dirs);
            }
        }

        public string namdllalltyp
        {
            get
            {
                // A label of "abc" gives "typ_all_abc.dll".
                return PrintfModule.PrintFormatToStringThen<FSharpFunc<string, string>>(new PrintfFormat<FSharpFunc<string, string>, Unit, string, string, string>("typ_all_%s.dll")).Invoke(labelText);
            }
        }
    }
}
