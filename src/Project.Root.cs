/*
 * Root pairs a label with a base directory path and gives it value semantics. Equality, ordering
 * and hashing use only those two strings, so instances can be sorted or used as keys. The
 * structural-interface overloads ignore the comparer passed in and call the plain members.
 */
using System;
using System.Collections;

public static partial class Project
{
    public sealed partial class Root : IEquatable<Root>, IStructuralEquatable, IComparable<Root>, IComparable, IStructuralComparable
    {
        internal string labelText;
        internal string directoryPath;

        public Root(string now, string dircmd)
        {
            labelText = now;
            directoryPath = dircmd;
        }

        public string Label
        {
            get
            {
                return labelText;
            }
        }

        public string BaseDirectory
        {
            get
            {
                return directoryPath;
            }
        }

        /// <summary>
        /// Orders by label first and then by directory path, both with ordinal comparison. A null
        /// argument sorts before this instance.
        /// </summary>
        public int CompareTo(Root obj)
        {
            if (obj == null)
            {
                return 1;
            }
            int result = string.CompareOrdinal(labelText, obj.labelText);
            if (result != 0)
            {
                return result;
            }
            return string.CompareOrdinal(directoryPath, obj.directoryPath);
        }

        public int CompareTo(object obj)
        {
            // A non-Root argument makes the cast throw InvalidCastException, and a null argument
            // falls through to the null case above.
            return CompareTo((Root)obj);
        }

        public bool Equals(Root obj)
        {
            if (obj == null)
            {
                return false;
            }
            return string.Equals(labelText, obj.labelText) && string.Equals(directoryPath, obj.directoryPath);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as Root);
        }

        public int CompareTo(object obj, IComparer comp)
        {
            return CompareTo((Root)obj);
        }

        public bool Equals(object obj, IEqualityComparer comp)
        {
            return Equals(obj as Root);
        }

        public int GetHashCode(IEqualityComparer comp)
        {
            return GetHashCode();
        }

        public override int GetHashCode()
        {
            int hash = 0;
            int pathHash = directoryPath == null ? 0 : directoryPath.GetHashCode();
            // Mixes in the path hash first and the label hash second, each time adding a fixed
            // constant and shifted copies of the running value. For the first step the running
            // value is 0, so hash becomes the constant plus pathHash. A null field contributes 0.
            hash = -1640531527 + (pathHash + ((hash << 6) + (hash >> 2)));
            int labelHash = labelText == null ? 0 : labelText.GetHashCode();
            hash = -1640531527 + (labelHash + ((hash << 6) + (hash >> 2)));
            return hash;
        }
    }
}
