/*
 * Builds the dependency container from the supplied setup, sets up the flow list control, and
 * opens on a splash page wrapped in navigation; GetTestPage returns the log report page without
 * navigation.
 */
using System;
using DraveTo.Forms.Views.App;
using DraveTo.Views.Helps;
using Xamarin.Forms;
using DLToolkit.Forms.Controls;

namespace DraveTo.Forms
{
    public class App : Application
    {
        public App(AppSetup appSetup)
        {
            try
            {
                // The container is stored globally before any page is created, so it is already
                // set when GetMainPage builds the splash page.
                AppContainer.Container = appSetup.CreateContainer();
                FlowListView.Init();
                MainPage = GetMainPage();
            }
            catch(Exception ex)
            {
                throw ex;
            }
        }
        public static Page GetMainPage()
        {
            return new NavigationPage(new SplashPage());
        }
        public static Page GetTestPage()
        {
            return new LogReportPage();
        }
    }
}
