/*
 * Builds a window whose content is a scroll viewer wrapping a vertical stack panel, and exposes
 * both through getters guarded by initDepth.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.FSharp.Core;

[CompilationMapping(SourceConstructFlags.Module)]
public static partial class WindowUi
{
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public class BasicWindow : Window
    {
        internal ScrollViewer scrollViewer;
        internal StackPanel mainPanel;
        internal int initDepth;

        public BasicWindow()
        {
            this.mainPanel = new StackPanel();
            this.scrollViewer = new ScrollViewer { Content = this.mainPanel };
            this.Content = this.scrollViewer;
            // Set last, so the guarded getters below accept calls only after every control has
            // been created and attached.
            this.initDepth = 1;
        }

        public StackPanel panel
        {
            get
            {
                // FailInit raises an error when the object is read before its constructor has
                // finished.
                if (initDepth < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();
                return mainPanel;
            }
        }

        public ScrollViewer scroll
        {
            get
            {
                if (initDepth < 1) LanguagePrimitives.IntrinsicFunctions.FailInit();
                return scrollViewer;
            }
        }
    }
}
