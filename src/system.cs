/*
 * Groups small helpers in nested static classes: timestamp strings, insertion into an F# list by
 * position, word capitalization, and a trial flag read from TrialState. CamelCaseSplitter and
 * UpperCaseTester are F# function objects. One tests the character of an (index, char) pair for
 * upper case, and the other turns a (start, end) pair into a capitalized slice of its string.
 */
using System;
using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using App.Assemblies;

public static class system
{
    internal sealed class CamelCaseSplitter : FSharpFunc<Tuple<int, int>, string>
    {
        public string camel;

        internal CamelCaseSplitter(string camel)
        {
            this.camel = camel;
        }

        public override string Invoke(Tuple<int, int> tupledArg)
        {
            int start = tupledArg.Item1;
            // The pair is read as start inclusive and end exclusive, clamped to the string. For
            // "fooBar", (3, 6) gives "Bar" and (-1, 3) gives "Foo", and an empty range gives "".
            int end = tupledArg.Item2 - 1;
            int from = start >= 0 ? start : 0;
            int to = end < camel.Length ? end : camel.Length - 1;
            int length = to - from + 1;
            string part = length <= 0 ? string.Empty : camel.Substring(from, length);
            return text.capitalize(part);
        }
    }

    internal sealed class UpperCaseTester : FSharpFunc<Tuple<int, char>, bool>
    {
        internal UpperCaseTester()
        {
        }

        public override bool Invoke(Tuple<int, char> tupledArg)
        {
            return char.IsUpper(tupledArg.Item2);
        }

        internal static readonly UpperCaseTester Instance = new UpperCaseTester();
    }

    public static class control
    {
        public static bool validation
        {
            get
            {
                return TrialState.IsTrialActive;
            }
        }

        internal static DateTime ValidationTimestamp
        {
            get
            {
                return TrialState.StartDate;
            }
            set
            {
                TrialState.StartDate = value;
            }
        }
    }

    public static class datetime
    {
        public static string t66_dt()
        {
            DateTime t = DateTime.Now;
            // Uses local time, and the two helpers differ only in the width of the year.
            return t.ToString("yyMMdd-HHmmss");
        }

        public static string t86_dt()
        {
            DateTime t = DateTime.Now;
            return t.ToString("yyyyMMdd-HHmmss");
        }
    }

    public static class list
    {
        public static FSharpList<T> insert<T>(T v, int i, FSharpList<T> l)
        {
            // Walks i nodes down the list and rebuilds each node it passes. For [a], i = 1 still
            // works because the empty tail is not null, giving [a; v]. Larger or negative i runs
            // off the end and throws.
            if (i == 0)
            {
                return FSharpList<T>.Cons(v, l);
            }
            else if (l.TailOrNull != null)
            {
                return FSharpList<T>.Cons(l.HeadOrDefault, insert(v, i - 1, l.TailOrNull));
            }
            else
                throw new Exception("index out of range");
        }
    }

    public static class text
    {
        public static string capitalize(string word)
        {
            // Lowercases the whole word and then uppercases only its first character, so "hELLO"
            // gives "Hello" and "" stays "".
            return string.Join("", word.ToLower().ToCharArray().ToList().Select((value_1, i) => i == 0 ? char.ToUpper(value_1) : value_1).Select((value) => value.ToString()));
        }
    }
}
