/*
 * Shows a settings screen with two parts: a table of company schedule, session and check-in limits
 * read from the view model's CompanyConfig, and an About section with version status, error
 * reporting and help links. The constructor only sets the title. Each OnAppearing awaits
 * FetchSettings and then rebuilds the whole page through Initialize, because the table cells copy
 * CompanyConfig values as plain strings at build time instead of binding to them. Version status
 * follows the IsAppUpdateAvailable binding, and tapping the download image asks the platform
 * INativeService to redirect to the store.
 */
using System;
using System.Threading.Tasks;
using DraveTo.Core.Utility;
using DraveTo.Forms.CustomControls;
using DraveTo.Forms.Helpers;
using Xamarin.Forms;
using DraveTo.Core.Infras;
using DraveTo.Core.Services;
using DraveTo.Core.ViewModels;


namespace DraveTo.Views.Helps
{
    public class SettingPage : DraveTo.Forms.Views.BaseView<SettingsViewModel>
    {

        public SettingPage()
        {
            try
            {
                Title = "Settings";
            }
            catch (Exception ex)
            {
                ProcessExceptionMessage("Settings", "constructor", ex);
            }
        }

        public void Initialize()
        {
            try
            {
                CalrarelLabel lblAppName = new CalrarelLabel(NamedSize.Micro, "BRAREMEX MOBILE ");
                // Version numbers are read from Settings.Current only when Initialize runs, so
                // they change only when the page is rebuilt on a later appearance.
                CalrarelLabel lblVersion = new CalrarelLabel(NamedSize.Micro, string.Format("Version {0}", Settings.Current.CUR_APP_VERSION));
                lblVersion.TextColor = BrareMexColor.ThemeBlue.ToFormsColor();
                lblVersion.HorizontalOptions = LayoutOptions.End;
                CalrarelLabel lblAppUpToDate = new CalrarelLabel(NamedSize.Micro, "Application Version is up to date");
                lblAppUpToDate.TextColor = Color.Green;
                lblAppUpToDate.LineBreakMode = LineBreakMode.WordWrap;
                lblAppUpToDate.HorizontalOptions = LayoutOptions.StartAndExpand;
                lblAppUpToDate.VerticalOptions = LayoutOptions.CenterAndExpand;
                // This label is bound through NotConverter, while the update label and download
                // image below bind IsAppUpdateAvailable directly.
                lblAppUpToDate.SetBinding(IsVisibleProperty, nameof(ViewModel.IsAppUpdateAvailable), BindingMode.OneWay, new NotConverter());

                // NEW_APP_VERSION is formatted into the text here rather than bound, so the label
                // shows the value present when the page was built.
                CalrarelLabel lblAppUpdate = new CalrarelLabel(NamedSize.Micro, string.Format("BrareMex Mobile Version {0} available for update.", Settings.Current.NEW_APP_VERSION));
                lblAppUpdate.TextColor = Color.Red;
                lblAppUpdate.LineBreakMode = LineBreakMode.WordWrap;
                lblAppUpdate.HorizontalOptions = LayoutOptions.StartAndExpand;
                lblAppUpdate.VerticalOptions = LayoutOptions.CenterAndExpand;
                lblAppUpdate.SetBinding(IsVisibleProperty, nameof(ViewModel.IsAppUpdateAvailable));

                CalrarelImage imgAppUpdate = new CalrarelImage("ic_dwd_app.png") { HeightRequest = 40, WidthRequest = 40 };
                TapGestureRecognizer appUpdateTapGesture = new TapGestureRecognizer();
                appUpdateTapGesture.Tapped += App_update_tap;
                imgAppUpdate.GestureRecognizers.Add(appUpdateTapGesture);
                imgAppUpdate.SetBinding(IsVisibleProperty, nameof(ViewModel.IsAppUpdateAvailable));

                var topContent = new CalrarelHorizontalStackContent(lblAppName, lblVersion) { VerticalOptions = LayoutOptions.StartAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand };
                var middleContent = new CalrarelHorizontalStackContent(lblAppUpToDate, lblAppUpdate, imgAppUpdate) { VerticalOptions = LayoutOptions.CenterAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand };
                var versionDetailContainer = new CalrarelVerticalStackContent(topContent, middleContent) { VerticalOptions = LayoutOptions.StartAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand, Spacing = 0 };

                var tv = new TableView()
                {
                    HasUnevenRows = true,
                    Intent = TableIntent.Form,
                    Root = new TableRoot()
                        {
                            new TableSection("Application Settings"){
                                // Values are copied into the cells at this point. For example,
                                // PAST_DAY_SCHEDULES 7 gives "7 Days" and SESSION_TIMEOUT_LIMIT 30
                                // gives "30 Mins". The distance row shows "150 Meters" for 150 but
                                // "None" for 0 or any negative value. CompanyConfig must be
                                // non-null here; a null value throws, and the catch below leaves
                                // the page without new Content.
                                new TextCell{Detail=string.Concat(ViewModel.CompanyConfig.PAST_DAY_SCHEDULES.ToString(), " Days"), Text ="PAST SCHEDULE LIMIT",TextColor=Color.Black,DetailColor=Color.FromHex("#2D2DFF")},
                                new TextCell{Detail=string.Concat(ViewModel.CompanyConfig.FUTURE_DAY_SCHEDULES.ToString(), " Days"), Text ="FUTURE SCHEDULE LIMIT",TextColor=Color.Black,DetailColor=Color.FromHex("#2D2DFF")},
                                new TextCell{Detail=string.Concat(ViewModel.CompanyConfig.SESSION_TIMEOUT_LIMIT.ToString(), " Mins"), Text ="SESSION OUT TIME",TextColor=Color.Black,DetailColor=Color.FromHex("#2D2DFF")},
                                new TextCell{Detail=ViewModel.CompanyConfig.CAN_CHECK_IN_CHECK_OUT?"Yes":"No", Text="CAN CHECK-IN/CHECK-OUT",TextColor=Color.Black,DetailColor=Color.FromHex("#2D2DFF")},
                                new TextCell{Detail=string.Format("{0}",ViewModel.CompanyConfig.MAX_DISTANCE_RANGE>0?string.Concat(ViewModel.CompanyConfig.MAX_DISTANCE_RANGE.ToString()," Meters"):"None"),Text="MAX DISTANCE RANGE",TextColor=Color.Black,DetailColor=Color.FromHex("#2D2DFF")},
                            },
                            new TableSection("About"){
                                new ViewCell(){View=versionDetailContainer},
                                new TextCell{Text="REPORT ERROR", TextColor=Color.Black, Command = new Command(async ()=> await PushAsync(new LogReportPage(), false))},
                                new TextCell{Text="VIEW HELP", TextColor=Color.Black, Command = new Command(async ()=> await PushAsync(new Forms.Views.Helps.HelpPage(), false))},                                
                            }
                    }
                };

                // On Android every row gets a fixed height of 65 alongside HasUnevenRows. Other
                // platforms keep the table's default sizing.
                if (Device.OS == TargetPlatform.Android)
                {
                    tv.RowHeight = 65;
                }

                var options = new CalrarelVerticalStackContent(tv) { VerticalOptions = LayoutOptions.FillAndExpand, Spacing = 0 };
                options.BackgroundColor = Color.FromHex("#F5F5F5");
                options.Padding = 4;
                Content = options;
            }
            catch (Exception ex)
            {
                ProcessExceptionMessage("Settings", "Initialize", ex);
            }
        }

