/*
 * Tests small helper modules: the journal reader, date stamps, list insertion, text casing, the
 * license check and the lookup of Dropbox's info.json.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using App.Assemblies;
using Microsoft.FSharp.Collections;
using Xunit;

namespace FsScriptAddIn.Tests
{
    public class ModuleTests
    {
        [Fact]
        public void CmdsFromPairsEachEventLineWithTheCommandLineAfterIt()
        {
            // Only the first event line is followed by a Jrn.Command line. "'E 19-Dec" is followed
            // by another call and "'E last" has no line after it, so exactly one pair is expected.
            string[] lines = { "'E 18-Dec-2026", "  Jrn.Command \"TYB.TYR.DLL.Walls_A\"", "'E 19-Dec", "  Jrn.Other", "'E last" };
            string[][] cmds = journal.cmdsFrom(lines);
            Assert.Equal(new[] { lines[0], lines[1] }, Assert.Single(cmds));
        }

        [Fact]
        public void SystemDatesListsAndText()
        {
            Assert.Matches(new Regex(@"^\d{6}-\d{6}$"), system.datetime.t66_dt());
            Assert.Matches(new Regex(@"^\d{8}-\d{6}$"), system.datetime.t86_dt());
            var list = ListModule.OfArray(new[] { 1, 2 });
            // insert(value, index, list) puts 9 at index 1. Index 2 equals the length and appends,
            // while index 3 is past the end and raises System.Exception.
            Assert.Equal(new[] { 1, 9, 2 }, system.list.insert(9, 1, list));
            Assert.Equal(new[] { 1, 2, 9 }, system.list.insert(9, 2, list));
            Assert.Throws<Exception>(() => system.list.insert(9, 3, list));
            Assert.Equal("Hello", system.text.capitalize("hELLO"));
        }

        [Fact]
        public void LicenseIsNotValidWithoutItsRegistryState()
        {
            Assert.False(license.is_valid());
        }

        [Fact]
        public void DropboxFindsInfoJsonAndTheAccountFolders()
        {
            string home = Path.Combine(Path.GetTempPath(), "fsaddin-home-" + Guid.NewGuid().ToString("N"));
            string local = Path.Combine(home, "local");
            Directory.CreateDirectory(Path.Combine(home, "roaming"));
            Directory.CreateDirectory(Path.Combine(local, "Dropbox"));
            string info = Path.Combine(local, "Dropbox", "info.json");
            File.WriteAllText(info, "{\"personal\": {\"path\": \"/home/me/Dropbox\"}}");
            // The XDG variables point the lookup at the temp home. Only local holds a Dropbox
            // folder, and the account path comes from the personal entry of info.json.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(home, "roaming"));
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", local);

            Assert.Equal(info, dropbox.js_dropbox);
            Assert.Equal(new[] { "/home/me/Dropbox" }, DropboxInfo.AccountPaths);
        }
    }
}
