// Stand-in for the Java side of Xamarin.Android (Mono.Android): Java.Lang.Object and the few Java.Lang, Java.Util and
// Java.IO classes the app calls, as plain .NET objects.
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace Java.Lang
{
    /// <summary>Base of every "Java" object. Here it is a plain .NET object; Dispose does nothing.</summary>
    public class Object : IDisposable
    {
        public Object() { }
        public void Dispose() { Dispose(true); }
        protected virtual void Dispose(bool disposing) { }

        /// <summary>Wraps an array so it can travel as one Java object (filter results).</summary>
        public static Object FromArray<T>(T[] value) => new JavaArray(value.Cast<object>().ToArray());

        public T[] ToArray<T>() => this is JavaArray a ? a.Items.Cast<T>().ToArray() : new T[0];

        public static implicit operator Object(string value) => value == null ? null : new String(value);
        public static implicit operator Object(int value) => new Boxed(value);
        public static implicit operator Object(long value) => new Boxed(value);
        public static implicit operator Object(bool value) => new Boxed(value);

        /// <summary>Wraps a .NET value the way Java APIs return it (a string becomes a Java.Lang.String).</summary>
        internal static Object Wrap(object value) => value as Object ?? (value is string s ? new String(s) : value == null ? null : new Boxed(value));
    }

    internal class JavaArray : Object
    {
        public readonly object[] Items;
        public JavaArray(object[] items) { Items = items; }
    }

    internal class Boxed : Object
    {
        public readonly object Value;
        public Boxed(object value) { Value = value; }
        public override string ToString() => Value?.ToString();
    }

    public interface ICharSequence : IDisposable
    {
    }

    public sealed class String : Object, ICharSequence
    {
        private readonly string _value;
        public String(string value) { _value = value ?? ""; }
        public override string ToString() => _value;
    }

    public class Throwable : System.Exception
    {
        public Throwable() { }
        public Throwable(string message) : base(message) { }
    }

    public class Thread : Object
    {
        public interface IUncaughtExceptionHandler
        {
            void UncaughtException(Thread thread, Throwable ex);
        }

        /// <summary>Kept as Java keeps it; no Java thread exists here to report to it.</summary>
        public static IUncaughtExceptionHandler DefaultUncaughtExceptionHandler { get; set; }
    }
}

namespace Java.Util
{
    public class Locale : Java.Lang.Object
    {
        private static Locale _default = new Locale("en", "US");

        public Locale(string language) : this(language, "") { }

        public Locale(string language, string country)
        {
            Language = (language ?? "").ToLowerInvariant();
            Country = (country ?? "").ToUpperInvariant();
        }

        public string Language { get; }
        public string Country { get; }

        public static Locale Default
        {
            get => _default;
            set => _default = value ?? _default;
        }

        public override string ToString() => Country.Length > 0 ? Language + "_" + Country : Language;
    }
}

namespace Java.Util.Regex
{
    /// <summary>A Java regular expression; Matcher(...).Matches() is true when the whole input matches.</summary>
    public sealed class Pattern : Java.Lang.Object
    {
        private readonly System.Text.RegularExpressions.Regex _regex;
        public Pattern(string pattern) { _regex = new System.Text.RegularExpressions.Regex("^(?:" + pattern + ")$"); }
        public Matcher Matcher(string input) => new Matcher(_regex.IsMatch(input ?? ""));
    }

    public sealed class Matcher : Java.Lang.Object
    {
        private readonly bool _matches;
        internal Matcher(bool matches) { _matches = matches; }
        public bool Matches() => _matches;
    }
}

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public File(string path) { AbsolutePath = System.IO.Path.GetFullPath(path); }
        public string AbsolutePath { get; }
        public string Path => AbsolutePath;
        public string Name => System.IO.Path.GetFileName(AbsolutePath);
        public bool Exists() => System.IO.File.Exists(AbsolutePath) || System.IO.Directory.Exists(AbsolutePath);
    }
}
