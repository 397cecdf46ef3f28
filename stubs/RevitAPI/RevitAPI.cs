// Stand-in for the host CAD program's API (RevitAPI.dll), which no registry serves. It is not the
// host: it holds only the types the add-in and its compiled scripts name.
using System;

namespace Autodesk.Revit.Attributes
{
    public enum RegenerationOption { Manual }

    public enum TransactionMode { Manual, ReadOnly }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class RegenerationAttribute : Attribute
    {
        public RegenerationAttribute(RegenerationOption option) { Option = option; }

        public RegenerationOption Option { get; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class TransactionAttribute : Attribute
    {
        public TransactionAttribute(TransactionMode mode) { Mode = mode; }

        public TransactionMode Mode { get; }
    }
}

namespace Autodesk.Revit.DB
{
    public class ElementSet
    {
    }
}

namespace Autodesk.Revit.ApplicationServices
{
    public class ControlledApplication
    {
        public ControlledApplication(string versionName) { VersionName = versionName; }

        public string VersionName { get; }
    }
}
