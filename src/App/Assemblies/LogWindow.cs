/*
 * Exposes one shared WindowUi.debug instance, built by the static constructor before the class is
 * first used.
 */
using System.Diagnostics;
using Microsoft.FSharp.Core;

namespace App.Assemblies
{
    internal static class LogWindow
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly WindowUi.debug Log;

        static LogWindow()
        {
            // The path is wrapped with FSharpOption.Some, so the constructor receives a present
            // value rather than None.
            Log = new WindowUi.debug(FSharpOption<string>.Some(@"C:\Users\devuser\Dropbox\GitHub\torsaVo\sellaRia\lib\compileOne.fs"));
        }
    }
}
