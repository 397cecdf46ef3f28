using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace App.Assemblies
{
    internal static class DropboxInfo
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly DirectoryInfo RoamingAppData;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly DirectoryInfo LocalAppData;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly string InfoJsonPath;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpOption<FileInfo> ConfigFile;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FileInfo[] JsonFiles;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpOption<DirectoryInfo> DropboxAppDataDirectory;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly DirectoryInfo[] AppDataSubdirectories;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly DirectoryInfo[] LocalAppDataSubdirectories;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpOption<FileInfo> DropboxInfoFile;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly JObject DropboxConfig;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpList<string> AccountPaths;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static int Counter;

        /// <summary>
        /// A throw here surfaces as TypeInitializationException on first use of any member, and the
        /// type stays unusable for the rest of the process, so callers must expect that whenever
        /// the storage client is absent.
        /// </summary>
        static DropboxInfo()
        {
            RoamingAppData = new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData));
            LocalAppData = new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData));
            AppDataSubdirectories = dropbox.di_appdata.GetDirectories();
            LocalAppDataSubdirectories = dropbox.di_localappdata.GetDirectories();
            // Local application data is appended ahead of roaming data, so when both hold a
            // matching folder the local one wins as the first match.
            DropboxAppDataDirectory = SeqModule.TryFind<DirectoryInfo>(dropbox.DirectoryPredicate.Instance, SeqModule.Append<DirectoryInfo>(dropbox.LocalAppDataDirectories, dropbox.AppDataDirectories));
            // An F# None option is null at runtime, so this null test is the "no matching folder"
            // case.
            if (dropbox.DropboxDirectory == null) {
                throw new Exception("Dropbox not installed.");
            }

            // Only files directly in the folder are listed; settings files in nested folders are
            // never seen.
            JsonFiles = dropbox.DropboxDirectory.Value.GetFiles("*.json", SearchOption.TopDirectoryOnly);
            ConfigFile = SeqModule.TryFind<FileInfo>(dropbox.FilePredicate.Instance, dropbox.DropboxJsonFiles);
            DropboxInfoFile = dropbox.InfoFile;
            // Same None-as-null test: no settings file was found among the listed JSON files.
            if (dropbox.DropboxFile == null) {
                throw new Exception("Dropbox not installed.");
            }

            InfoJsonPath = dropbox.DropboxFile.Value.FullName;
            // JObject.Parse throws when the file's top-level JSON value is not an object.
            DropboxConfig = JObject.Parse(File.ReadAllText(dropbox.js_dropbox));
            // Looks up "business" then "personal", keeps the entries that pass the filter, and
            // maps them to names, so the result keeps that order and may be empty.
            AccountPaths = ListModule.Map<dropbox.AccountType, string>(dropbox.AccountPathSelector.Instance, ListModule.Map<JToken, dropbox.AccountType>(dropbox.AccountTypeParser.Instance, ListModule.Filter<JToken>(dropbox.AccountFilter.Instance, ListModule.Map<string, JToken>(dropbox.JsonLookup.Instance, FSharpList<string>.Cons("business", FSharpList<string>.Cons("personal", FSharpList<string>.Empty))))));
        }
    }
}
