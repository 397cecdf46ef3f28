namespace Walls

open Autodesk.Revit.UI
open Autodesk.Revit.Attributes

[<Regeneration(RegenerationOption.Manual)>]
[<TransactionAttribute(TransactionMode.Manual)>]
type Hello() =
    interface IExternalCommand with
        override x.Execute(cdata, msg, elset) =
            TaskDialog.Show("Hello", "Hello from an F# script.") |> ignore
            Result.Succeeded
