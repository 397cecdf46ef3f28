using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using Microsoft.FSharp.Core;
using App.Assemblies;

namespace App.Assemblies
{
    /// <summary>
    /// Holds the trial flag, computed once per AppDomain by the static constructor. IsTrialActive
    /// is readonly, but StartDate and UsageCount can be written from other code after
    /// initialization.
    /// </summary>
    internal static class TrialState
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly bool IsTrialActive;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static DateTime StartDate;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static int UsageCount;

        static TrialState()
        {
            DateTime dateTime = DateTime.Now;
            // StartDate is assigned from the same static initializer, so the 30-day window is
            // measured from the moment this type is first touched in the process.
            DateTime dt = StartDate = DateTime.Today;
            // The cutoff is midnight at the start of the thirtieth day after StartDate. For a
            // StartDate of the 1st at 00:00, the cutoff is the 31st at 00:00.
            DateTime dateTime2 = dt.AddDays(30.0);
            // The comparison is strict, so a clock reading exactly equal to the cutoff counts as
            // outside the trial. DateTime.Now is read before DateTime.Today, so both come from
            // nearly the same instant.
            IsTrialActive = ( DateTime.Compare(dateTime, dateTime2) < 0 );
        }
    }
}

[CompilationMapping(SourceConstructFlags.Module)]
public static class basecode
{
    [CompilationMapping(SourceConstructFlags.Value)]
    public static FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>> common
    {
        get
        {
            return CommandTemplates.FormatHelperSource;
        }
    }

    [CompilationMapping(SourceConstructFlags.Value)]
    internal static FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>> HelperSourceTemplate
    {
        get
        {
            return CommandTemplates.HelperSourceTemplate;
        }
    }

    [CompilationMapping(SourceConstructFlags.Value)]
    public static FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>> unique
    {
        get
        {
            return CommandTemplates.FormatWrapperSource;
        }
    }

    [CompilationMapping(SourceConstructFlags.Value)]
    internal static FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>> CommandWrapperTemplate
    {
        get
        {
            return CommandTemplates.CommandWrapperTemplate;
        }
    }

    /// <summary>
    /// Forwards the last string argument unchanged. Instances are only created by
    /// CurriedStringClosure.
    /// </summary>
    [Serializable]
    internal sealed class StringClosure : FSharpFunc<string, string>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<string, string> Inner;
        [DebuggerNonUserCode]
        internal StringClosure(FSharpFunc<string, string> inner)
        {
            this.Inner = inner;
        }

        public override string Invoke(string arg30)
        {
            return Inner.Invoke(arg30);
        }
    }

    [Serializable]
    internal sealed class CurriedStringClosure : FSharpFunc<string, FSharpFunc<string, string>>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<string, FSharpFunc<string, string>> Inner;
        [DebuggerNonUserCode]
        internal CurriedStringClosure(FSharpFunc<string, FSharpFunc<string, string>> inner)
        {
            this.Inner = inner;
        }

        public override FSharpFunc<string, string> Invoke(string arg20)
        {
            FSharpFunc<string, string> fSharpFunc = Inner.Invoke(arg20);
            return new StringClosure(fSharpFunc);
        }
    }

    [Serializable]
    internal sealed class HelperSourceStart : FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>
    {
        /// <summary>
        /// The class is stateless, so a single shared instance is enough.
        /// </summary>
        internal static readonly HelperSourceStart Instance = new HelperSourceStart();

        [DebuggerNonUserCode]
        internal HelperSourceStart()
        {
        }

        /// <summary>
        /// Partial application of the three-argument joiner. Each stage wraps the remaining
        /// function in a new closure, so each call allocates one object per supplied argument.
        /// </summary>
        public override FSharpFunc<string, FSharpFunc<string, string>> Invoke(string arg10)
        {
            // HelperSourceTemplate is re-read on every call rather than cached, so each application
            // goes through the property getter.
            FSharpFunc<string, FSharpFunc<string, string>> fSharpFunc = basecode.HelperSourceTemplate.Invoke(arg10);
            return new CurriedStringClosure(fSharpFunc);
        }
    }

    /// <summary>
    /// Final stage of the four-argument chain, created only by CurriedStringClosureTwo.
    /// </summary>
    [Serializable]
    internal sealed class StringClosureTwo : FSharpFunc<string, string>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<string, string> Inner;
        [DebuggerNonUserCode]
        internal StringClosureTwo(FSharpFunc<string, string> inner)
        {
            this.Inner = inner;
        }

        public override string Invoke(string arg40)
        {
            return Inner.Invoke(arg40);
        }
    }

    [Serializable]
    internal sealed class CurriedStringClosureTwo : FSharpFunc<string, FSharpFunc<string, string>>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<string, FSharpFunc<string, string>> Inner;
        [DebuggerNonUserCode]
        internal CurriedStringClosureTwo(FSharpFunc<string, FSharpFunc<string, string>> inner)
        {
            this.Inner = inner;
        }

        public override FSharpFunc<string, string> Invoke(string arg30)
        {
            FSharpFunc<string, string> fSharpFunc = Inner.Invoke(arg30);
            return new StringClosureTwo(fSharpFunc);
        }
    }

    [Serializable]
    internal sealed class CommandWrapperStep : FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>> Inner;
        [DebuggerNonUserCode]
        internal CommandWrapperStep(FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>> inner)
        {
            this.Inner = inner;
        }

        public override FSharpFunc<string, FSharpFunc<string, string>> Invoke(string arg20)
        {
            FSharpFunc<string, FSharpFunc<string, string>> fSharpFunc = Inner.Invoke(arg20);
            return new CurriedStringClosureTwo(fSharpFunc);
        }
    }

    [Serializable]
    internal sealed class CommandWrapperStart : FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>>>
    {
        /// <summary>
        /// Stateless entry point for the four-argument CommandWrapperTemplate. Like
        /// HelperSourceStart, it is shared through Instance.
        /// </summary>
        internal static readonly CommandWrapperStart Instance = new CommandWrapperStart();

        [DebuggerNonUserCode]
        internal CommandWrapperStart()
        {
        }

        public override FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>> Invoke(string arg10)
        {
            // Each step passes the argument straight to the wrapped function and wraps the result.
            // Arguments are therefore applied in order and none are dropped or reordered.
            FSharpFunc<string, FSharpFunc<string, FSharpFunc<string, string>>> fSharpFunc = basecode.CommandWrapperTemplate.Invoke(arg10);
            return new CommandWrapperStep(fSharpFunc);
        }
    }
}
