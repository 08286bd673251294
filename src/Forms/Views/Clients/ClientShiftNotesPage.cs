/*
 * Shows one client's profile header and that client's shift notes, with a three-way filter between
 * Mine, Other's and All. The constructor stores the client number on the view model and builds the
 * layout, whose labels, image and list bind to ClientProfileViewModel properties. OnAppearing
 * loads the profile and notes once per page instance and refreshes the profile picture on every
 * appearance. The filter writes ShiftNotesBY as 0, 1 or 2 and reloads the notes. iOS and Android
 * show the filter as a segment control and other platforms as three buttons, each with its own
 * click handler and guard.
 */
using System;

using Xamarin.Forms;
using System.Collections.Generic;
using System.Threading.Tasks;
using DraveTo.Core;
using DraveTo.Core.Models.DataModels;
using DraveTo.Forms.Helpers;
using DraveTo.Core.Infras;
using DraveTo.Forms.ListCells;
using DraveTo.Forms.CustomControls;
using DraveTo.Core.ViewModels;
using DraveTo.Core.Models.JSON;
using DraveTo.Forms.Views.Clients;


namespace DraveTo.Forms.Views.Clients
{
    public class ClientShiftNotesPage : BasePage<ClientProfileViewModel>
    {
        private ClientShiftNotesItem _olditem;

