// Stand-in for the Windows folder dialog (Microsoft.WindowsAPICodePack), which no registry serves:
// ShowDialog asks for the folder on the console, and an empty answer is Cancel.
using System;

namespace Microsoft.WindowsAPICodePack.Dialogs
{
    public enum CommonFileDialogResult { None, Ok, Cancel }

    public class CommonOpenFileDialog
    {
        public bool IsFolderPicker { get; set; }

        public bool ShowPlacesList { get; set; }

        public string InitialDirectory { get; set; }

        public string FileName { get; private set; }

        public CommonFileDialogResult ShowDialog()
        {
            Console.Write("Folder (start: " + InitialDirectory + "): ");
            string answer = Console.ReadLine();
            if (string.IsNullOrWhiteSpace(answer))
                return CommonFileDialogResult.Cancel;
            FileName = answer.Trim();
            return CommonFileDialogResult.Ok;
        }
    }
}
