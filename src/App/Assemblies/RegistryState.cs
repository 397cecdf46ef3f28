using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.Win32;
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Windows;

namespace App.Assemblies
{
    /// <summary>
    /// Static holder of process-wide state; every field here is shared by all callers in the
    /// add-in.
    /// </summary>
    internal static class RegistryState
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly RegistryKey Key;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly string KeyPath;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly object CachedValue;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly object ReadValue;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly object StateValue;

        /// <summary>
        /// A static readonly DateTime that is never assigned keeps DateTime.MinValue, and an object
        /// field keeps null, so readers must handle both defaults.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly DateTime StartTime;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly object PendingValue;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly object FallbackValue;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly DateTime EndTime;

        /// <summary>
        /// LastUpdated and Flag are the only writable fields; assignments from several threads are
        /// not synchronized here.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static DateTime LastUpdated;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static int Flag;
    }
}