        ListView ShiftNotesList = null;
        public ClientShiftNotesPage(int ClientNo)
        {
            try
            {
                this.Title = "Client Shift Notes";
                // This is set before Initialize and before OnAppearing's loads, so the view model
                // already holds the client number when those loads run.
                ViewModel.CLIENT_NO = ClientNo;

                Initialize();

            }
            catch (Exception ex)
            {
                this.ProcessExceptionMessage("ClientShiftNotes", "Constructor", ex);
            }

        }
        protected override async void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                // IsViewLoaded limits the profile and notes fetch to the first appearance.
                // Returning to the page keeps the loaded data and the currently selected filter.
                if (!IsViewLoaded)
                {
                    await ViewModel.GetClientProfileItem();
                    await ViewModel.GetClientShiftNotes();
                    IsViewLoaded = true;
                }
                // The picture fetch runs on a background task that is not awaited. OnAppearing
                // therefore finishes without waiting for it, and its exceptions never reach the
                // catch below.
                Task.Run(async () =>
                {
                    await ViewModel.GetClientProfilePic();
                });
            }
            catch (Exception ex)
            {
                ProcessExceptionMessage("ClientShiftNotes", "OnAppearing", ex);
            }

        }
        public void Initialize()
        {
            try
            {
              
                Xamarin.Forms.Image profilepicimage = new Xamarin.Forms.Image()
                {
                    HeightRequest = 100,
                    WidthRequest = 100,
                    BackgroundColor = BrareMexColor.White.ToFormsColor()
                };
                // ProfilePicConverter turns the view model's ClientProfielPic into the image
                // source. OneWay means the image never writes a value back.
                profilepicimage.SetBinding(Xamarin.Forms.Image.SourceProperty, new Binding(path: nameof(ViewModel.ClientProfielPic), mode: BindingMode.OneWay, converter: new ProfilePicConverter()));

                var profileImageStack = new CalrarelVerticalStackContent(profilepicimage)
                {
                    BackgroundColor = BrareMexColor.ThemeGray.ToFormsColor(),
                    Padding = 2,


                };

                var labelname = new CalrarelLabel(NamedSize.Small, align: Align.Left)
                {
                    TextColor = Color.FromHex("#3A75B5")
                };
                labelname.SetBinding(Xamarin.Forms.Label.TextProperty, new Binding("ClientProfile.CLIENT_NAME"));
                labelname.LineBreakMode = LineBreakMode.TailTruncation;

                var labelgender = new CalrarelLabel(NamedSize.Micro, align: Align.Left)
                {
                    TextColor = Color.Gray,
                };
                labelgender.SetBinding(Xamarin.Forms.Label.TextProperty, new Binding("ClientProfile.GENDER_NAME"));

                var labelage = new CalrarelLabel(NamedSize.Micro, " ", align: Align.Left)
                {
                    TextColor = Color.Gray,
                };
                labelage.SetBinding(Xamarin.Forms.Label.TextProperty, new Binding("ClientProfile.AGE"));

                var labelgenderstackcontent = new CalrarelHorizontalStackContent(labelgender, labelage)
                {
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    Spacing = 5,
                    Padding = 0,

                };


                var CalrarelVsContentLabels = new CalrarelVerticalStackContent(labelname, labelgenderstackcontent)
                {
                    HorizontalOptions = LayoutOptions.CenterAndExpand,

                };

                CalrarelHorizontalStackContent clientprofilestackcontent = new CalrarelHorizontalStackContent(profileImageStack, CalrarelVsContentLabels)
                {
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Spacing = 0,
                };

                // The segment order matches the filter values: index 0 is Mine, 1 is Other's and 2
                // is All. These are the same numbers the buttons below carry as CommandParameter.
                BrareMexSegmentControl segmentControl = new BrareMexSegmentControl()
                {
                    SegmentNames = new string[] { "Mine", "Other's", "All" },
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.FillAndExpand,

                };

                // This binding is OneWay, so the control shows the current ShiftNotesBY but never
                // writes the index back itself. ShiftNotesSegment_OnSegmentClick does that
                // writing.
                segmentControl.SetBinding<ClientProfileViewModel>(BrareMexSegmentControl.SelectedSegmentIndexProperty, vm => vm.ShiftNotesBY, BindingMode.OneWay, null, "0");
                segmentControl.OnSegmentClick += ShiftNotesSegment_OnSegmentClick;
                ContentView SegmentcontentView = new ContentView()
                {
                    Content = segmentControl,
                    Padding = new Thickness(5, 5),
                    HorizontalOptions = LayoutOptions.FillAndExpand,

                };
                var ContentColleciton = new CalrarelHorizontalStackContent(SegmentcontentView)
                {
                    Spacing = 1,
                    VerticalOptions = LayoutOptions.Start,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    BackgroundColor = Color.White
                };
                CalrarelCardView cardView = new CalrarelCardView(ContentColleciton);

                CalrarelHorizontalStackContent buttonShiftNotesStack = new CalrarelHorizontalStackContent(cardView)
                {
                    Spacing = 0,
                    Padding = 0,
                    VerticalOptions = LayoutOptions.Start,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                };

                var btnMine = new Xamarin.Forms.Button()
                {

                    Text = "Mine",

                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                // Each button passes its own index as a string converter parameter, matching its
                // CommandParameter, so both of its colours follow which filter value ShiftNotesBY
                // currently holds.
                btnMine.SetBinding(Xamarin.Forms.Button.BackgroundColorProperty, new Xamarin.Forms.Binding("ShiftNotesBY", BindingMode.OneWay, new DaySpanBackgroundColorConverter(), "0"));
                btnMine.SetBinding(Xamarin.Forms.Button.TextColorProperty, new Xamarin.Forms.Binding("ShiftNotesBY", BindingMode.OneWay, new DaySpanForegroundColorConverter(), "0"));
                btnMine.Clicked += BtnShiftNotes_Clicked;
                btnMine.CommandParameter = 0;

                var btnOthers = new Xamarin.Forms.Button()
                {

                    Text = "Other's",
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                btnOthers.SetBinding(Xamarin.Forms.Button.BackgroundColorProperty, new Xamarin.Forms.Binding("ShiftNotesBY", BindingMode.OneWay, new DaySpanBackgroundColorConverter(), "1"));
                btnOthers.SetBinding(Xamarin.Forms.Button.TextColorProperty, new Xamarin.Forms.Binding("ShiftNotesBY", BindingMode.OneWay, new DaySpanForegroundColorConverter(), "1"));
                btnOthers.Clicked += BtnShiftNotes_Clicked;
                btnOthers.CommandParameter = 1;

                var btnAll = new Xamarin.Forms.Button()
                {

                    Text = "All",

                    HorizontalOptions = LayoutOptions.FillAndExpand
                };
                btnAll.SetBinding(Xamarin.Forms.Button.BackgroundColorProperty, new Xamarin.Forms.Binding("ShiftNotesBY", BindingMode.OneWay, new DaySpanBackgroundColorConverter(), "2"));
                btnAll.SetBinding(Xamarin.Forms.Button.TextColorProperty, new Xamarin.Forms.Binding("ShiftNotesBY", BindingMode.OneWay, new DaySpanForegroundColorConverter(), "2"));
                btnAll.Clicked += BtnShiftNotes_Clicked;
                btnAll.CommandParameter = 2;

                var shiftNotesByButtons = new CalrarelHorizontalStackContent(btnMine, btnOthers, btnAll)
                {
                    Spacing = 1,
                    VerticalOptions = LayoutOptions.Start,
                    BackgroundColor = Color.White
                };

                // Pulling to refresh runs the view model's RefreshCommand, and the spinner follows
                // IsProcessing. RowHeight -1 together with HasUnevenRows lets each note cell size
                // itself to its content.
                ShiftNotesList = new ListView(ListViewCachingStrategy.RecycleElement)
                {
                    HasUnevenRows = true,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    IsPullToRefreshEnabled = true,
                    IsRefreshing = true,
                    RowHeight = -1,
                    RefreshCommand = ViewModel.RefreshCommand,

                };

                ShiftNotesList.SetBinding(ListView.IsRefreshingProperty, new Binding(nameof(ViewModel.IsProcessing)));

                ShiftNotesList.ItemTemplate = new DataTemplate(typeof(ClientShiftNotesCell));

                ShiftNotesList.SetBinding(Xamarin.Forms.ItemsView<Cell>.ItemsSourceProperty, new Binding(nameof(ViewModel.ClientShiftNoteList), BindingMode.OneWay));

                ShiftNotesList.Header = "Notes List";

                // OnPlatform picks in the order iOS, Android, other. iOS and Android get the
                // card-wrapped segment control, and other platforms get the row of three buttons.
                // Both feed the same ShiftNotesBY.
                var CalrarelShiftNotesStackContent = new CalrarelVerticalStackContent(Device.OnPlatform(buttonShiftNotesStack, buttonShiftNotesStack, shiftNotesByButtons), ShiftNotesList)
                {
                    VerticalOptions = LayoutOptions.End,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(0, 0, 0, 2)
                };

                var CalrarelStackContentMainPage = new CalrarelVerticalStackContent(clientprofilestackcontent, CalrarelShiftNotesStackContent)
                {
                    Padding = 0,
                    Spacing = 0,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    BackgroundColor = Color.FromHex("#F5F5F5"),

                };


                Content = CalrarelStackContentMainPage;

            }
            catch (Exception ex)
            {
                this.ProcessExceptionMessage("ClientShiftNotes", "Initialize", ex);
            }
        }
        /// <summary>
        /// The button path first checks connectivity and the session. It then ignores taps while
        /// IsLoading is set, or when the tapped filter is already selected. For example, tapping
        /// Mine while ShiftNotesBY is 0 causes no reload.
        /// </summary>
        private async void BtnShiftNotes_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (!await base.CheckInternet())
                    return;
                if (await SignOutIfSessionExpired()) return;
                Xamarin.Forms.Button btn = sender as Xamarin.Forms.Button;
                if (ViewModel.IsLoading)
                    return;
                // CommandParameter was assigned a boxed int above, so this cast simply unboxes it.
                if (ViewModel.ShiftNotesBY == ((int)btn.CommandParameter))
                    return;
                ViewModel.IsLoading = true;
                ViewModel.ShiftNotesBY = (int)btn.CommandParameter;
                await ViewModel.GetClientShiftNotes();
                ViewModel.IsLoading = false;
            }
            catch (Exception ex)
            {
                // IsLoading is also cleared here, because otherwise a failed load would leave
                // every later button tap ignored by the guard above.
                ViewModel.IsLoading = false;
                this.ProcessExceptionMessage("ScheduleListPage", "btnDay_Clicked", ex);
            }

        }
        /// <summary>
        /// The segment path has no connectivity check, and it reloads even when the same segment is
        /// chosen again. It uses IsBusy as its guard instead of IsLoading.
        /// </summary>
        private async void ShiftNotesSegment_OnSegmentClick(object s, int SelectedIndex)
        {
            try
            {
                if (await SignOutIfSessionExpired())
                    return;
                if (ViewModel.IsBusy)
                    return;
                ViewModel.IsBusy = true;
                ViewModel.ShiftNotesBY = SelectedIndex;
                await ViewModel.GetClientShiftNotes();
                ViewModel.IsBusy = false;
            }
            catch (Exception ex)
            {
                // Clearing IsBusy on failure keeps later segment clicks from being ignored by the
                // guard above.
                ViewModel.IsBusy = false;
                WriteExceptionLog(ex);
            }

        }
        /// <summary>
        /// Removing the item and reinserting it at its old index keeps the order unchanged, while
        /// the collection sees a remove and an insert for that row. Initialize then rebuilds the
        /// whole page content. The item must already be in the list; otherwise IndexOf returns -1
        /// and Insert throws.
        /// </summary>
        void UpDateList(ClientShiftNotesItem item)
        {
            int index = ViewModel.ClientShiftNoteList.IndexOf(item);
            ViewModel.ClientShiftNoteList.Remove(item);
            ViewModel.ClientShiftNoteList.Insert(index, item);
            Initialize();
        }
        /// <summary>
        /// Estimates the height a note's text needs. It builds a detached gray label at font size
        /// 11 holding the text, and measures it against the label's own Bounds width with unbounded
        /// height. It then returns the minimum height from that measurement. The method is static,
        /// so it needs no page instance.
        /// </summary>
        public static double textViewDidChange(string text)
        {
            var notetext = new CalrarelLabel(NamedSize.Medium, textProp: text, align: Align.Left)
            {
                TextColor = Color.Gray,
                FontSize = 11

            };
            var measurednotes = notetext.Measure(notetext.Bounds.Size.Width, float.MaxValue, MeasureFlags.None);
            return measurednotes.Minimum.Height;

        }



    }
}
