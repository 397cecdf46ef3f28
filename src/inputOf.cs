/*
 * Builds a form window holding a label and a text box for each given key, and keeps the key and
 * box pairs so callers can read entered values by key.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using System;
using System.Windows;
using System.Windows.Controls;

public static partial class WindowUi
{
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public class inputOf
    {
        internal FSharpList<Tuple<object, TextBox>> ipts;

        internal BasicWindow formWindow;

        /// <summary>
        /// One label and one TextBox under it for each key, in the order of keys.
        /// </summary>
        public inputOf(FSharpList<object> keys)
        {
            this.formWindow = new BasicWindow();
            // The mapping adds controls to the panel as a side effect, so the on-screen order
            // matches the order of keys; an empty list gives an empty window.
            this.ipts = ListModule.Map<object, Tuple<object, TextBox>>(
                FSharpFunc<object, Tuple<object, TextBox>>.FromConverter(key =>
                {
                    TextBox box = new TextBox();
                    this.formWindow.panel.Children.Add(new Label { Content = key });
                    this.formWindow.panel.Children.Add(box);
                    return new Tuple<object, TextBox>(key, box);
                }),
                keys);
        }


        public BasicWindow window => formWindow;

        public FSharpList<Tuple<object, TextBox>> inputs => ipts;
    }
}
