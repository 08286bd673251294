/*
 * Builds and runs a form for entering one new vital-sign reading for a schedule and client. The
 * constructor copies its arguments into the view model, then Initialize builds every row in code
 * with each vital's input row hidden, and SetVisiblity shows only the row that matches the chosen
 * vital type. OnAppearing and the Save handler both check the connection and the session first,
 * then hand work to the view model: loading the reading when the page appears, and validating and
 * saving when Save is tapped. A successful save raises a shared refresh flag and pops the page,
 * and any exception goes to ProcessExceptionMessage with the page and method names.
 */
using DraveTo.Core.Infras;
using DraveTo.Core.ViewModels;
using DraveTo.Forms.CustomControls;
using System;
using Xamarin.Forms;

namespace DraveTo.Forms.Views.Schedules
{
    public class VitalNewReadingPage : BasePage<VitalsNewReadingViewModel>
    {
        /// <summary>
        /// The vital rows are kept as fields so SetVisiblity can reveal one after Initialize builds
        /// them, and each one starts hidden. Blood pressure uses a vertical stack because it holds
        /// two rows, SYS and DIA.
        /// </summary>
        private CalrarelHorizontalStackContent tempLayout;
        private CalrarelHorizontalStackContent gulcoseLayout;
        private CalrarelHorizontalStackContent PulseLayout;
        private CalrarelHorizontalStackContent o2SatLayout;
        private CalrarelHorizontalStackContent weightLayout;
        private CalrarelVerticalStackContent bpLayout;
        private CalrarelButtonFixedWidth saveButton;
        /// <summary>
        /// The order of steps matters here. The view model values are set before SetVisiblity,
        /// which switches on ViewModel.VitalType. SetVisiblity must also follow Initialize, because
        /// it dereferences the layout fields that Initialize assigns.
        /// </summary>
        public VitalNewReadingPage(VITAL_MENUITEM vitalType, int scheduleId, int clientId, string cl_vital_SIGN)
        {
            try
            {
                // This is a provisional title; OnAppearing replaces it with the text from
                // ViewModel.GetPageTitle().
                Title = "Vital New Reading";
                ViewModel.VitalType = vitalType;
                ViewModel.ScheduleId = scheduleId;
                ViewModel.ClientNo = clientId;
                ViewModel.CL_VITAL_SIGN = cl_vital_SIGN;
                // Removes any toolbar items already on the page, so this form shows none.
                ToolbarItems.Clear();
                Initialize();
                SetVisiblity();
            }
            catch (Exception ex)
            {
                // Errors during construction are reported, not rethrown, so the constructor still
                // completes with whatever content was built before the failure.
                ProcessExceptionMessage("VitalNewReadingPage", "Constructor", ex);
            }
        }

        /// <summary>
        /// This is async void because it overrides a lifecycle method, so this try/catch is the
        /// only place that observes exceptions from the awaited checks.
        /// </summary>
        protected override async void OnAppearing()
        {
            try
            {
                // With no connection, or once the session has been ended, the method returns
                // before base.OnAppearing runs and before any reading is loaded.
                if (await CheckInternet() == false)
                    return;

                if (await SignOutIfSessionExpired())
                    return;

                base.OnAppearing();
                // The title is replaced each time the page appears, overriding the constructor's
                // fixed text.
                this.Title = ViewModel.GetPageTitle();
                // Runs on every appearance, not only the first, because OnAppearing fires each
                // time the page is shown.
                ViewModel.GetVitalReading();
            }
            catch (Exception ex)
            {
                ProcessExceptionMessage("VitalNewReadingPage", "OnAppearing", ex);
            }
        }