        protected override async void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                Settings.Current.BACK_TO_EXIT = false;
                await ViewModel.FetchSettings();
                // Initialize replaces Content on each appearance, so newly fetched settings show
                // up when the user returns. If FetchSettings throws, the rebuild is skipped and
                // the previous Content stays.
                Initialize();
            }
            catch (Exception ex)
            {
                ProcessExceptionMessage("Settings", "OnAppearing", ex);
            }

        }

        private async void App_update_tap(object sender, EventArgs e)
        {
            // Connectivity is checked before the busy guard, so a tap made while offline returns
            // without touching IsBusy.
            if (!await CheckInternet()) return;
            if (ViewModel.IsBusy) return;

            ViewModel.IsBusy = true;

            try
            {
                // The store redirect runs on a thread-pool thread through Task.Run. IsBusy stays
                // set until it returns, which blocks repeat taps in the meantime.
                await Task.Run(() => DependencyService.Get<INativeService>().ReDirectToStore());
                ViewModel.IsBusy = false;
            }
            catch (Exception ex)
            {
                ViewModel.IsBusy = false;
                ProcessExceptionMessage("Settings", "App_update_tap", ex);
            }


        }
        /// <summary>
        /// Pushes the same LogReportPage as the REPORT ERROR cell's command.
        /// </summary>
        private async void btnIssues_Tapped()
        {
            await PushAsync(new LogReportPage(), false);
        }

        /// <summary>
        /// Pushes the same HelpPage as the VIEW HELP cell's command.
        /// </summary>
        private async void btnHelp_Tapped()
        {
            await PushAsync(new Forms.Views.Helps.HelpPage(), false);
        }
    }
}
