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

        public Window window => hostWindow;

        public IEvent<FSharpHandler<Unit>, Unit> updateMsg => msgUpdate.Publish;

        /// <summary>
        /// Returns the value of line; with the optional argument omitted, Value on the empty option
        /// throws.
        /// </summary>
        public int trace([OptionalArgument] FSharpOption<int> line)
        {
            return line.Value;
        }

        /// <summary>
        /// メッセージを保持し、更新を通知する
        /// </summary>
        public string msg
        {
            get => _msg; // 現在のメッセージを返す
            // Every assignment fires updateMsg, even when the new text equals the old one.
            set // メッセージを更新する
            {
                this._msg = value;
                // Store first, then trigger, so listeners reading msg see the new text.
                msgUpdate.Trigger(null); // 更新をトリガーする
            }
        }
    }
}
