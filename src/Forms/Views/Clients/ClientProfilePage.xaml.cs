/*
 * Builds, entirely in code, a scrollable profile screen for one client. It shows a header with
 * photo, name, gender and age, then address with notes, email, phone, case manager, a list of
 * additional addresses, and buttons for POC and client pictures. The constructor stores the client
 * number on the view model and builds the view tree once. OnAppearing loads the client details the
 * first time, and every label reaches its data through bindings against the page's binding
 * context, which the typed image binding treats as a ClientProfileViewModel. Address taps go
 * through OpenMapRecognizer_Tapped to GetMapView, and the two button handlers use the view model's
 * IsBusy and IsProcessing flags to refuse a second tap while one is in progress.
 */
using DraveTo.Core.Infras;
using DraveTo.Core.Models.DataModels;
using DraveTo.Core.Models.JSON;
using DraveTo.Core.Services;
using DraveTo.Core.Utility;
using DraveTo.Core.ViewModels;
using DraveTo.Forms.Helpers;
using DraveTo.Views.Clients;
using DraveTo.Views.Schedules;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

using CustomControls = DraveTo.Forms.CustomControls;

namespace DraveTo.Forms.Views.Clients
{
    /// <summary>
    /// This page used to view client detailed view
    /// </summary>
    public class ClientProfilePage : BasePage<ClientProfileViewModel>
    {
        /// <summary>
        /// Profile photo shown in the header. Its Source is bound one-way to the view model's
        /// ClientProfielPic through ProfilePicConverter, so the picture appears whenever the
        /// background fetch in OnAppearing updates that property.
        /// </summary>
        private Image imgclient;
        /// <summary>
        /// The client number is stored on the view model before the view is built, because
        /// OnAppearing's loads and both button handlers read ViewModel.CLIENT_NO. Any exception is
        /// reported through ProcessExceptionMessage and not rethrown, so a failure inside
        /// Initialize leaves the page without content instead of failing the navigation.
        /// </summary>
        public ClientProfilePage(int ClientNo)
        {
            try
            {
                // Removes any toolbar items already on the page, so this screen shows none.
                ToolbarItems.Clear();

                ViewModel.CLIENT_NO = ClientNo;

                //Initialize components
                Initialize();
            }
            catch (Exception ex)
            {
                ProcessExceptionMessage("ClientProfilePage", "Constructor", ex);
            }
        }

        #region Page Lifecycle
        /// <summary>
        /// function for refreshing the page
        /// </summary>
        protected override async void OnAppearing()
        {
            // This is async void, so nothing awaits it and every error must be handled here.
            // base.OnAppearing runs only after the first-time loads finish, and it is skipped when
            // they throw.
            try
            {
                // Reset on every appearance, not only the first.
                Settings.Current.BACK_TO_EXIT = false;
                // IsViewLoaded makes the detail loads run once per page instance. Returning from a
                // pushed page (note, POC, pictures) does not reload the details.
                if (!IsViewLoaded)
                {
                    // Details are fetched before the profile item. IsViewLoaded is set only after
                    // both awaits succeed, so a partial load counts as not loaded.
                    await ViewModel.FetchClientDetails();
                    await ViewModel.GetClientProfileItem();
                    IsViewLoaded = true;
                }
                // The picture fetch is started on the thread pool and not awaited, so it repeats
                // on every appearance. Its exceptions are not caught by the surrounding try block.
                Task.Run(async () =>
                {
                    await ViewModel.GetClientProfilePic();
                });
                base.OnAppearing();
            }
            catch (Exception ex)
            {
                // Clearing the flag after a failure makes the next appearance retry both detail
                // loads.
                IsViewLoaded = false;
                ProcessExceptionMessage("ClientProfilePage", "OnAppearing", ex);
            }
        }

        /// <summary>
        /// Only forwards to the base; the try block routes any failure there to the common error
        /// reporter.
        /// </summary>
        protected override void OnDisappearing()
        {
            try
            {
                base.OnDisappearing();
            }
            catch (Exception ex)
            {
                ProcessExceptionMessage("ClientProfilePage", "OnDisappearing", ex);
            }
        }
        #endregion