        /// <summary>
        /// Each row is a horizontal stack of a left-aligned caption and a right-aligned value,
        /// padded 15 left, 10 top, 10 right and 5 bottom on white. The rows differ only in their
        /// captions, the first string passed to each entry or value label, and whether they start
        /// hidden.
        /// </summary>
        public void Initialize()
        {
            try
            {
                CalrarelLabel readingDateHead = new CalrarelLabel(NamedSize.Small, "Reading Date :", false, false, true, Align.Left);
                readingDateHead.LineBreakMode = LineBreakMode.WordWrap;
                readingDateHead.VerticalOptions = LayoutOptions.Start;
                readingDateHead.HorizontalOptions = LayoutOptions.Start;

                // The date and time rows never have IsVisible set, so they show for every vital
                // type.
                CalrarelLabel readingDateText = new CalrarelLabel(NamedSize.Small, "ReadingDate", true, false, true, Align.Left);
                readingDateText.TextColor = Color.FromHex("#33BBFF");
                readingDateText.HorizontalOptions = LayoutOptions.End;
                readingDateText.IsEnabled = true;
                CalrarelHorizontalStackContent readingDateLayout = new CalrarelHorizontalStackContent(readingDateHead, readingDateText)
                {
                    Spacing = 8,
                    Padding = new Thickness(15, 10, 10, 5),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    BackgroundColor = Color.White
                };

                CalrarelLabel readingTimeHead = new CalrarelLabel(NamedSize.Small, "Reading Time :", false, false, true, Align.Left);
                readingTimeHead.TextColor = Color.Black;
                readingTimeHead.LineBreakMode = LineBreakMode.WordWrap;
                readingTimeHead.VerticalOptions = LayoutOptions.Start;
                readingTimeHead.HorizontalOptions = LayoutOptions.Start;

                CalrarelLabel readingTimeText = new CalrarelLabel(NamedSize.Small, "ReadingTime", true, false, true, Align.Left);
                readingTimeText.TextColor = Color.FromHex("#33BBFF");
                readingTimeText.HorizontalOptions = LayoutOptions.End;
                readingTimeText.IsEnabled = true;
                CalrarelHorizontalStackContent readingTimeLayout = new CalrarelHorizontalStackContent(readingTimeHead, readingTimeText)
                {
                    Spacing = 8,
                    Padding = new Thickness(15, 10, 10, 5),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    BackgroundColor = Color.White
                };

                CalrarelLabel tempHead = new CalrarelLabel(NamedSize.Small, "Temperature (f) :", false, false, true, Align.Left);
                tempHead.LineBreakMode = LineBreakMode.WordWrap;
                tempHead.VerticalOptions = LayoutOptions.Start;
                tempHead.HorizontalOptions = LayoutOptions.Start;

                CalrarelEntry tempText = new CalrarelEntry("Temperature", 150, "");
                tempText.BackgroundColor = Color.FromHex("#F6F6F6");
                tempText.HorizontalOptions = LayoutOptions.End;
                tempText.VerticalOptions = LayoutOptions.StartAndExpand;
                tempText.IsEnabled = true;
                // Starts hidden; SetVisiblity turns it on only when the vital type is TEMP.
                tempLayout = new CalrarelHorizontalStackContent(tempHead, tempText)
                {
                    Spacing = 8,
                    Padding = new Thickness(15, 10, 10, 5),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    BackgroundColor = Color.White,
                    IsVisible = false
                };

                CalrarelLabel pulseHead = new CalrarelLabel(NamedSize.Small, "Pulse (bpm) :", false, false, true, Align.Left);
                pulseHead.LineBreakMode = LineBreakMode.WordWrap;
                pulseHead.VerticalOptions = LayoutOptions.Start;
                pulseHead.HorizontalOptions = LayoutOptions.Start;

                CalrarelEntry pulseText = new CalrarelEntry("Pulse", 150, "");
                pulseText.BackgroundColor = Color.FromHex("#F6F6F6");
                pulseText.HorizontalOptions = LayoutOptions.End;
                pulseText.VerticalOptions = LayoutOptions.StartAndExpand;
                pulseText.IsEnabled = true;
                PulseLayout = new CalrarelHorizontalStackContent(pulseHead, pulseText)
                {
                    Spacing = 8,
                    Padding = new Thickness(15, 10, 10, 5),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    BackgroundColor = Color.White,
                    IsVisible = false
                };


                CalrarelLabel sysHead = new CalrarelLabel(NamedSize.Small, "SYS :", false, false, true, Align.Left);
                sysHead.LineBreakMode = LineBreakMode.WordWrap;
                sysHead.VerticalOptions = LayoutOptions.Start;
                sysHead.HorizontalOptions = LayoutOptions.Start;

                CalrarelEntry sysText = new CalrarelEntry("BloodPressureSYS", 150, "");
                sysText.BackgroundColor = Color.FromHex("#F6F6F6");
                sysText.HorizontalOptions = LayoutOptions.End;
                sysText.VerticalOptions = LayoutOptions.StartAndExpand;
                sysText.IsEnabled = true;
                // The SYS and DIA rows have no IsVisible of their own, so bpLayout below hides or
                // shows both together.
                CalrarelHorizontalStackContent bpSysLayout = new CalrarelHorizontalStackContent(sysHead, sysText)
                {
                    Spacing = 8,
                    Padding = new Thickness(15, 10, 10, 5),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    BackgroundColor = Color.White
                };

                CalrarelLabel diaHead = new CalrarelLabel(NamedSize.Small, "DIA :", false, false, true, Align.Left);
                diaHead.LineBreakMode = LineBreakMode.WordWrap;
                diaHead.VerticalOptions = LayoutOptions.Start;
                diaHead.HorizontalOptions = LayoutOptions.Start;

                CalrarelEntry diaText = new CalrarelEntry("BloodPressureDIA", 150, "");
                diaText.BackgroundColor = Color.FromHex("#F6F6F6");
                diaText.HorizontalOptions = LayoutOptions.End;
                diaText.VerticalOptions = LayoutOptions.StartAndExpand;
                diaText.IsEnabled = true;
                CalrarelHorizontalStackContent bpdiaLayout = new CalrarelHorizontalStackContent(diaHead, diaText)
                {
                    Spacing = 8,
                    Padding = new Thickness(15, 10, 10, 5),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    BackgroundColor = Color.White
                };
                // The inner rows' padding adds to this container's padding. The SYS and DIA
                // captions therefore sit 15 + 15 = 30 units from the left edge and 10 + 10 = 20
                // below the top of the group, while single-vital rows sit at 15.
                bpLayout = new CalrarelVerticalStackContent(
                    bpSysLayout, bpdiaLayout)
                {
                    Spacing = 8,
                    Padding = new Thickness(15, 10, 10, 5),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    BackgroundColor = Color.White,
                    IsVisible = false
                };

                CalrarelLabel o2SatHead = new CalrarelLabel(NamedSize.Small, "O2 Sat (%) :", false, false, true, Align.Left);
                o2SatHead.LineBreakMode = LineBreakMode.WordWrap;
                o2SatHead.VerticalOptions = LayoutOptions.Start;
                o2SatHead.HorizontalOptions = LayoutOptions.Start;

                CalrarelEntry o2SatText = new CalrarelEntry("O2Sat", 150, "");
                o2SatText.BackgroundColor = Color.FromHex("#F6F6F6");
                o2SatText.HorizontalOptions = LayoutOptions.End;
                o2SatText.VerticalOptions = LayoutOptions.StartAndExpand;
                o2SatText.IsEnabled = true;
                o2SatLayout = new CalrarelHorizontalStackContent(o2SatHead, o2SatText)
                {
                    Spacing = 8,
                    Padding = new Thickness(15, 10, 10, 5),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    BackgroundColor = Color.White,
                    IsVisible = false
                };

                CalrarelLabel weightHead = new CalrarelLabel(NamedSize.Small, "Weight (lbs) :", false, false, true, Align.Left);
                weightHead.LineBreakMode = LineBreakMode.WordWrap;
                weightHead.VerticalOptions = LayoutOptions.Start;
                weightHead.HorizontalOptions = LayoutOptions.Start;

                CalrarelEntry weghtText = new CalrarelEntry("Weight", 150, "");
                weghtText.BackgroundColor = Color.FromHex("#F6F6F6");
                weghtText.HorizontalOptions = LayoutOptions.End;
                weghtText.VerticalOptions = LayoutOptions.StartAndExpand;
                weghtText.IsEnabled = true;
                weightLayout = new CalrarelHorizontalStackContent(weightHead, weghtText)
                {
                    Spacing = 8,
                    Padding = new Thickness(15, 10, 10, 5),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    BackgroundColor = Color.White,
                    IsVisible = false
                };

                CalrarelLabel gulcoseHead = new CalrarelLabel(NamedSize.Small, "Blood Gulcose (mg/dl) :", false, false, true, Align.Left);
                gulcoseHead.LineBreakMode = LineBreakMode.WordWrap;
                gulcoseHead.VerticalOptions = LayoutOptions.Start;
                gulcoseHead.HorizontalOptions = LayoutOptions.Start;

                CalrarelEntry gulcoseText = new CalrarelEntry("Gulcose", 150, "");
                gulcoseText.BackgroundColor = Color.FromHex("#F6F6F6");
                gulcoseText.HorizontalOptions = LayoutOptions.End;
                gulcoseText.VerticalOptions = LayoutOptions.StartAndExpand;
                gulcoseText.IsEnabled = true;
                gulcoseLayout = new CalrarelHorizontalStackContent(gulcoseHead, gulcoseText)
                {
                    Spacing = 8,
                    Padding = new Thickness(15, 10, 10, 5),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    BackgroundColor = Color.White,
                    IsVisible = false
                };


                // The handler is subscribed here, and SaveButton_Clicked guards against re-entry
                // with ViewModel.IsBusy.
                saveButton = new CalrarelButtonFixedWidth("Save", 150);
                saveButton.HorizontalOptions = LayoutOptions.Center;
                saveButton.VerticalOptions = LayoutOptions.CenterAndExpand;
                saveButton.Clicked += SaveButton_Clicked;

                //make the font color white on iOS only
                if (Device.RuntimePlatform == Device.iOS)
                {
                    saveButton.TextColor = Color.White;
                }

                // The button row centres the button instead of filling the width like the other
                // rows.
                CalrarelHorizontalStackContent btnContent = new CalrarelHorizontalStackContent(saveButton)
                {
                    Spacing = 8,
                    Padding = new Thickness(15, 10, 10, 5),
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    BackgroundColor = Color.White
                };

                // Rows stack top to bottom in this order. With Spacing 5 on a #F5F5F5 background
                // and white rows, the 5-unit gaps show as light grey bands between rows. Hidden
                // rows take no space, so only date, time, the chosen vital and Save appear.
                CalrarelVerticalStackContent stackMainLayout = new CalrarelVerticalStackContent(
                    readingDateLayout,
                    readingTimeLayout,
                    tempLayout,
                    gulcoseLayout,
                    bpLayout,
                    PulseLayout,
                    o2SatLayout,
                    weightLayout,
                    btnContent)
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    Padding = new Thickness(0),
                    Spacing = 5,
                    BackgroundColor = Color.FromHex("#F5F5F5")
                };
                this.Content = stackMainLayout;
            }
            catch (Exception ex)
            {
                ProcessExceptionMessage("VitalNewReadingPage", "Initialize", ex);
            }
        }



