/*
 * Tests what contentInfo reads from a script's text, what commandinfo derives from the script's
 * path and project, and the manifest text that tAddInXml writes.
 */
using System;
using System.IO;
using Xunit;

namespace FsScriptAddIn.Tests
{
    public class ScriptInfoTests
    {
        [Fact]
        public void ContentAndCommandInfoNameAScriptInItsFolder()
        {
            var sln = new Solution("Infos");
            // The commented namespace line is skipped, so My-Walls is read. Its hyphen becomes an
            // underscore in ClassDllName, and Walls.Tools splits at the dot into panel Walls and
            // pulldown Tools.
            string path = sln.Write("Walls.Tools/Measure.fs", "// namespace Commented\n" + Solution.Command("My-Walls", "Measure", "()"));
            var content = new Loading.contentInfo(path);
            var command = new Loading.commandinfo(new Project.Root("now", sln.Cmd), path, sln.Cmd);

            Assert.Equal("My-Walls", content.name_nspace);
            Assert.Equal("Measure", content.name_type);
            Assert.Equal("My-Walls.Measure", content.fullname);
            Assert.Equal("My_Walls_Measure", command.ClassDllName);
            Assert.Equal(Tuple.Create("Walls", "Tools"), command.strucure);
            Assert.Equal(Path.Combine(sln.Dir, "dll"), command.dirdll);
        }

        [Fact]
        public void AScriptWithoutTheTransactionAttributeHasNoCommandType()
        {
            var sln = new Solution("Plain");
            // Without the TransactionAttribute, opt_type is None (null from C#) and
            // CommandInfoPredicate rejects the script.
            string path = sln.Write("Walls/Helper.fs", "namespace Walls\n\ntype Helper() =\n    member x.Value = 1\n");
            var content = new Loading.contentInfo(path);

            Assert.Equal("Walls", content.name_nspace);
            Assert.Null(content.opt_type);
            Assert.False(ask2Load.CommandInfoPredicate.Instance.Invoke(new Loading.commandinfo(new Project.Root("now", sln.Cmd), path, sln.Cmd)));
        }

        [Fact]
        public void TAddInXmlNamesTheCommandAfterTheLastPartOfItsClass()
        {
            // Text comes from the last dotted part of the class, Solo_Kept. The Assembly,
            // FullClassName and Text elements are the ones the stub LoadAddIn reads back.
            string xml = loadAddIn.tAddInXml("/sln/dll/typ_all_x.dll", "TYB.TYR.DLL.Solo_Kept", "guid-1");
            Assert.Contains("<Assembly>/sln/dll/typ_all_x.dll</Assembly>", xml);
            Assert.Contains("<FullClassName>TYB.TYR.DLL.Solo_Kept</FullClassName>", xml);
            Assert.Contains("<AddInId>guid-1</AddInId>", xml);
            Assert.Contains("<Text>Standalone Add-In: Solo_Kept</Text>", xml);
        }
    }
}
