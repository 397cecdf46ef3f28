/*
 * Wraps an exact name check for the "RevitAPI" assembly as an F# function value, so F# code can
 * use it as a predicate over AssemblyName.
 */
using System;
using System.Reflection;
using Microsoft.FSharp.Core;

namespace App.Assemblies
{
    internal static class AssemblyFilters
    {
        [Serializable]
        internal sealed class RevitApiAssemblyFilter : FSharpFunc<AssemblyName, bool>
        {
            internal static readonly RevitApiAssemblyFilter Instance = new RevitApiAssemblyFilter();

            internal RevitApiAssemblyFilter()
            {
            }

            public override bool Invoke(AssemblyName assemblyName)
            {
                // The comparison is ordinal and case-sensitive, so "revitapi" gives false, and so
                // does a null Name.
                return string.Equals(assemblyName.Name, "RevitAPI");
            }
        }
    }
}