        #region Custom functions
        /// <summary>
        /// Function for creating components
        /// </summary>
        public void Initialize()
        {
            // Builds the whole view tree from the inside out. Small stacks are wrapped into
            // sections, the sections into one vertical stack, then a card, a padded root stack and
            // a scroll view. Any exception leaves Content unset and is passed to
            // ProcessExceptionMessage.
            try
            {
                imgclient = new Image()
                {
                    HeightRequest = 140,
                    WidthRequest = 140,
                    BackgroundColor = BrareMexColor.White.ToFormsColor()
                };
                // The typed binding uses a lambda instead of a string path. A rename of
                // ClientProfielPic is therefore caught at compile time, unlike the string paths
                // used everywhere else.
                imgclient.SetBinding<ClientProfileViewModel>(Image.SourceProperty, vm => vm.ClientProfielPic, BindingMode.OneWay, new ProfilePicConverter());

                // The gray stack with padding 2 around the 140 by 140 white image draws a 2-unit
                // gray frame.
                CustomControls.CalrarelVerticalStackContent profileImageStack = new CustomControls.CalrarelVerticalStackContent(imgclient) { BackgroundColor = BrareMexColor.ThemeGray.ToFormsColor(), Padding = 2 };

                Label nameLabel = new CustomControls.CalrarelLabel(NamedSize.Small, "", false, false, true, Core.Infras.Align.Left)
                {
                    TextColor = Color.FromHex("#3A75B5")
                };
                // String binding paths are resolved at runtime. A misspelt path does not throw; it
                // simply leaves the label empty.
                nameLabel.SetBinding(Label.TextProperty, "ClientProfile.CLIENT_NAME");
                nameLabel.LineBreakMode = LineBreakMode.WordWrap;


                Label genderLabel = new CustomControls.CalrarelLabel(NamedSize.Micro, "", false, false, true, Core.Infras.Align.Left)
                {
                    TextColor = Color.Gray
                };
                genderLabel.SetBinding(Label.TextProperty, "ClientProfile.GENDER_NAME");
                Label ageLabel = new CustomControls.CalrarelLabel(NamedSize.Micro, "", false, false, true, Core.Infras.Align.Left)
                {
                    TextColor = Color.Gray
                };
                ageLabel.SetBinding(Label.TextProperty, "ClientProfile.AGE");
                // Gender and age sit side by side, 5 units apart, under the name.
                CustomControls.CalrarelHorizontalStackContent genderStack = new CustomControls.CalrarelHorizontalStackContent(genderLabel, ageLabel) { HorizontalOptions = LayoutOptions.StartAndExpand, Spacing = 5, Padding = 0 };
                CustomControls.CalrarelVerticalStackContent nameStack = new CustomControls.CalrarelVerticalStackContent(nameLabel, genderStack) { HorizontalOptions = LayoutOptions.CenterAndExpand };

                // Zero spacing places the framed photo directly next to the name block.
                CustomControls.CalrarelHorizontalStackContent profileStack = new CustomControls.CalrarelHorizontalStackContent(profileImageStack, nameStack) { HorizontalOptions = LayoutOptions.StartAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand, Spacing = 0 };
                CustomControls.CalrarelVerticalStackContent profileHeaderStack = new CustomControls.CalrarelVerticalStackContent(profileStack) { BackgroundColor = Color.White };


                CustomControls.CalrarelLabel primaryAddressTitle = new CustomControls.CalrarelLabel(NamedSize.Micro, "ADDRESS", false, false, false, Align.Left);
                primaryAddressTitle.TextColor = Color.Gray;

                Label clientAddressLablel = new CustomControls.CalrarelLabel(NamedSize.Small, "", false, false, true, Core.Infras.Align.Left)
                {
                    TextColor = Color.FromHex("#3A75B5")
                };
                clientAddressLablel.SetBinding(Label.TextProperty, "ClientProfile.MAP_ADDRESS");
                clientAddressLablel.LineBreakMode = LineBreakMode.WordWrap;

                CustomControls.CalrarelImage mapicon = new CustomControls.CalrarelImage("_ic_address.png") { HorizontalOptions = LayoutOptions.StartAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand };
                CustomControls.CalrarelHorizontalStackContent primaryAddrStack = new CustomControls.CalrarelHorizontalStackContent(mapicon, clientAddressLablel) { Padding = 0, HorizontalOptions = LayoutOptions.StartAndExpand, Spacing = 10 };

                Label addressnote = new CustomControls.CalrarelLabel(NamedSize.Small, "", false, false, true, Core.Infras.Align.Left)
                {
                    FontSize = 15
                };
                addressnote.SetBinding(Label.TextProperty, "ClientProfile.ADRES_NOTES");
                addressnote.LineBreakMode = LineBreakMode.WordWrap;

                CustomControls.CalrarelImage adresnoteimage = new CustomControls.CalrarelImage("_ic_note.png")
                {
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.Start
                };
                CustomControls.CalrarelHorizontalStackContent adres_note_stack = new CustomControls.CalrarelHorizontalStackContent(adresnoteimage, addressnote)
                {
                    Padding = new Thickness(0, 5, 0, 0),
                    HorizontalOptions = LayoutOptions.StartAndExpand
                };
                // The note row is shown or hidden by HasAdresNotes on the binding context,
                // independent of whether ADRES_NOTES has text.
                adres_note_stack.SetBinding(IsVisibleProperty, "HasAdresNotes");
                CustomControls.CalrarelVerticalStackContent primarycontactStack = new CustomControls.CalrarelVerticalStackContent(primaryAddressTitle, primaryAddrStack, adres_note_stack) { BackgroundColor = Color.White };

                // Contains matches "1" anywhere in the setting string, so values such as "10" also
                // count. When it matches, no tap gesture is attached and the primary address
                // cannot open a map.
                if (!Settings.Current.HideClientDetail.Contains("1"))
                {
                    TapGestureRecognizer mapgesture = new TapGestureRecognizer();
                    primarycontactStack.GestureRecognizers.Add(mapgesture);
                    mapgesture.Tapped += OpenMapRecognizer_Tapped;
                    // This parameter is read back in OpenMapRecognizer_Tapped through
                    // TappedEventArgs.Parameter to choose the primary-address branch.
                    mapgesture.CommandParameter = "Primary";
                }
                CustomControls.CalrarelLabel emailTitle = new CustomControls.CalrarelLabel(NamedSize.Micro, "EMAIL", false, false, false, Align.Left);
                emailTitle.TextColor = Color.Gray;

                CustomControls.BrareMexLabel emailLabel = new CustomControls.BrareMexLabel()
                {
                    TextColor = Color.FromHex("#3A75B5"),
                    FontSize = 14,
                    LineBreakMode = LineBreakMode.WordWrap,
                    actionType = ActionType.EMAIL

                };
                emailLabel.SetBinding(Label.TextProperty, "ClientProfile.EMAIL", BindingMode.OneWay);
                // A fixed width request of 300 limits how wide the email text lays out before
                // wrapping.
                emailLabel.WidthRequest = 300;

                CustomControls.CalrarelImage mailicon = new CustomControls.CalrarelImage("_ic_email.png")
                {
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };
                CustomControls.CalrarelHorizontalStackContent emailstack = new CustomControls.CalrarelHorizontalStackContent(mailicon, emailLabel)
                {
                    Padding = 0,
                    Spacing = 10,
                    HorizontalOptions = LayoutOptions.StartAndExpand
                };
                CustomControls.CalrarelVerticalStackContent emailcontactStack = new CustomControls.CalrarelVerticalStackContent(emailTitle, emailstack) { BackgroundColor = Color.White };


                CustomControls.CalrarelLabel phoneTitle = new CustomControls.CalrarelLabel(NamedSize.Micro, "PHONE", false, false, false, Align.Left);
                phoneTitle.TextColor = Color.Gray;

                CustomControls.CalrarelImage phoneicon = new CustomControls.CalrarelImage("_ic_phone.png")
                {
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand
                };

                CustomControls.BrareMexLabel phoneLabel = new CustomControls.BrareMexLabel()
                {
                    TextColor = Color.FromHex("#3A75B5"),
                    LineBreakMode = LineBreakMode.WordWrap,
                    actionType = ActionType.PHONE
                };
                phoneLabel.SetBinding(Label.TextProperty, "ClientProfile.PHONE_NO");
                phoneLabel.LineBreakMode = LineBreakMode.WordWrap;
                CustomControls.CalrarelHorizontalStackContent phonestack = new CustomControls.CalrarelHorizontalStackContent(phoneicon, phoneLabel)
                {
                    Padding = 0,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    Spacing = 10
                };
                CustomControls.CalrarelVerticalStackContent phonecontactStack = new CustomControls.CalrarelVerticalStackContent(phoneTitle, phonestack) { BackgroundColor = Color.White };

                // Section header built by GetHeaderStack, with a gray background matching the
                // page.
                StackLayout addresstitlestack = GetHeaderStack("CONTACT INFORMATION");
                StackLayout additionaladresstitlestack = GetHeaderStack("ADDITIONAL ADDRESS");
                // The additional-address header is shown by HasAdditionalAdres, while the list
                // below is shown by ClientProfile.IS_MultiAddres. The two can differ, leaving a
                // header without its list or a list without its header.
                additionaladresstitlestack.SetBinding(IsVisibleProperty, "HasAdditionalAdres");
                // RecycleElement reuses cells across rows, so each row must take all per-item data
                // from bindings. The tap handlers read the tapped label's BindingContext at tap
                // time, which keeps them correct when a cell is reused.
                ListView list = new ListView(ListViewCachingStrategy.RecycleElement)
                {
                    ItemTemplate = new DataTemplate(() =>
                    {
                        CustomControls.CalrarelLabel d_aType = new CustomControls.CalrarelLabel(NamedSize.Small, "ADDRESS_TYPE", true, false, true, Align.Left)
                        {
                            LineBreakMode = LineBreakMode.WordWrap,
                            HorizontalTextAlignment = TextAlignment.Start,
                            VerticalOptions = LayoutOptions.CenterAndExpand,
                            HorizontalOptions = LayoutOptions.Start
                        };

                        CustomControls.CalrarelImage d_Image = new CustomControls.CalrarelImage("_ic_phone.png")
                        {
                            HorizontalOptions = LayoutOptions.StartAndExpand,
                            VerticalOptions = LayoutOptions.CenterAndExpand
                        };

                        CustomControls.BrareMexLabel d_phoneLabel = new CustomControls.BrareMexLabel()
                        {
                            TextColor = Color.FromHex("#3A75B5"),
                            LineBreakMode = LineBreakMode.WordWrap,
                            actionType = ActionType.PHONE
                        };

                        d_phoneLabel.SetBinding(Label.TextProperty, "PHONE");
                        CustomControls.CalrarelHorizontalStackContent d_phoneStack = new CustomControls.CalrarelHorizontalStackContent(d_Image, d_phoneLabel)
                        {
                            Padding = 0,
                            HorizontalOptions = LayoutOptions.StartAndExpand,
                            Spacing = 10,
                        };

                        CustomControls.CalrarelLabel d_fullAddress = new CustomControls.CalrarelLabel(NamedSize.Small, "FULL_ADDRESS", true, false, true, Align.Left)
                        {
                            TextColor = Color.FromHex("#3A75B5"),
                            LineBreakMode = LineBreakMode.WordWrap,
                            VerticalOptions = LayoutOptions.CenterAndExpand,
                            HorizontalTextAlignment = TextAlignment.Start
                        };

                        CustomControls.CalrarelLabel DescLabel = new CustomControls.CalrarelLabel(NamedSize.Small, "NOTES", false, false, true, Align.Left)
                        {
                            TextColor = Color.FromHex("#3A75B5"),
                            LineBreakMode = LineBreakMode.WordWrap,
                            VerticalOptions = LayoutOptions.CenterAndExpand,
                            HorizontalTextAlignment = TextAlignment.End,
                            HorizontalOptions = LayoutOptions.End,
                        };
                        // A note tap gesture is attached to every row, regardless of the
                        // HideClientDetail setting. OpenNote_Tapped takes the row's address item
                        // from the tapped label.
                        TapGestureRecognizer noteTapGesture = new TapGestureRecognizer();
                        DescLabel.GestureRecognizers.Add(noteTapGesture);
                        noteTapGesture.Tapped += OpenNote_Tapped;
                        // Applies the same "1" check as the primary address: rows get a map
                        // gesture only when the setting does not contain "1".
                        if (!Settings.Current.HideClientDetail.Contains("1"))
                        {

                            TapGestureRecognizer mapgesture = new TapGestureRecognizer();
                            d_fullAddress.GestureRecognizers.Add(mapgesture);
                            mapgesture.Tapped += OpenMapRecognizer_Tapped;
                            // "Additional" makes the handler read the address from the tapped
                            // label's row item rather than from the client profile. The handler's
                            // cast to Label succeeds because CalrarelLabel is assignable to Label,
                            // as the name label's declaration shows.
                            mapgesture.CommandParameter = "Additional";
                        }
                        Image ForwardImage = new Xamarin.Forms.Image
                        {
                            Source = "_ic_next_right.png",
                            HeightRequest = 12,
                            HorizontalOptions = LayoutOptions.End
                        };

                        // Right padding 5 and column spacing 5 are taken out before the star
                        // columns share the remaining width.
                        Grid grid = new Grid
                        {
                            ColumnSpacing = 5,
                            RowSpacing = 5,
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            VerticalOptions = LayoutOptions.FillAndExpand,
                            Padding = new Thickness(0, 2, 5, 0),
                        };

                        // Star widths split the remaining width 75:20:5. In a 400-unit row, 5
                        // padding and two 5-unit gaps leave 385: about 288.75 for the main column,
                        // 77 for notes and 19.25 for the arrow.
                        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(75, GridUnitType.Star) });
                        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20, GridUnitType.Star) });
                        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) });
                        // Three auto-height rows grow with wrapped text, which works because the
                        // list has HasUnevenRows set.
                        grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                        grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                        grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                        // Layout: row 0 holds the address type, row 1 the phone plus the notes
                        // label and arrow, row 2 the full address. Type and address stay in the
                        // first column, so they wrap within its 75 share.
                        grid.Children.Add(d_aType, 0, 0);
                        grid.Children.Add(d_phoneStack, 0, 1);
                        grid.Children.Add(ForwardImage, 2, 1);
                        grid.Children.Add(d_fullAddress, 0, 2);
                        grid.Children.Add(DescLabel, 1, 1);
                        CustomControls.CalrarelVerticalStackContent d_stack = new CustomControls.CalrarelVerticalStackContent(grid)
                        {
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            VerticalOptions = LayoutOptions.FillAndExpand,
                            Padding = new Thickness(5, 5, 5, 2),
                            Spacing = 0,
                            BackgroundColor = Color.White
                        };
                        CustomControls.CalrarelHorizontalStackContent layoutRow = new CustomControls.CalrarelHorizontalStackContent(d_stack);
                        layoutRow.Spacing = 0;
                        // OnPlatform takes iOS, Android and Windows Phone values in that order:
                        // bottom padding 5 on iOS and 3 elsewhere. The light gray row background
                        // shows through as the gap between rows.
                        layoutRow.Padding = Device.OnPlatform(new Thickness(0, 0, 0, 5), new Thickness(0, 0, 0, 3), new Thickness(0, 0, 0, 3));
                        layoutRow.HorizontalOptions = LayoutOptions.FillAndExpand;
                        layoutRow.VerticalOptions = LayoutOptions.FillAndExpand;
                        layoutRow.BackgroundColor = Color.FromHex("#F5F5F5");
                        return new ViewCell() { View = layoutRow };
                    }),
                    HasUnevenRows = true,
                    SeparatorVisibility = SeparatorVisibility.Default,
                    SelectedItem = false,
                    VerticalOptions = LayoutOptions.Start,
                    HeightRequest = 200,
                    Footer = "",
                };
                // Rows come from ClientProfile.ClientAddress. The tap handlers expect each item to
                // be a ClientAdditionalAdddres and do nothing when it is not.
                list.SetBinding(ListView.ItemsSourceProperty, "ClientProfile.ClientAddress");
                list.SetBinding(IsVisibleProperty, "ClientProfile.IS_MultiAddres");
                CustomControls.CalrarelVerticalStackContent AdditionalcontactStack = new CustomControls.CalrarelVerticalStackContent(additionaladresstitlestack, list) { BackgroundColor = Color.White, VerticalOptions = LayoutOptions.Start };
                CustomControls.CalrarelLabel caseman = new CustomControls.CalrarelLabel(NamedSize.Micro, "CASE MANAGER", false, false, false, Align.Left);
                caseman.TextColor = Color.Gray;

                CustomControls.BrareMexLabel casemlabel = new CustomControls.BrareMexLabel()
                {
                    TextColor = Color.FromHex("#3A75B5"),
                    FontSize = 14,
                    LineBreakMode = LineBreakMode.WordWrap,
                    actionType = ActionType.EMAIL

                };
                casemlabel.SetBinding(Label.TextProperty, "ClientProfile.CaseManagertext", BindingMode.OneWay);
                casemlabel.WidthRequest = 300;
                CustomControls.CalrarelVerticalStackContent Casemanager = new CustomControls.CalrarelVerticalStackContent(caseman, casemlabel) { BackgroundColor = Color.White };

                var btnPocTypeView = new CustomControls.CalrarelButtonFullWidth("View POC");
                // Each button's visibility follows a CompanyConfig flag on the binding context, so
                // one, both or neither may appear in the bottom row.
                btnPocTypeView.SetBinding(IsVisibleProperty, "CompanyConfig.POC_TYPE_INCLUDE");
                btnPocTypeView.Clicked += btnPocType_Clicked;

                var btnClientPicture = new CustomControls.CalrarelButtonFullWidth("Client Pictures");
                btnClientPicture.SetBinding(IsVisibleProperty, "CompanyConfig.SHOW_CLIENT_PHOTO");
                btnClientPicture.Clicked += btnclientphoto_Clicked;
                CustomControls.CalrarelHorizontalStackContent photostack = new CustomControls.CalrarelHorizontalStackContent(btnClientPicture, btnPocTypeView) { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.End };
                // The order of arguments is the on-screen order of the sections, top to bottom,
                // with 3-unit gaps of gray background between the white sections.
                CustomControls.CalrarelVerticalStackContent infostack = new CustomControls.CalrarelVerticalStackContent(profileHeaderStack, primarycontactStack, emailcontactStack, phonecontactStack, Casemanager, AdditionalcontactStack, photostack) { VerticalOptions = LayoutOptions.FillAndExpand, Spacing = 3, Padding = 0, BackgroundColor = Color.FromHex("#F5F5F5") };

                CustomControls.CalrarelCardView addresscard = new CustomControls.CalrarelCardView(infostack) { VerticalOptions = LayoutOptions.StartAndExpand };
                CustomControls.CalrarelVerticalStackContent rootStack = new CustomControls.CalrarelVerticalStackContent(addresscard) { Padding = new Thickness(4, 4, 4, 2), Spacing = 0, VerticalOptions = LayoutOptions.FillAndExpand, BackgroundColor = Color.FromHex("#F5F5F5") };
                // The scroll view is the page content. The additional-address list scrolls inside
                // its own 200-unit height within it.
                Content = new CustomControls.CalrarelScrollView(rootStack);
            }
            catch (Exception ex)
            {
                ProcessExceptionMessage("ClientProfilePage", "Initialize", ex);
            }
        }
        /// <summary>
        /// Returns a one-label stack with the page's gray background, used for the contact and
        /// additional-address headings. It is built without a try block, so exceptions go to the
        /// caller's handler in Initialize.
        /// </summary>
        public StackLayout GetHeaderStack(string txtName)
        {
            CustomControls.CalrarelLabel headerLabel = new CustomControls.CalrarelLabel(NamedSize.Small, txtName, false, false, true, Align.Left)
            {
                VerticalOptions = LayoutOptions.CenterAndExpand
            };

            CustomControls.CalrarelVerticalStackContent headerStack = new CustomControls.CalrarelVerticalStackContent(headerLabel)
            {
                VerticalOptions = LayoutOptions.StartAndExpand,
                BackgroundColor = Color.FromHex("#F5F5F5")
            };
            return headerStack;

        }

        /// <summary>
        /// function for redirecting to map
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void OpenMapRecognizer_Tapped(object sender, EventArgs e)
        {
            // Dispatches on the gesture's CommandParameter, which Initialize sets to "Primary" or
            // "Additional". Any other value matches no case and does nothing.
            try
            {
                // The direct cast assumes the event comes from a TapGestureRecognizer. Any other
                // EventArgs type throws and is reported by the catch.
                var tappedArgs = (TappedEventArgs)e;
                string addressKind = tappedArgs.Parameter.ToString();
                switch (addressKind)
                {

                    case "Primary":
                        // The primary branch ignores the sender and reads MAP_ADDRESS from the
                        // view model. An empty address returns without opening anything.
                        if (string.IsNullOrEmpty(ViewModel.ClientProfile.MAP_ADDRESS)) return;
                        GetMapView(ViewModel.ClientProfile.MAP_ADDRESS);
                        break;
                    case "Additional":
                        // The row's item is read from the tapped label at tap time, so a recycled
                        // cell still maps its current address. A non-matching item type yields
                        // null and nothing happens.
                        var additionalAddress = (sender as Label).BindingContext as ClientAdditionalAdddres;
                        if (additionalAddress != null && !string.IsNullOrEmpty(additionalAddress.FULL_ADDRESS))
                        {
                            GetMapView(additionalAddress.FULL_ADDRESS);
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                ProcessExceptionMessage("ClientProfilePage", "OpenMapRecognizer_Tapped", ex);
            }
        }
        /// <summary>
        /// Opens the note page for the tapped address row, with that row's item as the new page's
        /// binding context. async void, so navigation errors are handled only by this catch.
        /// </summary>
        public async void OpenNote_Tapped(object sender, EventArgs e)
        {
            try
            {
                // The sender is the row's notes label. When its binding context is not a
                // ClientAdditionalAdddres, no page is pushed.
                var data = (sender as Label).BindingContext as ClientAdditionalAdddres;


                if (data != null)
                {
                    ClientAddressNote page = new ClientAddressNote();
                    page.BindingContext = data;
                    await this.PushAsync(page);
                }
            }
            catch (Exception ex)
            {
                ProcessExceptionMessage("ClientProfilePage", "OpenNote_Tapped", ex);
            }
        }

        /// <summary>
        /// function for redirecting to map
        /// </summary>
        public async void GetMapView(string MapAddress = "")
        {
            // Empty or missing addresses do nothing. On Android the map opens directly with the
            // flag set to true; on other platforms the user first picks a map app from an action
            // sheet.
            try
            {
                if (!string.IsNullOrEmpty(MapAddress))
                {
                    if (!Device.OS.Equals(TargetPlatform.Android))
                    {
                        // OnPlatform supplies the second choice: "Apple map" on iOS and "Bing map"
                        // on Windows Phone. The Android value is never displayed, because Android
                        // skips this sheet.
                        var selectedmap = await DisplayActionSheet("Show map in", "Cancel", null, "Google map", Device.OnPlatform<string>("Apple map", "notUsed", "Bing map"));
                        // Google map passes true, while Apple and Bing both pass false. Dismissing
                        // the sheet can return "Cancel" or null, and neither reaches a map call.
                        switch (selectedmap)
                        {
                            case "Google map":
                                Xamarin.Forms.DependencyService.Get<INativeService>().OpenMapLocation(MapAddress, true);
                                break;
                            case "Apple map":
                                Xamarin.Forms.DependencyService.Get<INativeService>().OpenMapLocation(MapAddress, false);
                                break;
                            case "Bing map":
                                Xamarin.Forms.DependencyService.Get<INativeService>().OpenMapLocation(MapAddress, false);
                                break;
                            case "Cancel":
                                break;
                        }
                    }
                    else
                    {
                        Xamarin.Forms.DependencyService.Get<INativeService>().OpenMapLocation(MapAddress, true);
                    }
                }
            }
            catch (Exception ex)
            {
                ProcessExceptionMessage("ClientProfilePage", "GetMapView", ex);
            }
        }

        /// <summary>
        /// Event handler for viewing poc pdf attachment
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public async void btnPocType_Clicked(object sender, EventArgs e)
        {
            // The checks run in order (internet, session, then the two in-progress flags), and all
            // of them return before any flag is set, so there is nothing to reset. After the flags
            // are set, GetPocTypePdf decides between pushing a POC page and opening a stored file.
            // Each path clears both flags afterwards, and the catch clears them if anything
            // throws, including a null result being read.
            try
            {
                //check validations
                if (!await CheckInternet())
                    return;

                if (await SignOutIfSessionExpired())
                    return;
                if (ViewModel.IsProcessing)
                    return;
                if (ViewModel.IsBusy)
                    return;
                // Both flags are set before the await, so a second tap during the request returns
                // at the guards above.
                ViewModel.IsBusy = true;
                ViewModel.IsProcessing = true;
                JPocTypeResponse Result = await ViewModel.GetPocTypePdf(ViewModel.CLIENT_NO);
                // When IsNewStack is set, the POC is shown in PocViewPage using the returned
                // version number instead of opening the file bytes. The flags are cleared only
                // after the push finishes.
                if (Result.IsNewStack)
                {
                    ViewModel.IsProcessing = true;
                    ViewModel.IsBusy = true;
                    var _view = new PocViewPage(ViewModel.CLIENT_NO, Result.PocVersionNO);
                    await PushAsync(_view);
                    ViewModel.LoadingMessage = " ";
                    ViewModel.IsProcessing = false;
                    ViewModel.IsBusy = false;
                }
                else
                {
                    // The storage permission is only checked here, not requested. When it is
                    // missing, the user is warned but the handler still continues to the file
                    // checks below.
                    var status = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Storage);

                    if (status != PermissionStatus.Granted)
                    {
                        // DisplayAlert returns true for the accept button "OK" and false for "Go
                        // to Settings", so a false result means the user asked for the settings
                        // screen.
                        var StorageErrorAlert = await DisplayAlert("Storage Error!", Core.Infras.Messages.GetMessage(2009), "OK", "Go to Settings");
                        if (!StorageErrorAlert)
                        {
                            try
                            {
                                // The redirect runs on the thread pool. A failure there is only
                                // logged, so the handler goes on to the file checks.
                                await Task.Run(() => Xamarin.Forms.DependencyService.Get<INativeService>().ReDirectToappSettings());
                            }
                            catch (Exception est)
                            {
                                WriteExceptionLog(est);
                            }
                        }

                    }
                    // A missing file ends the handler after an alert, with the flags cleared
                    // before the early return.
                    if (!Result.IS_FILE_EXIST)
                    {
                        await DisplayAlert("Alert!", "POC is not available, contact the Office", "OK");
                        ViewModel.IsProcessing = false;
                        ViewModel.IsBusy = false;
                        return;
                    }
                    // The file is opened only when both a name and data are present. Otherwise the
                    // handler ends quietly without a message.
                    if (!string.IsNullOrEmpty(Result.PocTypeFileName) && Result.PocTypeData != null)
                        Xamarin.Forms.DependencyService.Get<INativeService>().OpenPocSnapshot(Result.PocTypeFileName, Result.PocTypeData);
                    ViewModel.IsProcessing = false;
                    ViewModel.IsBusy = false;
                }


                // Final reset that runs after either branch. It also sets LoadingMessage to empty,
                // while the other resets set it to a single space.
                ViewModel.IsProcessing = false;
                ViewModel.IsBusy = false;
                ViewModel.LoadingMessage = "";

            }
            catch (Exception ex)
            {
                ViewModel.LoadingMessage = " ";
                ViewModel.IsProcessing = false;
                ViewModel.IsBusy = false;
                ProcessExceptionMessage("ClientProfilePage", "BtnViewPoc_Clicked", ex);
            }
        }

        /// <summary>
        /// Unlike the POC handler, only IsBusy guards against a repeated tap; IsProcessing is
        /// neither checked nor set. IsBusy stays set until the pushed picture page's navigation
        /// completes.
        /// </summary>
        public async void btnclientphoto_Clicked(object sender, EventArgs e)
        {
            try
            {
                //check validations
                if (!await CheckInternet())
                    return;

                if (await SignOutIfSessionExpired())
                    return;
                if (ViewModel.IsBusy)
                    return;
                ViewModel.IsBusy = true;
                Page viewPage = new ClientPicturePage(ViewModel.CLIENT_NO);

                await PushAsync(viewPage);
                ViewModel.IsBusy = false;

            }
            catch (Exception ex)
            {
                // The catch clears IsLoading and IsBusy so the button works again after a failed
                // navigation.
                ViewModel.IsLoading = false;
                ViewModel.IsBusy = false;

                ProcessExceptionMessage("ClientProfilePage", "btnPocType_Clicked", ex);
            }
        }


        #endregion
    }
}
