/*
 * Defines addedin, an immutable record of three strings (date, classname and guid), with
 * field-by-field equality, ordering and hashing. Every comparison checks date first, then
 * classname, then guid, and treats the strings as ordinal and case-sensitive. The typed and
 * untyped Equals and CompareTo overloads run the same three-field checks. GetHashCode folds the
 * same three fields, so records that are equal under Equals also get equal hashes.
 */
using System;
using System.Collections;
using Microsoft.FSharp.Core;

public static partial class Csv
{
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class addedin : IEquatable<addedin>,
    IStructuralEquatable,
    IComparable<addedin>,
    IComparable,
    IStructuralComparable
    {
        /// <summary>
        /// These are set only by the constructor. The public properties below read them, and the
        /// comparison and hashing members go through those properties.
        /// </summary>
        internal string dateValue;
        internal string classNameValue;
        internal string guidValue;

        public string date => dateValue;
        public string classname => classNameValue;
        public string guid => guidValue;

        /// <summary>
        /// Stores the strings as given and accepts null or empty values. Ordinal comparison ranks a
        /// null field before any non-null one, and hashing counts a null field as 0.
        /// </summary>
        public addedin(string date, string classname, string guid)
        {
            this.dateValue = date;
            this.classNameValue = classname;
            this.guidValue = guid;
        }
        /// <summary>
        /// Formats with the F# %+A specifier, which prints the record's field names together with
        /// their values.
        /// </summary>
        public override string ToString() =>
            ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<addedin, string>>(
                new PrintfFormat<FSharpFunc<addedin, string>, Unit, string, string, addedin>("%+A")).Invoke(this);
        /// <summary>
        /// Returns the first non-zero string.CompareOrdinal result over date, classname and guid,
        /// so callers should rely only on its sign. Dates are compared as text: "10" sorts before
        /// "9" because '1' is below '9'. A null argument ranks below any record and returns 1.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public int CompareTo(addedin obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    int date_obj;
                    date_obj = string.CompareOrdinal(this.date, obj.date);
                    if (date_obj < 0)
                    {
                        return date_obj;
                    }
                    else if (date_obj > 0)
                    {
                        return date_obj;
                    }
                    else
                    {
                        int classname_obj;
                        classname_obj = string.CompareOrdinal(this.classname, obj.classname);
                        if (classname_obj < 0)
                        {
                            return classname_obj;
                        }
                        else if (classname_obj > 0)
                        {
                            return classname_obj;
                        }
                        else
                        {
                            return string.CompareOrdinal(this.guid, obj.guid);
                        }
                    }
                }
                else
                {
                    return 1;
                }
            }
            else if (obj != null)
            {
                return -1;
            }
            else
            {
                return 0;
            }
        }
        /// <summary>
        /// Casts and hands off to the typed CompareTo. Null becomes a null addedin and returns 1,
        /// while an object of another type makes the cast throw InvalidCastException.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public int CompareTo(object obj)
        {
            return this.CompareTo((addedin)obj);
        }
        /// <summary>
        /// Uses the same ordinal three-field order as CompareTo(addedin) and never consults the
        /// comparer argument. A non-addedin argument throws InvalidCastException at the cast.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public int CompareTo(object obj, System.Collections.IComparer comp)
        {
            addedin other;
            other = (addedin)obj;
            if (this != null)
            {
                if (other != null)
                {
                    int date_obj;
                    date_obj = string.CompareOrdinal(this.date, other.date);
                    if (date_obj < 0)
                    {
                        return date_obj;
                    }
                    else if (date_obj > 0)
                    {
                        return date_obj;
                    }
                    else
                    {
                        int classname_obj;
                        classname_obj = string.CompareOrdinal(this.classname, other.classname);
                        if (classname_obj < 0)
                        {
                            return classname_obj;
                        }
                        else if (classname_obj > 0)
                        {
                            return classname_obj;
                        }
                        else
                        {
                            return string.CompareOrdinal(this.guid, other.guid);
                        }
                    }
                }
                else
                {
                    return 1;
                }
            }
            else if (other != null)
            {
                return -1;
            }
            else
            {
                return 0;
            }
        }
        /// <summary>
        /// Folds the fields in the order guid, classname, date. Each step adds the field's string
        /// hash and the running value shifted left 6 plus shifted right 2, then adds the constant.
        /// The running value starts at 0, so the first step gives the constant plus the guid's
        /// hash. The comparer is ignored.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public int GetHashCode(System.Collections.IEqualityComparer comp)
        {
            if (this != null)
            {
                int hashCode;
                hashCode = 0;
                hashCode = -1640531527 + ((object.ReferenceEquals(this.guid,
                null) ? 0 : this.guid.GetHashCode()) + ((hashCode <<
                6) + (hashCode >>
                2)));
                hashCode = -1640531527 + ((object.ReferenceEquals(this.classname,
                null) ? 0 : this.classname.GetHashCode()) + ((hashCode <<
                6) + (hashCode >>
                2)));
                hashCode = -1640531527 + ((object.ReferenceEquals(this.date,
                null) ? 0 : this.date.GetHashCode()) + ((hashCode <<
                6) + (hashCode >>
                2)));
                return hashCode;
            }
            else
            {
                return 0;
            }
        }
        /// <summary>
        /// Passes F#'s generic equality comparer to the overload above. That overload ignores it,
        /// so both give the same value.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public override int GetHashCode()
        {
            return this.GetHashCode(LanguagePrimitives.GenericEqualityComparer);
        }
        /// <summary>
        /// True only when obj is an addedin whose three fields each match by case-sensitive
        /// string.Equals. The check stops at the first mismatch. Any other type, or null, gives
        /// false, and the comparer is never consulted.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public bool Equals(object obj, System.Collections.IEqualityComparer comp)
        {
            addedin other;
            if (this != null)
            {
                if (obj is addedin addedin2)
                {
                    other = addedin2;
                    if (string.Equals(this.date, other.date))
                    {
                        if (string.Equals(this.classname, other.classname))
                        {
                            return string.Equals(this.guid, other.guid);
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return obj == null;
            }
        }
        /// <summary>
        /// Typed equality with the same field order and rules as above. A null argument gives
        /// false.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public bool Equals(addedin obj)
        {
            if (this != null)
            {
                if (obj != null)
                {
                    if (string.Equals(this.date, obj.date))
                    {
                        if (string.Equals(this.classname, obj.classname))
                        {
                            return string.Equals(this.guid, obj.guid);
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return obj == null;
            }
        }
        /// <summary>
        /// The as cast turns null or another type into false instead of throwing, then the typed
        /// Equals decides.
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute]
        public override bool Equals(object obj)
        {
            addedin other;
            other = obj as addedin;
            if (other != null)
            {
                return this.Equals(other);
            }
            else
            {
                return false;
            }
        }
    }
}
