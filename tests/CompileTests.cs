/*
 * Tests the build of one source into the project's dll and the lookup of the .NET Framework folder
 * that Project.Root does.
 */
using System;
using System.IO;
using Xunit;

namespace FsScriptAddIn.Tests
{
    public class CompileTests
    {
        [Fact]
        public void CompilationAllOfBuildsTheSourceBesideTheCommandFolder()
        {
            var sln = new Solution("Compiles");
            var root = new Project.Root("compile-" + Guid.NewGuid().ToString("N"), sln.Cmd);

            // This is a one-module source in the TYB.TYR.DLL namespace. An empty Item1 and an
            // Item2 of 0 are what a build without errors returns, and the dll lands in dll/ beside
            // cmd/, named after root.Label.
            var result = compileType.compilationAllOf(root, "namespace TYB.TYR.DLL\n\nmodule M =\n    let answer = 42\n");

            Assert.Empty(result.Item1);
            Assert.Equal(0, result.Item2);
            Assert.True(File.Exists(Path.Combine(sln.Dir, "dll", $"typ_all_{root.Label}.dll")));
        }

        [Fact]
        public void DirdotnetIsTheNewestVersionFolderOfFramework64()
        {
            string windir = Environment.GetEnvironmentVariable("windir");
            string fake = Path.Combine(Path.GetTempPath(), "fsaddin-win-" + Guid.NewGuid().ToString("N"));
            // Config is not a version, and v9.9 sits under the 32-bit Framework folder. So the
            // expected pick is v4.0.30319, the higher of the two Framework64 versions.
            foreach (string v in new[] { "v2.0.50727", "v4.0.30319", "Config" })
                Directory.CreateDirectory(Path.Combine(fake, "Microsoft.NET", "Framework64", v));
            Directory.CreateDirectory(Path.Combine(fake, "Microsoft.NET", "Framework", "v9.9"));
            Environment.SetEnvironmentVariable("windir", fake);
            try
            {
                Assert.Equal(Path.Combine(fake, "Microsoft.NET", "Framework64", "v4.0.30319"), new Project.Root("now", fake).dirdotnet);
            }
            finally
            {
                Environment.SetEnvironmentVariable("windir", windir);
            }
        }
    }
}
