/*
 * Shows a client's photos in a wrapping grid of thumbnails, with a busy spinner and a loading
 * message laid over it. The constructor stores the client number on the view model and builds the
 * layout in Initilize. That layout binds the grid to the view model's Images and binds the
 * indicators to IsBusy and LoadingMessage. On first appearance, LoadClientImages checks
 * connectivity and the session, asks the view model for the images and then clears the busy flags,
 * which hides the indicators through their bindings.
 */
using DLToolkit.Forms.Controls;
using DraveTo.Core.Infras;
using DraveTo.Core.ViewModels;
using DraveTo.Forms.CustomControls;
using DraveTo.Forms.Helpers;
using DraveTo.Forms.Views;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace DraveTo.Views.Clients
{
    public class ClientPicturePage : BasePage<ClientPictureViewModel>
    {
        private ImageGallery imglist = null;

        /// <summary>
        /// clientno defaults to 0 and is handed to the view model before the layout is built.
        /// </summary>
        public ClientPicturePage(int clientno = 0)
        {
            try
            {
                Title = "Client picture";
                ViewModel.CLIENT_NO = clientno;
                 Initilize();
            }
            catch (Exception e)
            {
                ProcessExceptionMessage("ClientPocPage", "ClientPocPage", e);
            }
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // IsViewLoaded is set even when LoadClientImages returned early (offline, expired
            // session or a caught error), so the load is not repeated on a later appearance.
            if (!IsViewLoaded)
            {
                await LoadClientImages();
                IsViewLoaded = true;
            }
        }

        public void Initilize()
        {
            try
            {
                var activityIndicator = new CalrarelActivityIndicator(true)
                {
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    Color = BrareMexColor.ThemeDarkColor.ToFormsColor(),
                };
                // The spinner's visibility and its running state both follow IsBusy, so it stops
                // and hides as soon as the view model clears the flag.
                activityIndicator.SetBinding(IsVisibleProperty, nameof(ClientPictureViewModel.IsBusy));
                activityIndicator.SetBinding(ActivityIndicator.IsRunningProperty, nameof(ClientPictureViewModel.IsBusy));

                activityIndicator.HorizontalOptions = LayoutOptions.CenterAndExpand;
                activityIndicator.VerticalOptions = LayoutOptions.CenterAndExpand;

                activityIndicator.BackgroundColor = Color.Default;

                var loadingIndicator = new CalrarelLabel(NamedSize.Small, "");
                loadingIndicator.SetBinding(VisualElement.IsVisibleProperty, nameof(ClientPictureViewModel.IsBusy));
                loadingIndicator.SetBinding(Label.TextProperty, nameof(ClientPictureViewModel.LoadingMessage));

                loadingIndicator.TextColor = BrareMexColor.ThemeBlue.ToFormsColor();

                // RecycleElement reuses cells while scrolling, so everything a cell shows has to
                // come from the bindings set in the template.
                var imageList = new FlowListView(ListViewCachingStrategy.RecycleElement);
                imageList.SetBinding(FlowListView.FlowItemsSourceProperty, nameof(ClientPictureViewModel.Images));

                // Each grid cell shows an image's Source above its PhotoTakenDate.
                imageList.FlowColumnTemplate = new DataTemplate(() =>
                {
                    var img_Thumb = new Image();
                    img_Thumb.SetBinding(Image.SourceProperty, nameof(Core.Models.DataModels.GalleryImage.Source));

                    //Workaroud to solve Image Size  https://forums.xamarin.com/discussion/3391
                    if (Device.OS == TargetPlatform.iOS)
                    {
                        img_Thumb.HeightRequest = 100;
                    }

                    var lbl_CaptureDate = new CalrarelLabel(NamedSize.Small, "");
                    lbl_CaptureDate.SetBinding(Label.TextProperty, nameof(Core.Models.DataModels.GalleryImage.PhotoTakenDate));
                    lbl_CaptureDate.TextColor = BrareMexColor.ThemeBlue.ToFormsColor();

                    var cellLayout = new CalrarelVerticalStackContent(new View[] {  img_Thumb, lbl_CaptureDate});

                    cellLayout.Padding = 5;
                    // Device.OnPlatform takes the iOS, Android and Windows Phone values in that
                    // order, so spacing is 10 on iOS and 5 elsewhere.
                    cellLayout.Spacing = Device.OnPlatform(10,5,5);
                    cellLayout.VerticalOptions = LayoutOptions.StartAndExpand;
                    cellLayout.BackgroundColor = Color.FromHex("#F5F5F5");
                    return new FlowViewCell()
                    {
                        Content = cellLayout,
                        Margin = 2
                    };
                });

                // A null column count with a minimum column width of 110 lets the grid fit as many
                // columns as the width allows; a 360-wide list holds three. iOS uses a fixed row
                // height of 150, while other platforms size each row by its content.
                if (Device.OS == TargetPlatform.iOS)
                {
                    imageList.FlowColumnCount = null;
                    imageList.SeparatorVisibility = SeparatorVisibility.Default;
                    imageList.FlowColumnMinWidth = 110;
                    imageList.RowHeight = 150;
                    imageList.FlowColumnExpand = FlowColumnExpand.None;
                }
                else
                {
                    imageList.FlowColumnCount = null;
                    imageList.SeparatorVisibility = SeparatorVisibility.Default;
                    imageList.HasUnevenRows = true;
                    imageList.FlowColumnMinWidth = 110;
                    imageList.FlowColumnExpand = FlowColumnExpand.None;
                }

                AbsoluteLayout mainLayout = new AbsoluteLayout();
                mainLayout.HorizontalOptions = LayoutOptions.FillAndExpand;
                mainLayout.VerticalOptions = LayoutOptions.FillAndExpand;

                // Put the page together.
                AbsoluteLayout.SetLayoutFlags(imageList, AbsoluteLayoutFlags.All);
                // With all flags proportional, bounds of 0, 0, 1, 1 make the grid fill the whole
                // layout.
                AbsoluteLayout.SetLayoutBounds(imageList, new Rectangle(0, 0, 1, 1));

                AbsoluteLayout.SetLayoutFlags(activityIndicator, AbsoluteLayoutFlags.PositionProportional);
                // The spinner is centred and the message sits below it, at 60% of the height.
                AbsoluteLayout.SetLayoutBounds(activityIndicator, new Rectangle(0.5, 0.5, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));

                AbsoluteLayout.SetLayoutFlags(loadingIndicator, AbsoluteLayoutFlags.PositionProportional);
                AbsoluteLayout.SetLayoutBounds(loadingIndicator, new Rectangle(0.5, 0.6, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));

                // Children added later are drawn on top, so the spinner and the message appear
                // over the grid.
                mainLayout.Children.Add(imageList);
                mainLayout.Children.Add(activityIndicator);

                mainLayout.Children.Add(loadingIndicator);

                Content = new CalrarelScrollView(mainLayout);           
            }
            catch (Exception ex)
            {
                // A failure here is only logged; if it happens before Content is set, the page
                // stays empty.
                Core.Utility.Utils.WriteException(ex);
            }
        }

        public async Task LoadClientImages()
        {
            try
            {
                // Returns at once while another load is already running.
                if (ViewModel.IsBusy)
                    return;

                ViewModel.IsBusy = true;
                // IsBusy and IsLoading are set together, and every exit path below, including the
                // catch, clears both.
                ViewModel.IsLoading = true;

                if (await CheckInternet() == false)
                {
                    ViewModel.IsBusy = false;
                    ViewModel.IsLoading = false;
                    return;
                }

                if (await SignOutIfSessionExpired() == true)
                {
                    ViewModel.IsBusy = false;
                    ViewModel.IsLoading = false;
                    return;
                }              

                await ViewModel.GetClientImages();
                await Task.Delay(1000); // Delay for good UX (UI/Progress display)

                ViewModel.IsBusy = false;
                ViewModel.IsLoading = false;
            }
            catch (Exception ex)
            {
                ViewModel.IsLoading = false;
                ViewModel.IsBusy = false;
                ProcessExceptionMessage("ClientPocPage", "LoadClientImages", ex);
            }
        }
    }
}
