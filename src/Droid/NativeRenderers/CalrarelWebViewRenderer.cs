/*
 * Renders CalrarelWebView with a native Android WebView that has JavaScript and zoom enabled, and
 * loads the element's Uri at setup and again whenever UriProperty changes. Setup failures go to
 * Utils.WriteException, while failures during later updates are discarded.
 */
using System;

using Android.Webkit;
using DraveTo.Droid.NativeRenderers;
using DraveTo.Forms.CustomControls;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
[assembly: ExportRenderer(typeof(CalrarelWebView), typeof(CalrarelWebViewRenderer))]

namespace DraveTo.Droid.NativeRenderers
{
    internal class CalrarelWebViewRenderer : ViewRenderer<CalrarelWebView, global::Android.Webkit.WebView>
    {

        protected override void OnElementChanged(ElementChangedEventArgs<CalrarelWebView> e)
        {

            base.OnElementChanged(e);
            try
            {

                // The WebView is created only on first attachment, but its settings are applied
                // again each time.
                if (e.OldElement == null)
                {
                    SetNativeControl(new global::Android.Webkit.WebView(Context));
                }

                Control.Settings.BuiltInZoomControls = true;
                Control.Settings.JavaScriptEnabled = true;
                Control.Settings.SetSupportZoom(true);
                Control.ScrollBarStyle = global::Android.Views.ScrollbarStyles.OutsideOverlay;
                // A default WebViewClient keeps link navigation inside this view instead of
                // launching a browser.
                Control.SetWebViewClient(new global::Android.Webkit.WebViewClient());
                // With no element present, nothing is loaded.
                if (Element != null)
                    Control.LoadUrl(Element.Uri);

            


            }
            catch (Exception exp)
            {
                DraveTo.Core.Utility.Utils.WriteException(exp);
            }
        }

        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            try
            {
                if (Element != null)
                {
                    // Only a Uri change triggers a reload; other property changes are ignored.
                    if (e.PropertyName == CalrarelWebView.UriProperty.PropertyName)
                    {
                        if (Control != null)
                            Control.LoadUrl(Element.Uri);
                    }
                }
            }
            catch (Exception exp)
            {

            }
        }

    }
}
