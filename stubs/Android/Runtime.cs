// Stand-in for the small parts of Mono.Android the app calls: Android.Runtime (JNI handles, the unhandled-exception
// event), the framework's Android.Resource ids, Android.Util, Android.Text and Android.Accounts.
using System;
using System.Collections.Generic;
using System.Net;
using System.Text.RegularExpressions;
using Java.Lang;

namespace Android.Runtime
{
    public enum JniHandleOwnership { DoNotTransfer = 0, TransferLocalRef = 1, TransferGlobalRef = 2 }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute { }

    public static class ResourceIdManager
    {
        /// <summary>Android re-numbers library resource ids here; the stand-in keeps the ids as compiled.</summary>
        public static void UpdateIdValues() { }
    }

    public class RaiseThrowableEventArgs : EventArgs
    {
        public RaiseThrowableEventArgs(System.Exception e) { Exception = e; }
        public System.Exception Exception { get; }
        public bool Handled { get; set; }
    }

    public static class AndroidEnvironment
    {
        /// <summary>Raised with an exception that escaped the app's code on the UI thread.</summary>
        public static event EventHandler<RaiseThrowableEventArgs> UnhandledExceptionRaiser;

        internal static void Raise(System.Exception e) => UnhandledExceptionRaiser?.Invoke(null, new RaiseThrowableEventArgs(e));
    }

    public static class Extensions
    {
        public static T JavaCast<T>(this Java.Lang.Object instance) where T : class => (T)(object)instance;
    }
}

namespace Android
{
    /// <summary>The framework's resource ids (android.R).</summary>
    public sealed class Resource
    {
        public sealed class Id
        {
            public const int Content = 0x01020002;
            public const int Text1 = 0x01020014;
            public const int Text2 = 0x01020015;
            public const int Home = 0x0102002c;
        }

        public sealed class Drawable
        {
            public const int IcMenuCloseClearCancel = 0x01080038;
        }
    }
}

namespace Android.Accounts
{
    public class Account : Java.Lang.Object
    {
        public Account(string name, string type) { Name = name; Type = type; }
        public string Name { get; }
        public string Type { get; }
    }
}

namespace Android.Util
{
    public interface IAttributeSet
    {
        string GetAttributeValue(string namespaceUri, string name);
    }

    public enum ComplexUnitType { Px = 0, Dip = 1, Sp = 2 }

    /// <summary>The patterns of android.util.Patterns.</summary>
    public static class Patterns
    {
        public static readonly Java.Util.Regex.Pattern EmailAddress = new Java.Util.Regex.Pattern(
            @"[a-zA-Z0-9\+\._%\-]{1,256}@[a-zA-Z0-9][a-zA-Z0-9\-]{0,64}(\.[a-zA-Z0-9][a-zA-Z0-9\-]{0,25})+");

        /// <summary>A web address with or without scheme: a host with a top-level domain or an IPv4 address, an optional
        /// port, path, query and fragment.</summary>
        public static readonly Java.Util.Regex.Pattern WebUrl = new Java.Util.Regex.Pattern(
            @"((?i:https?|rtsp)://([^\s/@:]+(:[^\s/@]*)?@)?)?(([a-zA-Z0-9]([a-zA-Z0-9\-]{0,61}[a-zA-Z0-9])?\.)+[a-zA-Z]{2,63}|(\d{1,3}\.){3}\d{1,3})(:\d{1,5})?([/?#]\S*)?");
    }
}

namespace Android.Text
{
    public interface ISpanned : ICharSequence { }
    public interface IEditable : ICharSequence { }

    internal sealed class PlainText : Java.Lang.Object, ISpanned, IEditable
    {
        private readonly string _text;
        public PlainText(string text) { _text = text ?? ""; }
        public override string ToString() => _text;
    }

    public static class Html
    {
        /// <summary>The text of an HTML fragment: tags dropped, &lt;br&gt; and paragraphs as line breaks, entities decoded.</summary>
        public static ISpanned FromHtml(string source)
        {
            var text = Regex.Replace(source ?? "", @"<br\s*/?>|</p>", "\n", RegexOptions.IgnoreCase);
            return new PlainText(WebUtility.HtmlDecode(Regex.Replace(text, "<[^>]+>", "")).Trim());
        }
    }

    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(IEnumerable<char> text, int start, int beforeCount, int afterCount)
        {
            Text = text; Start = start; BeforeCount = beforeCount; AfterCount = afterCount;
        }
        public IEnumerable<char> Text { get; }
        public int Start { get; }
        public int BeforeCount { get; }
        public int AfterCount { get; }
    }

    public class AfterTextChangedEventArgs : EventArgs
    {
        public AfterTextChangedEventArgs(IEditable editable) { Editable = editable; }
        public IEditable Editable { get; }
    }

    public class TextPaint : Java.Lang.Object
    {
        public bool UnderlineText { get; set; }
    }
}

namespace Android.Text.Style
{
    public abstract class ClickableSpan : Java.Lang.Object
    {
        public abstract void OnClick(Android.Views.View widget);
        public virtual void UpdateDrawState(Android.Text.TextPaint ds) { ds.UnderlineText = true; }
    }
}

namespace Android.Text.Method
{
    /// <summary>Makes links in a text view follow taps; the stand-in's text views take it and keep no spans.</summary>
    public class LinkMovementMethod : Java.Lang.Object
    {
        public static LinkMovementMethod Instance { get; } = new LinkMovementMethod();
    }
}
