/*
 * Exposes the Dropbox locations found by App.Assemblies.DropboxInfo as module properties, and
 * supplies small stateless FSharpFunc objects for working with those values. Two of them are
 * predicates that match a folder or file by its exact name. The others take info.json entries in
 * order: JsonLookup fetches the entry under a key, AccountFilter drops missing entries,
 * AccountTypeParser turns an entry into an AccountType, and AccountPathSelector reads its path
 * back.
 */
using System;
using System.IO;
using App.Assemblies;
using Microsoft.FSharp.Core;
using Newtonsoft.Json.Linq;

/// <summary>
/// Finds the Dropbox client's info.json in the application data folders and the folder of each
/// account it lists. The values are kept in App.Assemblies.DropboxInfo, whose first use throws when
/// no Dropbox folder or info.json is found.
/// </summary>
[CompilationMapping(SourceConstructFlags.Module)]
public static class dropbox
{
    /// <summary>
    /// Each property reads DropboxInfo on every access and keeps no copy here, so the first read of
    /// any of them is DropboxInfo's first use.
    /// </summary>
    public static DirectoryInfo di_appdata => DropboxInfo.RoamingAppData;

    public static DirectoryInfo di_localappdata => DropboxInfo.LocalAppData;

    public static DirectoryInfo[] AppDataDirectories => DropboxInfo.AppDataSubdirectories;

    public static DirectoryInfo[] LocalAppDataDirectories => DropboxInfo.LocalAppDataSubdirectories;

    public static FSharpOption<DirectoryInfo> DropboxDirectory => DropboxInfo.DropboxAppDataDirectory;

    public static FileInfo[] DropboxJsonFiles => DropboxInfo.JsonFiles;

    public static FSharpOption<FileInfo> InfoFile => DropboxInfo.ConfigFile;

    public static FSharpOption<FileInfo> DropboxFile => DropboxInfo.DropboxInfoFile;

    public static string js_dropbox => DropboxInfo.InfoJsonPath;

    /// <summary>
    /// One account of info.json, by the folder it syncs.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class AccountType
    {
        internal string pathValue;

        public AccountType(string path)
        {
            this.pathValue = path;
        }

        public string path => pathValue;
    }

    [Serializable]
    internal sealed class DirectoryPredicate : FSharpFunc<DirectoryInfo, bool>
    {
        public override bool Invoke(DirectoryInfo di)
        {
            // string.Equals with two strings is ordinal and case-sensitive, so a folder named
            // "dropbox" does not match.
            return string.Equals(di.Name, "Dropbox");
        }

        /// <summary>
        /// The predicate holds no state, so this one shared instance serves every call.
        /// </summary>
        internal static readonly DirectoryPredicate Instance = new DirectoryPredicate();
    }

    [Serializable]
    internal sealed class FilePredicate : FSharpFunc<FileInfo, bool>
    {
        public override bool Invoke(FileInfo fi)
        {
            // Only the file name is compared, not its folder, and the match is case-sensitive.
            return string.Equals(fi.Name, "info.json");
        }

        internal static readonly FilePredicate Instance = new FilePredicate();
    }

    /// <summary>
    /// The entry of info.json under key; null (absent) when info.json has none.
    /// </summary>
    [Serializable]
    internal sealed class JsonLookup : FSharpFunc<string, JToken>
    {
        public override JToken Invoke(string key)
        {
            // DropboxConfig is read again on each call, so every lookup uses the current
            // DropboxInfo value.
            return DropboxInfo.DropboxConfig[key];
        }

        internal static readonly JsonLookup Instance = new JsonLookup();
    }

    [Serializable]
    internal sealed class AccountFilter : FSharpFunc<JToken, bool>
    {
        public override bool Invoke(JToken entry)
        {
            // Run this before AccountTypeParser, because the parser indexes the entry and a null
            // entry would fail there.
            return entry != null;
        }

        internal static readonly AccountFilter Instance = new AccountFilter();
    }

    [Serializable]
    internal sealed class AccountTypeParser : FSharpFunc<JToken, AccountType>
    {
        public override AccountType Invoke(JToken entry)
        {
            // The entry must carry a "path" field, and that field becomes the account's folder.
            return new AccountType((string)entry["path"]);
        }

        internal static readonly AccountTypeParser Instance = new AccountTypeParser();
    }

    [Serializable]
    internal sealed class AccountPathSelector : FSharpFunc<AccountType, string>
    {
        public override string Invoke(AccountType account)
        {
            return account.path;
        }

        internal static readonly AccountPathSelector Instance = new AccountPathSelector();
    }
}
