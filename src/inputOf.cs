using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using System;
using System.Windows;
using System.Windows.Controls;

public static partial class WindowUi
{
    /// <summary>
    /// Holds a form window and its inputs, each pairing a key object with the TextBox that gives
    /// its value.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public class inputOf
    {
        internal FSharpList<Tuple<object, TextBox>> ipts;

        internal BasicWindow formWindow;

        public BasicWindow window => formWindow;

        public FSharpList<Tuple<object, TextBox>> inputs => ipts;
    }
}
