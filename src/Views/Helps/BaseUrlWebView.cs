/*
 * Subclass of WebView whose constructor adds no behaviour of its own.
 */
using Xamarin.Forms;

namespace DraveTo.Views.Helps
{
    public class BaseUrlWebView : WebView
    {
        public BaseUrlWebView()
        {
        }
    }
}
