// Stand-in for Mono.Android: Android.Text, Android.Webkit, Android.Runtime and the framework's Android.Resource ids.
using System;
using System.Text.RegularExpressions;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace Android
{
    public static class Resource
    {
        public static class Attribute
        {
            public const int TextAppearanceLargeInverse = 16842819;
        }
    }
}

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        // The app's ids are final here; there are no library ids to merge.
        public static void UpdateIdValues() { }
    }
}

namespace Android.Text
{
    [Flags]
    public enum InputTypes { Null = 0, ClassText = 1, ClassNumber = 2, ClassPhone = 3, ClassDatetime = 4, TextVariationPassword = 0x80, NumberFlagDecimal = 0x2000 }

    public interface IInputFilter
    {
        string Filter(string text);
    }

    public class InputFilterLengthFilter : IInputFilter
    {
        public InputFilterLengthFilter(int max) { Max = max; }
        public int Max { get; }
        /// <summary>
        /// The whole text is cut to Max here, while Android's LengthFilter trims only the inserted
        /// part so that the field's total length stays within Max.
        /// </summary>
        public string Filter(string text) => text.Length > Max ? text.Substring(0, Max) : text;
    }

    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(string text, int start, int beforeCount, int afterCount) { Text = text; Start = start; BeforeCount = beforeCount; AfterCount = afterCount; }
        public string Text { get; }
        public int Start { get; }
        public int BeforeCount { get; }
        public int AfterCount { get; }
    }
}

namespace Android.Text.Method
{
    public interface ITransformationMethod { }

    public class PasswordTransformationMethod : ITransformationMethod
    {
        public static PasswordTransformationMethod Instance { get; } = new PasswordTransformationMethod();
    }
}

namespace Android.Text.Util
{
    [Flags]
    public enum MatchOptions { WebUrls = 1, EmailAddresses = 2, PhoneNumbers = 4, MapAddresses = 8, All = 15 }

    public static class Linkify
    {
        static readonly Regex Web = new Regex(@"\b(https?://|www\.)\S+", RegexOptions.IgnoreCase);
        static readonly Regex Email = new Regex(@"\b[\w.+-]+@[\w-]+(\.[\w-]+)+\b");
        static readonly Regex Phone = new Regex(@"\+?\(?\d{3}\)?[\s.-]?\d{3}[\s.-]?\d{4}\b");

        // Returns whether the text holds a link of the asked kinds (Android underlines them).
        public static bool AddLinks(TextView text, MatchOptions mask)
        {
            string s = text.Text;
            // Nothing in the view changes here and MapAddresses is never tested, while Android's
            // Linkify also turns each match into a link span.
            return (mask.HasFlag(MatchOptions.WebUrls) && Web.IsMatch(s))
                || (mask.HasFlag(MatchOptions.EmailAddresses) && Email.IsMatch(s))
                || (mask.HasFlag(MatchOptions.PhoneNumbers) && Phone.IsMatch(s));
        }
    }
}

namespace Android.Webkit
{
    public class WebSettings
    {
        public bool BuiltInZoomControls { get; set; }
        public bool JavaScriptEnabled { get; set; }
        public bool SupportZoom { get; private set; } = true;
        public void SetSupportZoom(bool support) => SupportZoom = support;
    }

    public class WebViewClient
    {
    }

    public class WebView : ViewGroup
    {
        public WebView(Context context) : base(context) { }
        public WebSettings Settings { get; } = new WebSettings();
        public WebViewClient WebViewClient { get; private set; }
        public string Url { get; private set; }
        public void SetWebViewClient(WebViewClient client) => WebViewClient = client;
        /// <summary>
        /// Only the address is kept here and nothing is fetched or shown, while Android's WebView
        /// loads the page.
        /// </summary>
        public void LoadUrl(string url) => Url = url;
    }
}
