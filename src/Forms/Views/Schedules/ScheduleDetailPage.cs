/*
 * Shows one schedule's details on a single page: a status card with the date, client, job and
 * status, side-by-side check-in and check-out cards, and a menu list that opens the schedule's
 * sub-pages. The constructor builds the whole view tree once through Initialise, and every control
 * binds one way to the ScheduleDetailsViewModel. OnAppearing loads the data on the first
 * appearance and reloads it whenever the shared IS_REFRESH_REQUIRED setting is set. A check-in or
 * check-out goes from the button handler to HandleCheckinCheckout, which validates, gets a
 * position through CheckLocationStatus or GetCurrentLocation, applies geofencing and saves. The
 * geolocator, the cancellation token source and the cached locatorInfo are shared by the load-time
 * location fetch, the check-in path and OnDisappearing, and most handlers use ViewModel.IsBusy as
 * a guard against running twice at once.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using DraveTo.Core.Infras;
using DraveTo.Core.Models.DataModels;
using DraveTo.Core.Services;
using DraveTo.Core.Utility;
using DraveTo.Core.ViewModels;
using DraveTo.Forms.CustomControls;
using DraveTo.Forms.Helpers;
using DraveTo.Forms.ListCells;
using DraveTo.NativeServices.UserDialogService;
using DraveTo.Views;
using DraveTo.Views.Schedules;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using Syncfusion.SfSchedule.XForms;
using Xamarin.Forms;

using System.Threading.Tasks;

namespace DraveTo.Forms.Views.Schedules
{
    public class ScheduleDetailPage : BasePage<ScheduleDetailsViewModel>
    {
        /// <summary>
        /// Created lazily from CrossGeolocator.Current by GetLocationOnLoad or GetCurrentLocation.
        /// It stays null if check-in and check-out were both disabled at load and no location has
        /// been requested yet, so OnAppearing and OnDisappearing check for null before using it.
        /// </summary>
        IGeolocator geolocator;
        /// <summary>
        /// Root of the visible content, holding the details cards and the menu list. It is kept as
        /// a field so btnCheckInOut_Clicked can fade it to 0.2 opacity while a check-in or
        /// check-out runs, and back to full opacity afterwards.
        /// </summary>
        StackLayout stkcontent = null;
        /// <summary>
        /// Token source for the most recent GetPositionAsync call; each new request replaces it.
        /// GetCurrentLocation cancels the previous one before starting its own, and OnDisappearing
        /// cancels it so that a request with a 60-second timeout does not keep running after the
        /// page is left.
        /// </summary>
        CancellationTokenSource _Ctoken = null;
        /// <summary>
        /// Position cache that GetLocationOnLoad fills when a fix arrives; CheckLocationStatus
        /// reuses it instead of asking for a new fix while it is recent enough. It is created in
        /// the constructor, so the other members can use it without a null check.
        /// </summary>
        GeolocatorInfo locatorInfo = null;

        /// <summary>
        /// ScheduleNo is stored on the view model before Initialise runs. The data loads in
        /// OnAppearing, and every page opened from the menu, read SCHEDULE_NO from there.
        /// </summary>
        public ScheduleDetailPage(int ScheduleNo)
        {
            try
            {
                Title = "Schedule Details";
                // Removes any toolbar items already on the page, so the Home item added below is
                // the only one.
                this.ToolbarItems.Clear();
                // Device.OnPlatform picks its iOS, Android or Windows Phone argument for the
                // running platform; here all three are the same icon. The action pops every page
                // above the navigation root, not just this one.
                ToolbarItem _tb_Home = new ToolbarItem("Home", Device.OnPlatform("_ic_home.png", "_ic_home.png", "_ic_home.png"),
                                        () =>
                                        {
                                            Navigation.PopToRootAsync();
                                        }, ToolbarItemOrder.Default, 0);
                this.ToolbarItems.Add(_tb_Home);

                // Has to be set before any load; GetScheduleDetails and FetchScheduleDetails run
                // later, from OnAppearing.
                this.ViewModel.SCHEDULE_NO = ScheduleNo;
                locatorInfo = new GeolocatorInfo();

                // Builds the view tree once. Afterwards the controls change only through their
                // bindings to the view model, never by being rebuilt.
                Initialise();
            }
            catch (Exception e)
            {
                // A failure during setup is handed to ProcessExceptionMessage instead of being
                // thrown, so the page can still be shown with a partly built layout.
                ProcessExceptionMessage("ScheduleDetailPage", "Constructor", e);
            }
        }

        /// <summary>
        /// Runs every time the page becomes visible, including on return from pages pushed from the
        /// menu. As an async void override, its exceptions after the first await never reach the
        /// caller, which is why the whole body sits in a try block.
        /// </summary>
        protected  async override void OnAppearing()
        {
            try
            {
                base.OnAppearing();

                // The first-load block is guarded by IsViewLoaded, which is set only at the end of
                // the block. If any step throws first, the next appearance retries the whole
                // sequence.
                if (!IsViewLoaded)
                {
                    // The schedule details and screening questions are awaited before
                    // LoadScheduleDetails, so the view model holds both before
                    // FetchScheduleDetails runs and before the payer flag below is read.
                    await ViewModel.GetScheduleDetails();
                    await ViewModel.GetScreeningQuestionsAsync();

                    await LoadScheduleDetails();

                    // Shows a message only; this method does not change the check-in or check-out
                    // bindings itself.
                    if (!ViewModel.ScheduleDetails.CAN_CHECKIN_OUT_PAYER_FLAG)
                        ShowMessage("Alert!", "Schedules of the Payer does not allow Check-in/out from mobile APP");

                    ViewModel.SetFormTabs();
                    // GetLocationOnLoad is async void and not awaited, but it assigns geolocator
                    // synchronously, before its first await. The null check below therefore
                    // already sees the geolocator whenever check-in or check-out was enabled,
                    // while the position request keeps running in the background and fills
                    // locatorInfo later.
                    GetLocationOnLoad();

                    if (geolocator != null)
                    {
                        // GetLocationOnLoad may already have started listening, so IsListening is
                        // checked to avoid starting a second listener.
                        if (!geolocator.IsListening)
                            await geolocator.StartListeningAsync(1, 1);
                    }
                    IsViewLoaded = true;
                }

                //Loading current schedule detail when coming back from forms pages
                //Checking IS_REFRESH_REQUIRED flag so to avoid unneccessary load of page
                if (DraveTo.Core.Utility.Settings.Current.IS_REFRESH_REQUIRED)
                {
                    // HandleCheckinCheckout sets this flag after a successful save, so the details
                    // are fetched again on the next appearance. OnTaskDoneRefresh then runs on the
                    // new data, and clearing the flag keeps later appearances from reloading. If
                    // the flag is already set on the first appearance, a second load follows the
                    // first one, but LoadScheduleDetails returns early while IsProcessing or
                    // IsBusy is still set.
                    await LoadScheduleDetails();
                    ViewModel.OnTaskDoneRefresh();
                    DraveTo.Core.Utility.Settings.Current.IS_REFRESH_REQUIRED = false;
                }
            }
            catch (Exception ex)
            {
                ProcessExceptionMessage("ScheduleDetailView", "OnAppearing", ex);
            }

        }

        /// <summary>
        /// Stops location work while the page is hidden. It cancels the pending position request,
        /// resets locatorInfo.Attempts and stops the listener. Only GetCurrentLocation on iOS
        /// starts listening again later; the restart in OnAppearing runs only on the first load.
        /// </summary>
        protected override void OnDisappearing()
        {
            try
            {
                base.OnDisappearing();

                if (geolocator != null)
                {
                    
                    // Cancelling makes the ContinueWith in GetLocationOnLoad or GetCurrentLocation
                    // see a canceled task. The load-time fetch then leaves locatorInfo as it was,
                    // and GetCurrentLocation reports code 105.
                    if (_Ctoken != null)
                    {
                        _Ctoken.Cancel();
                    }

                    // Attempts is written only here on this page and is not read anywhere in it.
                    locatorInfo.Attempts = 0;
                        if (geolocator.IsListening)
                            geolocator.StopListeningAsync();
                }
            }
            catch (Exception e)
            {
                ProcessExceptionMessage("ScheduleDetailView", "OnDisappearing", e);
            }
        }

        /// <summary>
        /// Builds the view in code: a status card layered in an AbsoluteLayout, two check cards
        /// side by side, the menu ListView, and a busy indicator and loading label overlaid at the
        /// centre. Every changing value comes from a one-way binding whose source is
        /// this.ViewModel; nothing in this method copies data into the controls.
        /// </summary>
        public void Initialise()
        {
            try
            {

                CalrarelLabel day = new CalrarelLabel(nameSize: NamedSize.Large, textProp: "")
                {
                    VerticalOptions = LayoutOptions.Center,
                    FontSize= 22,
                    FontAttributes = FontAttributes.None,
                    HorizontalOptions = LayoutOptions.CenterAndExpand
                };


                // Binds the Day member of SCHEDULE_DAY, turned into text by
                // UniversalStringConverter, as the large number at the top of the date block.
                day.SetBinding(Label.TextProperty,
                            new Binding(path: "ScheduleDetails.SCHEDULE_DAY.Day",
                                        mode: BindingMode.OneWay,
                                        converter: new UniversalStringConverter(),
                                        source: this.ViewModel)
                                        );


                CalrarelLabel _month = new CalrarelLabel(nameSize: NamedSize.Small, textProp: "")
                {
                    VerticalOptions = LayoutOptions.Center,
                    FontSize = 14,
                    FontAttributes = FontAttributes.None,
                    HorizontalOptions = LayoutOptions.CenterAndExpand
                };
                // Binds the whole SCHEDULE_DAY value through DateToMonthConverter for the smaller
                // line under the day.
                _month.SetBinding(Label.TextProperty,
                            new Binding(path: "ScheduleDetails.SCHEDULE_DAY",
                                        mode: BindingMode.OneWay,
                                        converter: new DateToMonthConverter(),
                                        source: this.ViewModel)
                );

                CalrarelLabel _year = new CalrarelLabel(nameSize: NamedSize.Small, textProp: "")
                {
                    VerticalOptions = LayoutOptions.Center,
                    FontSize = 8,
                    FontAttributes = FontAttributes.None,
                    HorizontalOptions = LayoutOptions.CenterAndExpand
                };

                // The third, smallest line of the date block binds SCHEDULE_MONTH through
                // UniversalStringConverter.
                _year.SetBinding(Label.TextProperty,
                            new Binding(path: "ScheduleDetails.SCHEDULE_MONTH",
                                        mode: BindingMode.OneWay,
                                        converter: new UniversalStringConverter(),
                                        source: this.ViewModel)
                );

                // Fixed 75 by 75 block with the three date lines stacked. The AbsoluteLayout below
                // places it over the left edge of the status card rather than inside the card's
                // own stack.
                StackLayout stkdate = new StackLayout
                {
                    HeightRequest = 75,WidthRequest= 75 ,
                    Spacing = 2,
                    Orientation = StackOrientation.Vertical,
                    VerticalOptions = LayoutOptions.StartAndExpand ,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    
                    Padding = new Thickness(0, 5, 0, 0),
                    BackgroundColor = Color.Transparent,
                    Children = {day, _month, _year}
                };


                // Bound twice to IsBusy, so the indicator is both shown and spinning only while
                // the view model is busy. Its colour comes from the theme through ToFormsColor.
                ActivityIndicator ind = new CalrarelActivityIndicator(true)
                {
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    Color = BrareMexColor.ThemeDarkColor.ToFormsColor(),
                };
                ind.SetBinding(VisualElement.IsVisibleProperty,
                                    new Binding(path: "IsBusy",
                                                mode: BindingMode.OneWay,
                                                source: this.ViewModel)
                                    );

                ind.SetBinding(ActivityIndicator.IsRunningProperty,
                                    new Binding(path: "IsBusy",
                                                mode: BindingMode.OneWay,
                                                source: this.ViewModel)
                                    );

                ind.HorizontalOptions = LayoutOptions.CenterAndExpand;
                ind.VerticalOptions = LayoutOptions.CenterAndExpand;
                ind.BackgroundColor = Color.Default;


                // Shows LoadingMessage only while IsBusy is true. HandleCheckinCheckout sets the
                // message to "Getting Location..." and SaveMileage clears it after saving.
                CalrarelLabel lblProcessing = new CalrarelLabel(nameSize: NamedSize.Small, textProp: "", isBold: false, align: Align.Left);
                lblProcessing.SetBinding(VisualElement.IsVisibleProperty,
                                    new Binding(path: "IsBusy",
                                                mode: BindingMode.OneWay,
                                                source: this.ViewModel)
                                    );

                lblProcessing.SetBinding(Label.TextProperty,
                                    new Binding(path: "LoadingMessage",
                                                mode: BindingMode.OneWay,
                                                source: this.ViewModel)
                                    );

                lblProcessing.TextColor = BrareMexColor.ThemeBlue.ToFormsColor();


                // The client name wraps onto more lines, while the job type below is cut off at
                // the end, so a long job name stays on a single line.
                CalrarelLabel lblclientName = new CalrarelLabel(nameSize: NamedSize.Small, textProp: "ScheduleDetails.CLIENT_NAME", isProperty: true, isBold: true, align: Align.Left)
                {
                    LineBreakMode = LineBreakMode.WordWrap
                };
                lblclientName.VerticalOptions = LayoutOptions.StartAndExpand;

                CalrarelLabel lblTask = new CalrarelLabel(nameSize: NamedSize.Micro, textProp: "ScheduleDetails.JOB_TYPE", isProperty: true, isBold: true, align: Align.Left)
                {
                    LineBreakMode = LineBreakMode.TailTruncation,
                    FontFamily = "sans-serif-light",
                    FontSize = 10
                };
                lblTask.VerticalOptions = LayoutOptions.StartAndExpand;

                CalrarelLabel lblPlannedTime = new CalrarelLabel(nameSize: NamedSize.Micro, textProp: "ScheduleDetails.PLANNED_TIME", isProperty: true, isBold: true, align: Align.Left)
                {
                    TextColor = Color.Gray,
                    FontFamily = "sans-serif-light",
                    FontSize = 11
                };
                lblPlannedTime.VerticalOptions = LayoutOptions.StartAndExpand;

                CalrarelLabel lblScheduleStatus = new CalrarelLabel(nameSize: NamedSize.Micro, textProp: "ScheduleDetails.SCHEDULE_STATUS_TXT", isProperty: true, isBold: true, align: Align.Left)
                {
                    TextColor = Color.Gray,
                    FontFamily = "sans-serif-light",
                    FontSize = 11
                };
                lblScheduleStatus.VerticalOptions = LayoutOptions.StartAndExpand;


                // The notes icon is visible only while IS_NOTES_VISIBLE is true. Its tap is
                // handled by the wrapping stack, not by the image itself.
                CalrarelImage imgNotes = new CalrarelImage("_ic_notes.png")
                {
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                imgNotes.SetBinding(VisualElement.IsVisibleProperty,
                                new Binding(path: "IS_NOTES_VISIBLE",
                                            mode: BindingMode.OneWay,
                                            source: this.ViewModel)
                                );

                // A padding of 5 around the icon widens the area that can be tapped, because the
                // recognizer sits on this stack.
                CalrarelHorizontalStackContent stkImgNotes = new CalrarelHorizontalStackContent(imgNotes)
                {
                    Spacing = 0,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HorizontalOptions = LayoutOptions.End,
                    Padding = new Thickness(5),
                };
                TapGestureRecognizer tscheduleNote = new TapGestureRecognizer();
                stkImgNotes.GestureRecognizers.Add(tscheduleNote);
                // The parameter reaches tapschedulenote_Tapped through TappedEventArgs.Parameter,
                // where it is only tested for null.
                tscheduleNote.CommandParameter = "Schedule-note";
                tscheduleNote.Tapped += tapschedulenote_Tapped;

                CalrarelHorizontalStackContent stkdateofservice = new CalrarelHorizontalStackContent(lblPlannedTime, lblScheduleStatus)
                {
                    Spacing = 10,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    Padding = 0
                };


                // The left padding of 80 leaves room for the date block and the status image,
                // which the AbsoluteLayout draws over the card's left edge.
                CalrarelVerticalStackContent stkserviceTypeDetail = new CalrarelVerticalStackContent(lblclientName, stkdateofservice, lblTask)
                {
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    Padding = new Thickness(80, 0, 0, 0),
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Spacing = 2
                };

                CalrarelHorizontalStackContent stksheduleDetail = new CalrarelHorizontalStackContent(stkserviceTypeDetail, stkImgNotes)
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(0, 2, 5, 2),
                };

                // StatusImageConverter picks the image from SCHEDULE_STATUS, at a fixed 65 by 65.
                Image imgcalStatus = new Image
                {
                    Aspect = Aspect.AspectFit,
                };
                imgcalStatus.HeightRequest = 65;
                imgcalStatus.WidthRequest = 65;
                imgcalStatus.SetBinding(Image.SourceProperty,
                        new Binding(path: "ScheduleDetails.SCHEDULE_STATUS",
                                    mode: BindingMode.OneWay,
                                    converter: new StatusImageConverter(),
                                    source: this.ViewModel)
                        );


                // Three layers: stksheduleDetail fills the whole area (flags All with a 1 by 1
                // rectangle), and the status image and the date block are placed proportionally
                // near the left edge. A width and height of -1 mean auto-size in AbsoluteLayout.
                // Later children draw on top, so the date block covers the status image where they
                // overlap.
                AbsoluteLayout content = new AbsoluteLayout
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    BackgroundColor = Color.White,
                    Padding = new Thickness(0, 2, 0, 3),
                    Children =
                    {   {stksheduleDetail, new Rectangle(
                            x: 0, y: 0,
                            width: 1, height:1),AbsoluteLayoutFlags.All },
                        { imgcalStatus, new Rectangle(
                            x: 0.02, y: 0.28,
                            width: -1, height:-1),
                            AbsoluteLayoutFlags.PositionProportional },
                       {stkdate, new Rectangle(
                            x: 0.01, y: 0.35,
                            width: -1, height:-1),
                            AbsoluteLayoutFlags.PositionProportional }
                    }
                };


                CalrarelCardView cvScheduleBasic = new CalrarelCardView(content);


                #region Checkin

                // In each check card the time label and location icon bind the Visible flag
                // directly, while the button binds the same flag through NotConverter. When that
                // converter negates the value, the card shows either the button or the recorded
                // time, depending on the flag.
                CalrarelLabel lblcheckin = new CalrarelLabel(nameSize: NamedSize.Small, textProp: "CHECK-IN", isBold: false, align: Align.Left)
                {
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    FontSize = 10
                };

                CalrarelLabel lblCheckinTime = new CalrarelLabel(nameSize: NamedSize.Small,
                                                            textProp: "ScheduleDetails.CHECKIN_TIME", isProperty: true,
                                                            isBold: true,
                                                            align: Align.Left
                                                            )
                {
                    FontSize = 20,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    TextColor = Color.Green
                };
                lblCheckinTime.SetBinding(IsVisibleProperty,
                                    new Binding(path: "VisibleCheckIn",
                                                mode: BindingMode.OneWay,
                                                source: this.ViewModel)
                                    );

                // Android-styled button with a green background and white text. Both this and the
                // plain _btnCheckIn are created and bound, but Device.OnPlatform further down adds
                // only one of them: the plain one on iOS, this one on Android and Windows Phone.
                CalrarelButtonTransparent _btnCheckInAndroid = new CalrarelButtonTransparent("CHECK-IN")
                {
                    BackgroundColor= Color.Green,
                    TextColor = Color.White,
                    HorizontalOptions = LayoutOptions.CenterAndExpand
                };
                _btnCheckInAndroid.SetBinding(CalrarelButtonTransparent.IsVisibleProperty,
                                    new Binding(path: "VisibleCheckIn",
                                                mode: BindingMode.OneWay,
                                                converter: new NotConverter(),
                                                source: this.ViewModel)
                                    );
                // EnableCheckIn decides whether a visible button can be pressed; VisibleCheckIn
                // decides whether it is shown at all.
                _btnCheckInAndroid.SetBinding(Button.IsEnabledProperty,
                                    new Binding(path: "EnableCheckIn",
                                                mode: BindingMode.OneWay,
                                                source: this.ViewModel)
                                    );
                // This text is both the switch key in btnCheckInOut_Clicked and the accept label
                // of its confirmation dialog, so it must match the "Check-in" case exactly, or the
                // confirmed action does nothing.
                _btnCheckInAndroid.CommandParameter = "Check-in";
                _btnCheckInAndroid.Clicked += btnCheckInOut_Clicked;



                CalrarelButtonTransparent _btnCheckIn = new CalrarelButtonTransparent("CHECK-IN");
                _btnCheckIn.SetBinding(CalrarelButtonTransparent.IsVisibleProperty,
                                    new Binding(path: "VisibleCheckIn",
                                                mode: BindingMode.OneWay,
                                                converter: new NotConverter(),
                                                source: this.ViewModel)
                                    );
                _btnCheckIn.SetBinding(Button.IsEnabledProperty,
                                    new Binding(path: "EnableCheckIn",
                                                mode: BindingMode.OneWay,
                                                source: this.ViewModel)
                                    );

                _btnCheckIn.HorizontalOptions = LayoutOptions.CenterAndExpand;
                _btnCheckIn.CommandParameter = "Check-in";
                // Shares the click handler with the Android variant and both check-out buttons;
                // only CommandParameter tells them apart.
                _btnCheckIn.Clicked += btnCheckInOut_Clicked;


                // The check-out buttons follow the check-in pattern, with EnableCheckOut and
                // VisibleCheckOut in place of the check-in flags.
                CalrarelButtonTransparent _btnCheckOut = new CalrarelButtonTransparent("CHECK-OUT");
                _btnCheckOut.SetBinding(Button.IsEnabledProperty,
                                    new Binding(path: "EnableCheckOut",
                                                mode: BindingMode.OneWay,
                                                source: this.ViewModel)
                                    );
                _btnCheckOut.SetBinding(CalrarelButtonTransparent.IsVisibleProperty,
                                    new Binding(path: "VisibleCheckOut",
                                                mode: BindingMode.OneWay,
                                                converter: new NotConverter(),
                                                source: this.ViewModel)
                                    );
                _btnCheckOut.HorizontalOptions = LayoutOptions.CenterAndExpand;
                // Must match the "Check-out" case in btnCheckInOut_Clicked.
                _btnCheckOut.CommandParameter = "Check-out";
                _btnCheckOut.Clicked += btnCheckInOut_Clicked;

                //android
                CalrarelButtonTransparent _btnCheckOutAndroid = new CalrarelButtonTransparent("CHECK-OUT")
                {
                    BackgroundColor = Color.Green,
                    TextColor = Color.White,
                    HorizontalOptions = LayoutOptions.CenterAndExpand
                };
                _btnCheckOutAndroid.SetBinding(Button.IsEnabledProperty,
                                    new Binding(path: "EnableCheckOut",
                                                mode: BindingMode.OneWay,
                                                source: this.ViewModel)
                                    );
                _btnCheckOutAndroid.SetBinding(CalrarelButtonTransparent.IsVisibleProperty,
                                    new Binding(path: "VisibleCheckOut",
                                                mode: BindingMode.OneWay,
                                                converter: new NotConverter(),
                                                source: this.ViewModel)
                                    );


                _btnCheckOutAndroid.CommandParameter = "Check-out";
                _btnCheckOutAndroid.Clicked += btnCheckInOut_Clicked;

                // Created with an empty path; the image it shows comes only from the
                // CheckinLocationIcon binding, and it is visible alongside the check-in time.
                CalrarelImage imgin = new CalrarelImage("")
                {
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                imgin.SetBinding(CalrarelImage.SourceProperty,
                            new Binding(path: "CheckinLocationIcon",
                                        mode: BindingMode.OneWay,
                                        source: this.ViewModel)
                                        );
                imgin.SetBinding(CalrarelImage.IsVisibleProperty,
                            new Binding(path: "VisibleCheckIn",
                                        mode: BindingMode.OneWay,
                                        source: this.ViewModel)
                                        );
                // Platform button, recorded time and location icon in one row, with a requested
                // size of 130 by 40.
                CalrarelHorizontalStackContent stkcheckInTime = new CalrarelHorizontalStackContent(Device.OnPlatform(_btnCheckIn, _btnCheckInAndroid, _btnCheckInAndroid), lblCheckinTime, imgin)
                {
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    WidthRequest = 130,
                    HeightRequest = 40,
                    Padding = 0,
                    Spacing = 5
                };


                CalrarelVerticalStackContent stkcheckInTimeAndLabel = new CalrarelVerticalStackContent(lblcheckin, stkcheckInTime)
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(2, 5, 2, 2),
                    Spacing = 5,
                    BackgroundColor = Color.White

                };


                #endregion

                #region Checkout


                CalrarelLabel lblcheckout = new CalrarelLabel(nameSize: NamedSize.Small, textProp: "CHECK-OUT", isBold: false, align: Align.Left)
                {
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    FontSize = 10
                };

                // Same pattern as imgin, bound to CheckoutLocationIcon and shown with the
                // check-out time.
                CalrarelImage imgout = new CalrarelImage("")
                {
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                imgout.SetBinding(CalrarelImage.SourceProperty,
                            new Binding(path: "CheckoutLocationIcon",
                                        mode: BindingMode.OneWay,
                                        source: this.ViewModel)
                                        );
                imgout.SetBinding(CalrarelImage.IsVisibleProperty,
                            new Binding(path: "VisibleCheckOut",
                                        mode: BindingMode.OneWay,
                                        source: this.ViewModel)
                                        );


                CalrarelLabel lblcheckoutTime = new CalrarelLabel(nameSize: NamedSize.Small,
                                                            textProp: "ScheduleDetails.CHECKOUT_TIME", isProperty: true,
                                                            isBold: true,
                                                            align: Align.Left
                                                            )
                {
                    FontSize = 20,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    TextColor = Color.Green
                };
                lblcheckoutTime.SetBinding(IsVisibleProperty,
                                    new Binding(path: "VisibleCheckOut",
                                                mode: BindingMode.OneWay,
                                                source: this.ViewModel)
                                    );

                CalrarelHorizontalStackContent stkcheckOutTime = new CalrarelHorizontalStackContent(Device.OnPlatform(_btnCheckOut, _btnCheckOutAndroid, _btnCheckOutAndroid), lblcheckoutTime, imgout)
                {
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    WidthRequest = 130,
                    HeightRequest = 40,
                    Padding = 0,
                    Spacing = 5
                };


                CalrarelVerticalStackContent stkcheckOutTimeAndLabel = new CalrarelVerticalStackContent(lblcheckout, stkcheckOutTime)
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(2, 5, 2, 2),
                    Spacing = 5,
                    BackgroundColor = Color.White
                };



                #endregion

                #region Content

                CalrarelCardView cvCheckIn = new CalrarelCardView(stkcheckInTimeAndLabel);

                CalrarelCardView cvCheckOut = new CalrarelCardView(stkcheckOutTimeAndLabel);


                // The two cards sit side by side, with a spacing of 7 between them.
                CalrarelHorizontalStackContent stkCheckInOut = new CalrarelHorizontalStackContent(cvCheckIn, cvCheckOut)
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Padding = 0,
                    Spacing = 7
                };

                #endregion



                // RecycleElement reuses cell instances while scrolling, so MenuItemCell has to
                // take all its content from its binding context. Rows are a fixed 60 high.
                ListView lstcontent = new ListView(ListViewCachingStrategy.RecycleElement)
                {
                    RowHeight = 60,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    SelectedItem = false,
                };
                lstcontent.ItemTemplate = new DataTemplate(typeof(MenuItemCell));


                // MenuItems from the view model supplies the rows, one MenuItems object each,
                // which lstcontent_ItemTapped switches on.
                lstcontent.SetBinding(ItemsView<Cell>.ItemsSourceProperty,
                        new Binding(path: "MenuItems",
                        mode: BindingMode.OneWay,
                        source: this.ViewModel));

                lstcontent.SeparatorVisibility = SeparatorVisibility.None;
                // Taps go to lstcontent_ItemTapped, which clears SelectedItem afterwards.
                lstcontent.ItemTapped += lstcontent_ItemTapped;

                CalrarelVerticalStackContent stklistView = new CalrarelVerticalStackContent(lstcontent)
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(0),
                    Spacing = 0,
                    BackgroundColor = Color.FromHex("#F5F5F5")
                };

                CalrarelVerticalStackContent grdContent = new CalrarelVerticalStackContent(cvScheduleBasic, stkCheckInOut)
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(0),
                    Spacing = 7
                };
                // Hides the status and check cards until IsLoading is true, which
                // LoadScheduleDetails sets only after a successful fetch; the menu list is shown
                // regardless.
                grdContent.SetBinding(VisualElement.IsVisibleProperty,
                                    new Binding(path: "IsLoading",
                                                mode: BindingMode.OneWay,
                                                source: this.ViewModel)
                                    );

                // Kept in the field so the check-in and check-out handler can fade it.
                stkcontent = new CalrarelVerticalStackContent(grdContent, stklistView)
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    Padding = new Thickness(4,4,4,2),
                    Spacing = 7,
                    BackgroundColor = Color.FromHex("#F5F5F5")
                };

                CalrarelVerticalStackContent stkOuter = new CalrarelVerticalStackContent(stkcontent)
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(0),
                    Spacing =0,
                    BackgroundColor = Color.FromHex("#F5F5F5")
                };

                // Full-screen layer: the content fills it, and the busy indicator at the centre
                // and the processing label at 60% of the height sit on top.
                AbsoluteLayout mainLayout = new AbsoluteLayout
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };

                mainLayout.Children.Add(stkOuter, new Rectangle(
                       x: 0, y: 0,
                       width: 1, height: 1), AbsoluteLayoutFlags.All);

                mainLayout.Children.Add(ind, new Rectangle(
                                    x: 0.5, y: 0.5,
                                    width: -1, height: -1),
                                    AbsoluteLayoutFlags.PositionProportional);

                mainLayout.Children.Add(lblProcessing, new Rectangle(
                                x: 0.5, y: 0.6,
                                width: -1, height: -1),
                                AbsoluteLayoutFlags.PositionProportional);


                // Assigned only here; the page keeps this tree for its lifetime.
                Content =  mainLayout;
            }
            catch (Exception ed)
            {
                ProcessExceptionMessage("ScheduleDetailPage", "Initialise", ed);
            }
        }


        #region Event Handlers
        /// <summary>
        /// Opens ScheduleNotePage when the notes icon is tapped. The IsBusy test and set at the
        /// start keep a quick second tap from pushing a second notes page.
        /// </summary>
        public async void tapschedulenote_Tapped(object sender, EventArgs e)
        {
            if (this.ViewModel.IsBusy)
                return;
            this.ViewModel.IsBusy = true;
            // The cast assumes the event comes from the TapGestureRecognizer set up in Initialise,
            // whose parameter is "Schedule-note".
            TappedEventArgs tapp = (TappedEventArgs)e;
            string command = tapp.Parameter.ToString();
            try
            {
                if (command != null)
                {
                    Page newPage = new ScheduleNotePage();
                    // The new page gets this page's view model as its BindingContext, so it reads
                    // and changes the same schedule state instead of loading its own.
                    newPage.BindingContext = this.ViewModel;

                    await PushAsync(newPage,false);
                    // Busy is cleared only after the push has completed.
                    this.ViewModel.IsBusy = false;
                }

            }
            catch (Exception ex)
            {
                this.ViewModel.IsBusy = false;
                ProcessExceptionMessage("ScheduleDetailPage", "Tapcheckin_out_Tapped", ex);
            }
        }


        /// <summary>
        /// Handles all four check-in and check-out buttons. The internet, session and busy checks
        /// all run before IsBusy is set, so a failed check leaves the page free for another
        /// attempt.
        /// </summary>
        private async void btnCheckInOut_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (!await CheckInternet())
                    return;
                if (await SignOutIfSessionExpired())
                    return;
                if (this.ViewModel.IsBusy)
                    return;
                this.ViewModel.IsBusy = true;
                Button button = sender as Button;
                // The sender's CommandParameter, "Check-in" or "Check-out", selects the action and
                // labels the confirmation button.
                var command = button.CommandParameter.ToString();
                // DisplayAlert returns true for the accept button (labelled with the command) and
                // false for Cancel.
                bool confirm = await DisplayAlert("Confirmation",
                                    $"Do you want to {command}?",
                                    command, "Cancel");

                if (confirm)
                {
                    // Dims the content while the work runs; the opacity goes back to 1 after the
                    // switch, whatever the outcome.
                    await stkcontent.FadeTo(0.2);
                    if (command != null)
                    {
                        // Any other command string matches no case, and nothing happens after the
                        // confirmation.
                        switch (command)
                        {
                            case "Check-in":

                                await HandleCheckinCheckout(true);

                                break;
                            case "Check-out":
                                await HandleCheckinCheckout(false);

                                break;
                        }
                    }
                }
                // Reached whether or not the user confirmed, so Cancel also clears the busy flag
                // and restores the opacity.
                this.ViewModel.IsBusy = false;
                await stkcontent.FadeTo(1);
            }
            catch (Exception ex)
            {
                this.ViewModel.IsBusy = false;
                ProcessExceptionMessage("ScheduleDetailPage", "Tapcheckin_out_Tapped", ex);
            }
        }

        /// <summary>
        /// Routes a tapped menu row to its page or dialog. Most entries need a recorded
        /// CHECKIN_TIME, and entries that change data are refused while Settings.Current.IS_READ
        /// marks the schedule as approved. Each early return clears IsBusy itself, because the
        /// reset at the end is skipped.
        /// </summary>
        public async void lstcontent_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            try
            {
                if (!await CheckInternet())
                    return;
                if (await SignOutIfSessionExpired())
                    return;
                if (this.ViewModel.IsBusy)
                    return;
                this.ViewModel.IsBusy = true;
                // Anything that is not a MenuItems skips the whole switch.
                MenuItems Listitems = e.Item as MenuItems;

                if (Listitems != null)
                {
                    Page newPage = null;
                    // The last entry of NavigationStack is the page on top. Comparing its type
                    // with the target page type keeps the same page from being pushed twice when
                    // it is already on top.
                    var pagestack = this.Navigation.NavigationStack;
                    switch (Listitems.schedulemenuitems)
                    {

                        case ScheduleMenuItem.AIDE_TASK:

                            {
                                // Aide tasks open without any check-in or approval check. The page
                                // receives Can_Save_Task, the check-out time and IsFutureSchedule.
                                newPage = new AideTaskListPage(this.ViewModel.SCHEDULE_NO,
                                                                this.ViewModel.Can_Save_Task,
                                                                this.ViewModel.ScheduleDetails.CHECKOUT_TIME,
                                                                this.ViewModel.IsFutureSchedule);

                                if (pagestack[pagestack.Count - 1].GetType() != typeof(AideTaskListPage))
                                    await PushAsync(newPage, false);
                                break;
                            }

                        // Mileage needs a check-in and an unapproved schedule. With no stored
                        // MILEAGE the user is first asked whether there is any mileage; otherwise
                        // the edit prompt opens directly, filled with the stored values.
                        case ScheduleMenuItem.MILEAGE:
                            {
                                if(String.IsNullOrEmpty(this.ViewModel.ScheduleDetails.CHECKIN_TIME))
                                {
                                    await DisplayAlert("Alert!", "You have not checked in, check in then try again","Ok");
                                    this.ViewModel.IsBusy = false;
                                    return;
                                }
                                if (Core.Utility.Settings.Current.IS_READ) 
                                {
                                    await DisplayAlert("Alert!", "Schedule has already been approved. You are not able to make changes.", "Ok");
                                    this.ViewModel.IsBusy = false;
                                    return;
                                }
                                // HasValue is false only when no mileage is stored; any stored
                                // value, 0 included, goes straight to the edit prompt.
                                if (!this.ViewModel.ScheduleDetails.MILEAGE.HasValue)
                                {
                                    // Busy is cleared before GetMileageOption because that method
                                    // returns at once while IsBusy is set and then sets the flag
                                    // itself.
                                    this.ViewModel.IsBusy = false;
                                    GetMileageOption();
                                    return;
                                }
                                else
                                    UpdateMileage_Destination();

                                break;
                            }
                        // The client and caregiver signatures share SignaturePage; the second
                        // argument is true for the client and false for the caregiver. Only a
                        // check-in is required, with no approval check.
                        case ScheduleMenuItem.CLIENT_SIGN:
                            if (String.IsNullOrEmpty(this.ViewModel.ScheduleDetails.CHECKIN_TIME))
                            {
                                await DisplayAlert("Alert!", "You have not checked in, check in then try again", "Ok");
                                this.ViewModel.IsBusy = false;
                                return;
                            }

                            newPage = new SignaturePage(this.ViewModel.SCHEDULE_NO,true);

                            if (pagestack[pagestack.Count - 1].GetType() != typeof(SignaturePage))
                                await PushAsync(newPage, false);

                            break;
                        case ScheduleMenuItem.CAREGIVER_SIGN:
                            if (String.IsNullOrEmpty(this.ViewModel.ScheduleDetails.CHECKIN_TIME))
                            {
                                await DisplayAlert("Alert!", "You have not checked in, check in then try again", "Ok");
                                this.ViewModel.IsBusy = false;
                                return;
                            }

                            newPage = new SignaturePage(this.ViewModel.SCHEDULE_NO, false);


                            if (pagestack[pagestack.Count - 1].GetType() != typeof(SignaturePage))
                                await PushAsync(newPage, false);

                            break;
                        case ScheduleMenuItem.SHIFT_NOTE:
                            if (String.IsNullOrEmpty(this.ViewModel.ScheduleDetails.CHECKIN_TIME))
                            {
                                await DisplayAlert("Alert!", "You have not checked in, check in then try again", "Ok");
                                this.ViewModel.IsBusy = false;
                                return;
                            }
                            // Shift notes need a check-in only.
                            newPage = new ShiftNotePage(this.ViewModel.SCHEDULE_NO);
                            if (pagestack[pagestack.Count - 1].GetType() != typeof(ShiftNotePage))
                                await PushAsync(newPage, false);
                            break;

                        case ScheduleMenuItem.ADL_IADL:
                            if (String.IsNullOrEmpty(this.ViewModel.ScheduleDetails.CHECKIN_TIME))
                            {
                                await DisplayAlert("Alert!", "You have not checked in, check in then try again", "Ok");
                                this.ViewModel.IsBusy = false;
                                return;
                            }
                            // The ADL/IADL page also receives CLIENT_NO, alongside the schedule
                            // number.
                            newPage = new ADL_IADLPage(this.ViewModel.SCHEDULE_NO, this.ViewModel.ScheduleDetails.CLIENT_NO);
                            if (pagestack[pagestack.Count - 1].GetType() != typeof(ADL_IADLPage))
                                await PushAsync(newPage, false);
                            break;

                        case ScheduleMenuItem.BREAK_TIME:
                            if (String.IsNullOrEmpty(this.ViewModel.ScheduleDetails.CHECKIN_TIME))
                            {
                                await DisplayAlert("Alert!", "You have not checked in, check in then try again", "Ok");
                                this.ViewModel.IsBusy = false;
                                return;
                            }
                            // Break time needs a check-in, and passes Can_Edit_Break_Time to the
                            // page.
                            newPage = new BreakTimePage(this.ViewModel.SCHEDULE_NO, this.ViewModel.Can_Edit_Break_Time);
                            if (pagestack[pagestack.Count - 1].GetType() != typeof(BreakTimePage))
                                await PushAsync(newPage, false);
                            break;
                        // Approval is checked before check-in here, so an approved schedule gets
                        // the approval message even without a check-in.
                        case ScheduleMenuItem.ACK:
                            if (Core.Utility.Settings.Current.IS_READ) 
                            {
                                await DisplayAlert("Alert!", "Schedule has already been approved. You are not able to make changes.", "Ok");
                                this.ViewModel.IsBusy = false;
                                return;
                            }
                            if (String.IsNullOrEmpty(this.ViewModel.ScheduleDetails.CHECKIN_TIME))
                            {
                                await DisplayAlert("Alert!", "You have not checked in, check in then try again", "Ok");
                                this.ViewModel.IsBusy = false;
                                return;
                            }

                            // Cleared before GetCaregiverAck for the same reason as with
                            // GetMileageOption: that method returns immediately while IsBusy is
                            // set.
                            this.ViewModel.IsBusy = false;
                            GetCaregiverAck();

                            break;
                        case ScheduleMenuItem.CLIENT_PHOTO:
                            if (Core.Utility.Settings.Current.IS_READ)
                            {
                                await DisplayAlert("Alert!", "Schedule has already been approved. You are not able to make changes.", "Ok");
                                this.ViewModel.IsBusy = false;
                                return;
                            }
                            // Client photos need no check-in. The page is shown modally inside its
                            // own NavigationPage, so it has its own navigation stack, separate
                            // from this page's.
                            newPage = new ClientImagesViewPage(this.ViewModel.ScheduleDetails.CLIENT_NO,
                                                                this.ViewModel.SCHEDULE_NO,
                                                                this.ViewModel.Can_Save_Task);
                            if (pagestack[pagestack.Count - 1].GetType() != typeof(ClientImagesViewPage))
                                await PushModalAsync(new NavigationPage(newPage),false);

                            this.ViewModel.IsBusy = false;

                            break;

                        case ScheduleMenuItem.VITALS:
                            if (Core.Utility.Settings.Current.IS_READ)
                            {
                                await DisplayAlert("Alert!", "Schedule has already been approved. You are not able to make changes.", "Ok");
                                this.ViewModel.IsBusy = false;
                                return;
                            }
                            // IsNullOrWhiteSpace here, unlike the IsNullOrEmpty checks above, also
                            // treats a check-in time made only of spaces as missing.
                            if (String.IsNullOrWhiteSpace(this.ViewModel.ScheduleDetails.CHECKIN_TIME))
                            {
                                await DisplayAlert("Alert!", "You have not checked in, check in then try again", "Ok");
                                this.ViewModel.IsBusy = false;
                                return;
                            }
                            // Vitals also pass CLIENT_NO and the schedule's ClientVitalSign to the
                            // list page.
                            newPage = new VitalsListPage(this.ViewModel.SCHEDULE_NO, this.ViewModel.ScheduleDetails.CLIENT_NO, this.ViewModel.ScheduleDetails.ClientVitalSign);

                            if (pagestack[pagestack.Count - 1].GetType() != typeof(VitalsListPage))
                                await PushAsync(newPage, false);

                            break;
                        case ScheduleMenuItem.ACK_POC:
                            if (Core.Utility.Settings.Current.IS_READ)
                            {
                                await DisplayAlert("Alert!", "Schedule has already been approved. You are not able to make changes.", "Ok");
                                this.ViewModel.IsBusy = false;
                                return;
                            }

                            if (String.IsNullOrWhiteSpace(this.ViewModel.ScheduleDetails.CHECKIN_TIME))
                            {
                                await DisplayAlert("Alert!", "You have not checked in, check in then try again", "Ok");
                                this.ViewModel.IsBusy = false;
                                return;
                            }
                            // Unlike the other entries, this push has no top-of-stack type check.
                            newPage = new PocAckPage(this.ViewModel.SCHEDULE_NO, this.ViewModel.ScheduleDetails.CLIENT_NO);

                            await PushAsync(newPage, false);

                            break;

                        case ScheduleMenuItem.SURVEY_QUESTION:

                            // Awaited first so the view model's isAllScreeningQuestionNotAnswred
                            // field, read in the last check below, reflects the current answers;
                            // the returned value itself is not used here.
                            await ViewModel.IsAllScreeningQuestionNotAnswered();
                            if (Core.Utility.Settings.Current.IS_READ)
                            {
                                await DisplayAlert("Alert!", "Schedule has already been approved. You are not able to make changes.", "Ok");
                                this.ViewModel.IsBusy = false;
                                return;
                            }
                            
                            // Without IsAbleToAnswerSurveyAndAideTAsk, the survey needs a
                            // check-in. With it, a survey can be opened before check-in, subject
                            // to the two checks that follow.
                            if (!Core.Utility.Settings.Current.IsAbleToAnswerSurveyAndAideTAsk && String.IsNullOrWhiteSpace(this.ViewModel.ScheduleDetails.CHECKIN_TIME))
                            {
                                await DisplayAlert("Alert!", "You have not checked in, check in then try again", "Ok");
                                this.ViewModel.IsBusy = false;
                                return;
                            }
                            // A future schedule that is not checked in returns without any
                            // message.
                            if(this.ViewModel.IsFutureSchedule && String.IsNullOrWhiteSpace(this.ViewModel.ScheduleDetails.CHECKIN_TIME))
                            {
                                this.ViewModel.IsBusy = false;
                                return;
                            }
                            // Example: with no check-in, answering allowed, not a future schedule,
                            // screening incomplete and COVID19_SCREENING_MANDATORY set, the alert
                            // is shown. With all screening questions answered, the survey page
                            // opens before check-in.
                            if (String.IsNullOrWhiteSpace(this.ViewModel.ScheduleDetails.CHECKIN_TIME) &&
                                Core.Utility.Settings.Current.IsAbleToAnswerSurveyAndAideTAsk &&
                                ViewModel.isAllScreeningQuestionNotAnswred &&
                                DraveTo.Core.Utility.Settings.Current.COVID19_SCREENING_MANDATORY)
                            {
                                await DisplayAlert("Alert!", "You have either not answered all the Screening questions or selected Unexpected answers."
                                         , "Ok");
                                this.ViewModel.IsBusy = false;
                                return;
                            }
                                
                            newPage = new SurveryQuestionPage(this.ViewModel.SCHEDULE_NO);

                            await PushAsync(newPage, false);
                      
                            break;

                        case ScheduleMenuItem.COVID_QUESTION:

                            if (Core.Utility.Settings.Current.IS_READ)
                            {
                                await DisplayAlert("Alert!", "Schedule has already been approved. You are not able to make changes.", "Ok");
                                this.ViewModel.IsBusy = false;
                                return;
                            }

                            // The COVID questions need no check-in; the second argument tells the
                            // page whether the check-in time is still blank.
                            newPage = new CovidQuestionPage(ViewModel.SCHEDULE_NO, String.IsNullOrWhiteSpace(ViewModel.ScheduleDetails.CHECKIN_TIME));

                            await PushAsync(newPage, false);

                            break;
                        case ScheduleMenuItem.VOICE_RECORDING:

                            if (Core.Utility.Settings.Current.IS_READ)
                            {
                                await DisplayAlert("Alert!", "Schedule has already been approved. You are not able to make changes.", "Ok");
                                this.ViewModel.IsBusy = false;
                                return;
                            }

                            if (String.IsNullOrWhiteSpace(this.ViewModel.ScheduleDetails.CHECKIN_TIME))
                            {
                                await DisplayAlert("Alert!", "You have not checked in, check in then try again", "Ok");
                                this.ViewModel.IsBusy = false;
                                return;
                            }

                            // Voice recording needs both an unapproved schedule and a check-in.
                            newPage = new VoiceRecordingPage(this.ViewModel.SCHEDULE_NO);

                            await PushAsync(newPage, false);

                            break;

                        case ScheduleMenuItem.PATIENT_IDENTIFICATION:

                            if (Core.Utility.Settings.Current.IS_READ)
                            {
                                await DisplayAlert("Alert!", "Schedule has already been approved. You are not able to make changes.", "Ok");
                                this.ViewModel.IsBusy = false;
                                return;
                            }

                            if (String.IsNullOrWhiteSpace(this.ViewModel.ScheduleDetails.CHECKIN_TIME))
                            {
                                await DisplayAlert("Alert!", "You have not checked in, check in then try again", "Ok");
                                this.ViewModel.IsBusy = false;
                                return;
                            }

                            // Patient identification follows the same two checks and passes
                            // Can_Save_Task to the page.
                            newPage = new PatientIdentificationPage(this.ViewModel.SCHEDULE_NO, this.ViewModel.Can_Save_Task);

                            await PushAsync(newPage, false);

                            break;

                        // For an unknown menu item only the row selection is cleared.
                        default:
                            (sender as ListView).SelectedItem = null;
                            break;
                    }

                    (sender as ListView).SelectedItem = null;

                    // The selection was cleared just above to remove the row highlight; busy is
                    // cleared once the chosen page has been pushed or the dialog has returned.
                    this.ViewModel.IsBusy = false;
                }

            }
            catch (Exception ex)
            {
                this.ViewModel.IsBusy = false;
                ProcessExceptionMessage("ScheduleDetailPage", "lstcontent_ItemTapped", ex);
            }

        }

        #endregion

        #region Utility
        /// <summary>
        /// Shows the mileage and destination prompt through the IUserDialogService dependency and
        /// hands its result to SaveMileage through OnResult. The mileage text comes from a nullable
        /// ToString, which is empty when no value is stored, and a null destination becomes empty
        /// as well. For an approved schedule the OK text is left empty, and SaveMileage also
        /// ignores the result then.
        /// </summary>
        public void UpdateMileage_Destination(bool IsDestination=false)
        {
            try
            {
                IUserDialogService service = Xamarin.Forms.DependencyService.Get<IUserDialogService>();
                service.Prompt(new PromptConfig(ViewModel.ScheduleDetails.MILEAGE.ToString(), ViewModel.ScheduleDetails.DESTINATION ?? "")
                {
                    CancelText = "Cancel",
                    Message = "",
                    OkText = Core.Utility.Settings.Current.IS_READ ? "" : "Save",
                    OnResult = SaveMileage,
                    Title = "MILEAGE & DESTINATION",
                    Placeholder = "Mileage",
                    Type = PromptType.Number,
                });
            }
            catch (Exception xw)
            {
                ProcessExceptionMessage("ScheduleDetailPage", "UpdateMileage", xw);
            }
        }

        /// <summary>
        /// Result callback of the prompt. A cancelled prompt (Ok false) does nothing. Only checks
        /// for a blank mileage and the destination rules are made before saving through
        /// UpdateMileageDestination.
        /// </summary>
        private async void  SaveMileage(PromptResult obj)
        {
            try
            {
                if (!await CheckInternet())
                    return;
                if (await SignOutIfSessionExpired())
                    return;
                if (Core.Utility.Settings.Current.IS_READ)
                    return;
                if (obj.Ok)
                {
                    // Checks only for an empty mileage, whether or not a destination is mandatory.
                    if (String.IsNullOrEmpty(obj.TextMileage))
                    {
                        await DisplayAlert("Error!", "Please enter Miles between 1 to 9999", "OK");
                        return;
                    }
                    // When a destination is mandatory: mileage "12" with a blank destination gets
                    // "Please enter destination."; mileage "0", or one made only of spaces, with
                    // destination "Office" gets "Mileage can not be zero." Since the mileage is
                    // already known to be non-empty, the first test fails only when it trims to
                    // nothing.
                    if (ViewModel.CompanyConfig.DESTINATION_MANDATORY)
                    {
                        if (!String.IsNullOrEmpty(obj.TextMileage.Trim()) &&
                        String.IsNullOrEmpty(obj.TextDestination.Trim()))
                        {
                            await DisplayAlert("Alert!", "Please enter destination.", "OK");
                            return;
                        }
                        if ((String.IsNullOrEmpty(obj.TextMileage.Trim()) || obj.TextMileage == "0") &&
                        !String.IsNullOrEmpty(obj.TextDestination.Trim()))
                        {
                            await DisplayAlert("Alert!", "Mileage can not be zero.", "OK");
                            return;
                        }
                    }
                    

                    // Busy covers only the save call; LoadingMessage is cleared after it as well,
                    // so no leftover text shows with the indicator next time.
                    this.ViewModel.IsBusy = true;
                    await this.ViewModel.UpdateMileageDestination(obj.TextMileage, obj.TextDestination);
                    this.ViewModel.IsBusy = false;
                    this.ViewModel.LoadingMessage = "";
                }

            }
            catch (Exception xe)
            {
                this.ViewModel.IsBusy = false;
                this.ViewModel.LoadingMessage = "";
                ProcessExceptionMessage("ScheduleDetailPage", "SaveMileage", xe);
            }
        }

        /// <summary>
        /// Returns a Task so OnAppearing can await it before reading ScheduleDetails. It sets both
        /// IsProcessing and IsBusy while fetching, so an overlapping call returns early, and the
        /// guard returns leave both flags as they were.
        /// </summary>
        public async Task LoadScheduleDetails()
        {
            try
            {

                if (!await CheckInternet())
                    return;
                if (await SignOutIfSessionExpired())
                    return;
                if (ViewModel.IsProcessing)
                    return;
                if (this.ViewModel.IsBusy)
                    return;

                this.ViewModel.IsProcessing = true;
                this.ViewModel.IsBusy = true;

                TResult Response = await this.ViewModel.FetchScheduleDetails();

                // Success is Code equal to ServiceResponseCode.SUCCESS cast to int; any other code
                // goes to ProcessErrorCode.
                if (Response.Code.Equals((int)ServiceResponseCode.SUCCESS))
                {
                    // IsLoading true makes the status and check cards visible through their
                    // binding.
                    this.ViewModel.IsLoading = true;
                    this.ViewModel.IsBusy = false;
                }
                else
                {

                    await ProcessErrorCode(Response);
                }

                // Both flags are cleared on success and on error codes alike; the catch block
                // clears them on exceptions.
                this.ViewModel.IsProcessing = false;
                this.ViewModel.IsBusy = false;


            }
            catch (Exception e)
            {
                this.ViewModel.IsBusy = false;
                this.ViewModel.IsProcessing = false;
                ProcessExceptionMessage("ScheduleDetailPage", "OnLoad", e);
            }
        }

         /// <summary>
         /// Gets a position early, but only when check-in or check-out is enabled, so a later
         /// check-in can reuse it through CheckLocationStatus instead of waiting for a new fix.
         /// Failures are only logged, and the page still works without a cached position.
         /// </summary>
         async void GetLocationOnLoad()
        {
            try
            {
                if (ViewModel.EnableCheckIn || ViewModel.EnableCheckOut)
                {
                    if (geolocator == null)
                    {
                        geolocator = CrossGeolocator.Current;
                        // Sets a desired accuracy of 50, in the plugin's meters, before listening
                        // starts.
                        geolocator.DesiredAccuracy = 50;
                            await geolocator.StartListeningAsync(1, 1);
                    }
                    // With location services off nothing is fetched, and locatorInfo stays empty.
                    // CheckLocationStatus then falls through to GetCurrentLocation, which reports
                    // the disabled service with code 106.
                    if (geolocator.IsGeolocationEnabled)
                    {
                        _Ctoken = new CancellationTokenSource();
                        
                            // The request times out after 60000 ms. The continuation has no
                            // scheduler, so it writes locatorInfo off the UI thread. A faulted or
                            // canceled request leaves the earlier values, because Result is read
                            // only after a successful run.
                            await geolocator.GetPositionAsync(60000, _Ctoken.Token).ContinueWith((t) =>
                            {
                                if (t.Status == TaskStatus.RanToCompletion)
                                {
                                    locatorInfo.Lat = t.Result.Latitude;
                                    locatorInfo.Long = t.Result.Longitude;
                                    locatorInfo.Accuracy = t.Result.Accuracy;
                                    // The plugin's DateTimeOffset timestamp is stored as local
                                    // time, the form the freshness check in CheckLocationStatus
                                    // works on.
                                    locatorInfo.TimeStamp = t.Result.Timestamp.ToLocalTime().DateTime;
                                }
                            });

                    }
                }
            }
            catch (Exception rt)
            {
                WriteExceptionLog(rt);
            }
        }

        /// <summary>
        /// Returns the cached position when locatorInfo has one and
        /// IsPreviousTimeStampOlderThanSecound(60) is false, with status Found and Code 1. For
        /// example, a fix taken 20 seconds after the page loaded is reused for a check-in made
        /// shortly after; otherwise a fresh position is requested. forCheckIn is only passed on.
        /// </summary>
        private async Task<LocationResult> CheckLocationStatus(bool forCheckIn)
        {
            LocationResult res = new LocationResult();
            try
            {

                if (locatorInfo.HasLocation && !locatorInfo.IsPreviousTimeStampOlderThanSecound(60))
                {
                    res.status = LocationStatus.Found;
                    res.Latitude = locatorInfo.Lat;
                    res.Longitude = locatorInfo.Long;
                    res.Code = 1;
                    res.IsSucess = true;

                    return res;
                }

                res = await GetCurrentLocation(forCheckIn);

            }
            catch (Exception tr)
            {
                // On an exception the status becomes Error, and HandleCheckinCheckout shows the
                // error with whatever Code the result holds.
                res.status = LocationStatus.Error;
                WriteExceptionLog(tr);
            }

            return res;

        }

        /// <summary>
        /// Requests a fresh position and maps the outcome to a LocationResult code: 101 when not
        /// authorized, 102 for other geolocation errors, 103 for other exceptions in a faulted
        /// task, 104 for a faulted task with no exception, 105 when canceled, 106 when location
        /// services are off, and 107 when this method throws. A Found result does not set Code.
        /// </summary>
        private async Task<LocationResult> GetCurrentLocation(bool forCheckIn)
        {
            LocationResult res = new LocationResult();
            try
            {
                // Every fresh request starts with a one-second wait, so this path always takes at
                // least that long.
                await Task.Delay(1000);
                if (geolocator == null)
                {
                    geolocator = CrossGeolocator.Current;

                    geolocator.DesiredAccuracy = 50;



                }
                if (geolocator.IsGeolocationEnabled)
                {
                        // Cancels a still-pending request, such as the load-time one; that
                        // continuation then sees Canceled and leaves locatorInfo as it was.
                        if (_Ctoken != null)
                            _Ctoken.Cancel();
                    // Only iOS starts listening here, which also restarts the listener that
                    // OnDisappearing stopped.
                    if (Device.OS == TargetPlatform.iOS)
                    {
                        if (!geolocator.IsListening)
                            await geolocator.StartListeningAsync(1, 1);
                    }
                    _Ctoken = new CancellationTokenSource();
                    // The continuation runs on the captured UI synchronization context, and
                    // awaiting it means res is fully set before this method returns.
                    await geolocator.GetPositionAsync(60000, _Ctoken.Token).ContinueWith((t) =>
                    {
                        if (t.Status == TaskStatus.RanToCompletion)
                        {
                            res.status = LocationStatus.Found;
                            res.Latitude = t.Result.Latitude;
                            res.Longitude = t.Result.Longitude;
                            res.IsSucess = true;
                        }
                        else if (t.Status == TaskStatus.Faulted)
                        {
                            if (t.Exception != null)
                            {
                                // Handle visits each inner exception of the AggregateException and
                                // returns true for all of them, so nothing is rethrown; with
                                // several inner exceptions, the last one decides res.
                                t.Exception.Handle((x) =>
                                {
                                    if (x is GeolocationException)
                                    {
                                        if (((GeolocationException)x).Error == GeolocationError.Unauthorized)
                                        {
                                            res.status = LocationStatus.NotEnalbed;
                                            res.Code = 101;
                                            res.IsSucess = false;
                                        }
                                        else
                                        {

                                            res.status = LocationStatus.NotFound;
                                            res.Code = 102;
                                            res.IsSucess = false;
                                        }
                                    }
                                    else if (x != null)
                                    {
                                        res.status = LocationStatus.Error;
                                        res.Code = 103;
                                        res.IsSucess = false;
                                    }
                                    return true;
                                });
                            }
                            else
                            {
                                res.status = LocationStatus.Error;
                                res.Code = 104;
                                res.IsSucess = false;
                            }
                        }
                        else if (t.Status == TaskStatus.Canceled)
                        {
                            res.status = LocationStatus.NotFound;
                            res.Code = 105;
                            res.IsSucess = false;
                        }
                    }, TaskScheduler.FromCurrentSynchronizationContext());
                }
                else
                {
                    res.status = LocationStatus.NotEnalbed;
                    res.Code = 106;
                    res.IsSucess = false;
                }
            }
            catch (Exception te)
            {
                WriteExceptionLog(te);
                res.Code = 107;
                res.status = LocationStatus.Error;
            }
            return res;
        }

        /// <summary>
        /// Runs one check-in or check-out in order: view model validation, the screening check for
        /// check-ins, the location lookup, the geofencing check, then the save. Any failing step
        /// shows its message and stops; exceptions are only logged, so the caller still clears busy
        /// and restores the opacity.
        /// </summary>
        private async Task HandleCheckinCheckout(bool isCheckin)
        {

            try
            {

                // When validation fails, the view model's MESSAGE_DESC is shown as the reason.
                bool isValid = await this.ViewModel.ValidateCheckInOut(isCheckin);

                if (!isValid)
                {
                    await DisplayAlert("Error!", this.ViewModel.MESSAGE_DESC, "Ok");
                    return;
                }


                // The && short-circuits, so IsAllScreeningQuestionNotAnswered is called only for
                // check-ins and the mandatory setting is read only after it.
                if (isCheckin && await ViewModel.IsAllScreeningQuestionNotAnswered() &&
                    DraveTo.Core.Utility.Settings.Current.COVID19_SCREENING_MANDATORY)
                {
                    await DisplayAlert("Alert!", "You have either not answered all the Screening questions or selected Unexpected answers."
                             , "Ok");
                    return;
                }

                // Shown by lblProcessing, because btnCheckInOut_Clicked has already set IsBusy.
                ViewModel.LoadingMessage = "Getting Location...";
                string locLogs = string.Empty;

                LocationResult locResult = await CheckLocationStatus(isCheckin);

                if (locResult.status == LocationStatus.NotEnalbed)
                {
                    // The accept button "OK" returns true; only "Go to Settings" returns false and
                    // opens the device settings through the platform's INativeService.
                    if (await DisplayAlert("Location Service Error!", Messages.GetMessage(2008), "OK", "Go to Settings") == false)
                    {
                        try
                        {
                            // Runs on a background thread through Task.Run; any error is logged
                            // and the check-in is still abandoned by the return below.
                            await Task.Run(() => Xamarin.Forms.DependencyService.Get<INativeService>().ReDirectToSettings());
                        }
                        catch (Exception ew)
                        {
                            WriteExceptionLog(ew);
                        }
                    }
                    return;
                }
                else if (locResult.status == LocationStatus.NotFound)
                {
                    locLogs = $"{(isCheckin ? "Checkin" : "Checkout")} Location not found({locResult.Code})";
                    await DisplayAlert("Error!", locLogs, "OK");
                    return;
                }
                else if (locResult.status == LocationStatus.Error)
                {
                    locLogs = $"Error({locResult.Code}) while getting {(isCheckin ? "Checkin" : "Checkout")} Location";
                    await DisplayAlert("Error!", locLogs, "OK");
                }

                if (locResult.status == LocationStatus.Found)
                {
                    double distance = 0d;

                    // ValidateGeoFencing returns an error text; an empty string means the position
                    // passed.
                    locLogs = this.ViewModel.ValidateGeoFencing(isCheckin, locResult.Latitude, locResult.Longitude, out distance);

                    if (!String.IsNullOrEmpty(locLogs))
                    {
                        await DisplayAlert("Error!", locLogs, "OK");
                        return;
                    }
                   
                    await ViewModel.UpdateCheckInOut(isCheckin, locResult.Latitude, locResult.Longitude);
                    // Saves, then sets the refresh flag so the next OnAppearing fetches the
                    // updated check-in or check-out times.
                    DraveTo.Core.Utility.Settings.Current.IS_REFRESH_REQUIRED = true;
                }

            }
            catch (Exception ex)
            {
                WriteExceptionLog(ex);
            }
        }

        /// <summary>
        /// Asks about injury during the shift and saves the acknowledgement. The saved flag is the
        /// inverse of the answer: "Yes" saves false and "No" saves true. Cancel, or dismissing the
        /// sheet, saves nothing.
        /// </summary>
        async void GetCaregiverAck()
        {
            try
            {
                if (ViewModel.IsBusy)
                    return;

                this.ViewModel.IsBusy = true;

                // DisplayActionSheet returns the text of the chosen button, "Cancel" for the
                // cancel button, and that text selects the case below.
                var answer = await DisplayActionSheet("Were you injured during the shift?", "Cancel", null, "Yes", "No");
                
                switch (answer)
                {
                    case "Yes":
                        await ViewModel.SaveCaregiverAck(false);
                        break;

                    case "No":
                        await ViewModel.SaveCaregiverAck(true);
                        break;

                }

                this.ViewModel.IsBusy = false;
            }
            catch(Exception wcs)
            {
                this.ViewModel.IsBusy = false;
                ProcessExceptionMessage("ScheduleDetailPage", "GetCaregiverAck", wcs);
            }
        }

        /// <summary>
        /// Asks whether there is reimbursable mileage. "Yes" opens the mileage prompt; "No" saves
        /// mileage "0" with an empty destination and true as the third argument. Cancel saves
        /// nothing.
        /// </summary>
        async void GetMileageOption()
        {
            try
            {
                if (ViewModel.IsBusy)
                    return;

                this.ViewModel.IsBusy = true;

                var answer = await DisplayActionSheet("Do you have any reimbursable mileage for today?", "Cancel", null, "Yes", "No");

                switch (answer)
                {
                    case "Yes":
                        // UpdateMileage_Destination does not wait for the user; the entered values
                        // reach SaveMileage through the prompt's OnResult callback, and
                        // SaveMileage sets busy again for its own save.
                        UpdateMileage_Destination();
                        break;

                    case "No":
                        
                        await ViewModel.UpdateMileageDestination("0", "",true);
                        break;

                }

                this.ViewModel.IsBusy = false;
            }
            catch (Exception wcs)
            {
                this.ViewModel.IsBusy = false;
                ProcessExceptionMessage("ScheduleDetailPage", "GetCaregiverAck", wcs);
            }
        }

        #endregion




    }
}
