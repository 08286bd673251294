/*
 * Shows a page titled "Help" that loads, in a WebView, a fixed base address joined with FileName
 * and ".html"; any exception during setup is passed to ProcessExceptionMessage.
 */
using System;

using Xamarin.Forms;

namespace DraveTo.Views.Helps
{
    public class HelpDisplayPage : Forms.Views.BaseView
    {
        string HelpWindowsURL = "https://apps.example/MobileServicesLive/WindowsHelp/";
        public HelpDisplayPage(string FileName)
        {
            try
            {
                Title = "Help";
                var webview = new WebView();
                // FileName is joined as given, so "intro" loads the base address followed by
                // "intro.html".
                webview.Source = HelpWindowsURL + FileName + ".html";
                Content = webview;
            }
            catch (Exception ex)
            {
                ProcessExceptionMessage("HelpDisplayPage", "constructor", ex);
            }
        }
    }
}
