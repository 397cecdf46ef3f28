/*
 * Tests the CSV of standalone commands: addeds lists them for a Project.Root, and writeCsv and
 * readCsv keep a date, class name and guid on each row.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace FsScriptAddIn.Tests
{
    public class CsvTests
    {
        [Fact]
        public void AddedsKeepsTheGuidsOfStandaloneClassesAcrossRuns()
        {
            var sln = new Solution("Csvs");
            string gone = sln.Write("standalone/Old.fs", Solution.Command("Solo", "Old", "()"));
            sln.Write("standalone/Kept.fs", Solution.Command("Solo", "Kept", "()"));
            sln.Write("Walls/NotStandalone.fs", Solution.Command("Walls", "NotStandalone", "()"));
            var first = new Project.Root("day1", sln.Cmd);
            // Only scripts under a standalone folder are listed, so Walls/NotStandalone is left
            // out.
            Csv.writeCsv(Csv.GetCsvPath(first), Csv.addeds(first));
            var written = Csv.readCsv(Csv.GetCsvPath(first)).Value.ToList();
            Assert.Equal(new[] { "TYB.TYR.DLL.Solo_Kept", "TYB.TYR.DLL.Solo_Old" }, written.Select(a => a.classname).OrderBy(c => c));

            File.Delete(gone);
            // Once Old is deleted, a folder named standalone.x64 still counts as standalone. Kept
            // must keep the guid that the first CSV gave it, while every row takes day2, the new
            // root's label, as its date.
            sln.Write("standalone.x64/New.fs", Solution.Command("Solo", "New", "()"));
            var second = new Project.Root("day2", sln.Cmd);
            Csv.writeCsv(Csv.GetCsvPath(second), Csv.addeds(second));

            var again = Csv.readCsv(Csv.GetCsvPath(second)).Value.ToList();
            Assert.Equal(new[] { "TYB.TYR.DLL.Solo_Kept", "TYB.TYR.DLL.Solo_New" }, again.Select(a => a.classname));
            Assert.Equal(written.Single(a => a.classname.EndsWith("Kept")).guid, again[0].guid);
            Assert.All(again, a => Assert.Equal("day2", a.date));
        }

        [Fact]
        public void ReadCsvRefusesAnotherHeaderOrAShortRow()
        {
            string path = Path.GetTempFileName();
            // The header must read date;classname;guid and a row needs three fields. Anything else
            // makes readCsv give None, which C# sees as null.
            File.WriteAllText(path, "date;class;guid\nd;c;g");
            Assert.Null(Csv.readCsv(path));
            File.WriteAllText(path, "date;classname;guid\nd;c");
            Assert.Null(Csv.readCsv(path));
            File.WriteAllText(path, "date;classname;guid\nd;c;g");
            Assert.Equal("g", Csv.readCsv(path).Value.Single().guid);
        }
    }
}
