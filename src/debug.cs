/*
 * Keeps a log window for one source name: setting msg stores the text and fires msgUpdate, whose
 * handler appends that text as a new TextBlock to the window's scrolling panel. info builds a
 * location mark from the name and a line number and goes through msg, so each call adds one line.
 * The window is created here but not shown.
 */
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using System;
using System.Windows;
using System.Windows.Controls;

public static partial class WindowUi
{
    [Serializable]
    [CompilationMapping(SourceConstructFlags.ObjectType)]
    public class debug
    {
        internal string fname;

        internal string _mark;

        internal string _msg;

        internal FSharpEvent<Unit> msgUpdate;

        internal Window hostWindow;

        internal StackPanel logPanel;

        /// <summary>
        /// Builds the log window; each new msg is added to its panel as one line.
        /// </summary>
        public debug(FSharpOption<string> fname)
        {
            // An omitted name becomes the empty string, which also serves as the window title and
            // as the mark prefix.
            this.fname = OptionModule.DefaultValue("", fname);
            this.msgUpdate = new FSharpEvent<Unit>();
            this.logPanel = new StackPanel();
            this.hostWindow = new Window
            {
                Title = this.fname,
                Width = 800.0,
                Height = 400.0,
                Content = new ScrollViewer { Content = this.logPanel }
            };
            // The handler reads msg when the event fires, so it shows the value the setter has
            // just stored.
            this.updateMsg.AddHandler((sender, unit) => this.logPanel.Children.Add(new TextBlock { Text = this.msg }));
        }

        public Window window => hostWindow;

        public IEvent<FSharpHandler<Unit>, Unit> updateMsg => msgUpdate.Publish;

        public int trace([OptionalArgument] FSharpOption<int> line)
        {
            return line.Value;
        }

        /// <summary>
        /// Sets msg to the text marked with the source file and the line.
        /// </summary>
        public void info(string text, [OptionalArgument] FSharpOption<int> line)
        {
            this._mark = PrintfModule.PrintFormatToStringThen<FSharpFunc<string, FSharpFunc<int, string>>>(
                new PrintfFormat<FSharpFunc<string, FSharpFunc<int, string>>, Unit, string, string, Tuple<string, int>>("%s(%d)"))
                .Invoke(this.fname).Invoke(this.trace(line));
            this.msg = this._mark + ": " + text;
        }

        /// <summary>
        /// メッセージを保持し、更新を通知する
        /// </summary>
        public string msg
        {
            get => _msg; // 現在のメッセージを返す
            set // メッセージを更新する
            {
                this._msg = value;
                msgUpdate.Trigger(null); // 更新をトリガーする
            }
        }
    }
}