        /// <summary>
        /// Runs a fixed sequence: connection check, session check, busy guard, validation, save,
        /// and then the refresh flag and pop. The two early returns before the busy check leave
        /// IsBusy untouched.
        /// </summary>
        private async void SaveButton_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (await CheckInternet() == false)
                    return;

                if (await SignOutIfSessionExpired())
                    return;

                // No await separates this check from the assignment below. On the UI thread, a
                // second tap that reaches here while a save is pending sees IsBusy true and
                // returns.
                if (ViewModel.IsBusy)
                    return;

                ViewModel.IsBusy = true;

                // An empty or whitespace-only message means the input passed. Any other text is
                // shown to the user, and nothing is saved.
                var errorMsg = ViewModel.ValidateVitalItem();
                if (string.IsNullOrWhiteSpace(errorMsg))
                {
                    // A false result keeps the page open with its values, and IsBusy is cleared
                    // below so Save can be tapped again.
                    bool isVitalsSend = await ViewModel.SaveVitalReading();
                    if (isVitalsSend)
                    {
                        // Raises the app-wide refresh setting before leaving; this page itself
                        // never reads it.
                        Core.Utility.Settings.Current.IS_REFRESH_REQUIRED = true;
                        // Passing false pops the page without animation.
                        await PopAsync(false);
                    }
                }
                else
                {
                    ShowMessage("Error!", errorMsg);
                }
                // Reached on every non-throwing path after IsBusy was set, including after the pop
                // and after a validation error.
                ViewModel.IsBusy = false;
            }
            catch (Exception ex)
            {
                // Cleared before reporting, so a failed save doesn't leave every later tap ignored
                // by the busy guard.
                ViewModel.IsBusy = false;
                ProcessExceptionMessage("VitalNewReadingPage", "SaveButton_Clicked", ex);
            }
        }

        /// <summary>
        /// Shows at most one vital row. The switch has no default, so any VitalType outside these
        /// six cases leaves every vital row hidden, and the form shows only date, time and Save.
        /// </summary>
        public void SetVisiblity()
        {
            try
            {
                switch (ViewModel.VitalType)
                {
                    case VITAL_MENUITEM.PULSE:
                        PulseLayout.IsVisible = true;
                        break;
                    // BP reveals the SYS and DIA rows together through their shared container.
                    case VITAL_MENUITEM.BP:
                        bpLayout.IsVisible = true;
                        break;
                    case VITAL_MENUITEM.TEMP:
                        tempLayout.IsVisible = true;
                        break;
                    case VITAL_MENUITEM.GULCOSE:
                        gulcoseLayout.IsVisible = true;
                        break;
                    case VITAL_MENUITEM.WEIGHT:
                        weightLayout.IsVisible = true;
                        break;
                    // PULSE_OXIMETRY maps to the O2 Sat row.
                    case VITAL_MENUITEM.PULSE_OXIMETRY:
                        o2SatLayout.IsVisible = true;
                        break;
                }
            }
            catch (Exception ex)
            {
                ProcessExceptionMessage("VitalNewReadingPage", "SetVisiblity", ex);
            }
        }

    }
}
