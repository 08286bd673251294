/*
 * Shows a client's pictures, and when the caller allows it, lets the user capture a new photo with
 * a comment and upload it. The constructor copies the client number, schedule number and photo
 * flag into the view model, adds the toolbar actions only when photos are allowed, and then builds
 * the layout. OnAppearing loads the images once, dimming the grid while it does. The Send, Take
 * Photo and Cancel handlers share the view model's IsBusy and IsLoading flags, which they check
 * before starting work, so taps that arrive while another action is running are ignored.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using DraveTo.Core.Infras;
using DraveTo.Core.Models.DataModels;
using DraveTo.Core.Services;
using DraveTo.Core.Utility;
using DraveTo.Core.ViewModels;
using DraveTo.Forms.CustomControls;
using DraveTo.Forms.Helpers;
using DraveTo.Forms.Views;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Xamarin.Forms;

namespace DraveTo.Views
{
    public class ClientImagesViewPage : BasePage<ClientImagesViewerViewModel>
    {
        /// <summary>
        /// Created in Initilize; the handlers dim it to 0.2 opacity during loading and saving and
        /// restore it to 1 afterwards, so they depend on Initilize having completed.
        /// </summary>
        CalrarelGrid grdimage = null;
        ImageGallery imglist = null;
        ToolbarItem toolphotoclick; ToolbarItem toolphotocancel;
        /// <summary>
        /// Reassigned for every thumbnail the item template creates, so it holds only the
        /// recognizer made most recently.
        /// </summary>
        TapGestureRecognizer tapimage = null;
        
        /// <summary>
        /// All parameters have defaults, so a call with no arguments opens client 0 and schedule 0
        /// with photo taking off.
        /// </summary>
        public ClientImagesViewPage(int clientno = 0,int ScheduleNo=0, bool CanTakePhoto = false)
        {
            try
            {
                Title = "Client picture";
                // The view model values are set before Initilize runs, so they are already in
                // place when the layout and its bindings are built.
                ViewModel.CLIENT_NO = clientno;
                ViewModel.Schedule_No = ScheduleNo;
                ViewModel.CAN_TAKE_PHOTO = CanTakePhoto;
                ToolbarItems.Clear();
                // Device.OnPlatform gets the same file name for all three platforms, so the icon
                // is the same everywhere.
                ToolbarItem sendimg = new ToolbarItem("Send", Device.OnPlatform("ic_send_image.png", "ic_send_image.png", "ic_send_image.png"), async () =>
                {
                    await Send_Clicked();
                }, ToolbarItemOrder.Default);
                toolphotoclick = new ToolbarItem("Take Photo", Device.OnPlatform("ic_add_photo.png", "ic_add_photo.png", "ic_add_photo.png"), async () =>
                {
                    await TakePhoto_Clicked();
                }, ToolbarItemOrder.Default);
                // When CanTakePhoto is false, neither action is added, and the toolbar stays empty
                // because it was cleared above.
                if (CanTakePhoto)
                {
                    ToolbarItems.Add(toolphotoclick);
                    ToolbarItems.Add(sendimg);
                }
                // Exceptions thrown inside Initilize are handled by its own catch, so they never
                // reach the catch below.
                Initilize();
            }
            catch (Exception ex)
            {
                ProcessExceptionMessage("ClientImagesViewPage", "ClientImagesViewPage", ex);
            }
        }

        
        /// <summary>
        /// Builds a four-row grid: row 0 has a fixed 30 units for the capture date, row 1 sizes to
        /// the comment, row 2 takes the remaining height for the preview, and row 3 has 50 units
        /// for the thumbnail strip. The grid sits inside an AbsoluteLayout with the busy indicator
        /// and loading text drawn over it.
        /// </summary>
        public void Initilize()
        {
            try
            {

                grdimage = new CalrarelGrid
                {
                    Padding=10,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };

                grdimage.RowDefinitions.Add(new RowDefinition { Height = 30 });
                grdimage.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grdimage.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
                grdimage.RowDefinitions.Add(new RowDefinition { Height = 50 });

                var lblimagecaptured = new CalrarelLabel(NamedSize.Small, "Photo captured on:", false, false, true, Align.Left)
                {
                    HorizontalOptions = LayoutOptions.Start
                };
                var valimgcaptured = new CalrarelLabel(NamedSize.Small, "PhotoTakenDate", true, false, false, Align.Left)
                {
                    HorizontalOptions = LayoutOptions.Start,
                    TextColor = BrareMexColor.ThemeBlue.ToFormsColor()
                };
                var stkcaptureddate = new CalrarelHorizontalStackContent(new View[] {
                    lblimagecaptured,valimgcaptured}
                    )
                
                {
                    HorizontalOptions = LayoutOptions.Start,
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    Padding = 5,
                    Spacing=5
                };
                
                    // The capture-date row shows only while CansendImage is true; the comment row
                    // below is tied to the same flag.
                    stkcaptureddate.SetBinding(VisualElement.IsVisibleProperty, nameof(ViewModel.CansendImage));
                var lblimgmsg = new CalrarelLabel(NamedSize.Small, "Comment:", false, false, true, Align.Left)
                {
                    HorizontalOptions = LayoutOptions.Start
                };
                var edcomment = new CalrarelEditor("ClientImageGallry.Comment", 60, 0)
                {
                    BackgroundColor = Color.FromHex("#F5F5F5"),
                    VerticalOptions = LayoutOptions.StartAndExpand,
                   
                };
                edcomment.TextColor = Color.Black;
                // NotConverter inverts IsOfflineImage, so the comment can be edited only while the
                // current gallery image is not an offline image.
                edcomment.SetBinding(VisualElement.IsEnabledProperty, nameof(ViewModel.ClientImageGallry) + "." + nameof(GalleryImage.IsOfflineImage), converter: new NotConverter());
                var stkcomment = new CalrarelVerticalStackContent(new View[] {
                    lblimgmsg,edcomment }
                    )
                {
                    Padding = 5,
                    Spacing=3,
                    VerticalOptions = LayoutOptions.StartAndExpand
                };
                stkcomment.SetBinding(VisualElement.IsVisibleProperty, nameof(ViewModel.CansendImage));
                

                var imgPreviewImage = new Image();
                imgPreviewImage.SetBinding(Image.SourceProperty, nameof(ViewModel.PreviewImage));
                var InnerContainerIndicator = new CalrarelActivityIndicator(true)
                {
                    HorizontalOptions = LayoutOptions.CenterAndExpand,
                    Color = BrareMexColor.ThemeDarkColor.ToFormsColor()
                };
                // IsBusy drives both visibility and spinning, so the indicator appears and
                // animates together.
                InnerContainerIndicator.SetBinding(VisualElement.IsVisibleProperty, nameof(ViewModel.IsBusy));
                InnerContainerIndicator.SetBinding(ActivityIndicator.IsRunningProperty, nameof(ViewModel.IsBusy));
                InnerContainerIndicator.VerticalOptions = LayoutOptions.CenterAndExpand;
                InnerContainerIndicator.HorizontalOptions = LayoutOptions.CenterAndExpand;
                InnerContainerIndicator.BackgroundColor = Color.Default;

                var loaddingLbl = new CalrarelLabel(NamedSize.Small, "", false, false, false, Align.Left)
                {
                };
                loaddingLbl.SetBinding(VisualElement.IsVisibleProperty, nameof(ViewModel.IsBusy));
                loaddingLbl.SetBinding(Label.TextProperty, nameof(ViewModel.LoadingMessage));
                loaddingLbl.TextColor = BrareMexColor.ThemeBlue.ToFormsColor();
                // Each thumbnail gets its own tap recognizer. Its command parameter is bound to
                // the item's ImageId, so tapping a thumbnail passes that id to
                // PreviewImageCommand.
                imglist = new ImageGallery
                {
                    ItemTemplate = new DataTemplate(() =>
                    {
                        Image img = new Image();
                        img.SetBinding(Image.SourceProperty, nameof(GalleryImage.Source));
                        tapimage = new TapGestureRecognizer();
                        img.GestureRecognizers.Add(tapimage);
                        tapimage.SetBinding(TapGestureRecognizer.CommandParameterProperty, nameof(GalleryImage.ImageId));
                        // The command is read from the view model once, when the template creates
                        // the item. It is assigned directly, not bound.
                        tapimage.Command = ViewModel.PreviewImageCommand;

                        return img;
                    })
                };
                imglist.SetBinding(ImageGallery.ItemsSourceProperty, nameof(ViewModel.Images));

                var btntakephoto = new CalrarelButtonFullWidth("Take Photo")
                {
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.StartAndExpand
                };
                btntakephoto.SetBinding(Button.CommandProperty, nameof(ViewModel.CameraCommand), BindingMode.TwoWay);
                btntakephoto.SetBinding(VisualElement.IsEnabledProperty, nameof(ViewModel.CAN_TAKE_PHOTO), BindingMode.TwoWay);
                var btncancel = new CalrarelButtonFixedWidth("Cancel", 200)
                {
                   
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.CenterAndExpand
                };
                // The Cancel button is the only control in the bottom row, which is placed in its
                // own card below the main grid.
                btncancel.Clicked += btnCancel_Clicked;
               
                var stkbtn = new CalrarelHorizontalStackContent(new View[] {
                    btncancel
                    })
                {
                    Padding = 5,
                    Spacing = 3,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.End
                };
                // Each child takes column 0 of its row: date, comment, preview, thumbnails.
                grdimage.Children.Add(stkcaptureddate, 0, 0);
                grdimage.Children.Add(stkcomment, 0, 1);
                grdimage.Children.Add(imgPreviewImage, 0, 2);
                grdimage.Children.Add(imglist, 0, 3);

                var container = new AbsoluteLayout
                {
                    Padding = 5,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                // With AbsoluteLayoutFlags.All, the bounds (0, 0, 1, 1) are proportions, so the
                // grid fills the whole container.
                AbsoluteLayout.SetLayoutFlags(grdimage, AbsoluteLayoutFlags.All);
                AbsoluteLayout.SetLayoutBounds(grdimage, new Rectangle(0, 0, 1, 1));

                AbsoluteLayout.SetLayoutFlags(InnerContainerIndicator, AbsoluteLayoutFlags.PositionProportional);
                // A width and height of -1 let the indicator size itself, and the proportional
                // position 0.5, 0.5 centres it over the grid.
                AbsoluteLayout.SetLayoutBounds(InnerContainerIndicator, new Rectangle(0.5, 0.5, -1, -1));

                AbsoluteLayout.SetLayoutFlags(loaddingLbl, AbsoluteLayoutFlags.PositionProportional);
                // A vertical position of 0.6 places the loading text just below the centred
                // indicator.
                AbsoluteLayout.SetLayoutBounds(loaddingLbl, new Rectangle(0.5, 0.6, -1, -1));

                container.Children.Add(grdimage);
                container.Children.Add(InnerContainerIndicator);
                container.Children.Add(loaddingLbl);

                var containerView = new CalrarelCardView(container)
                {
                    VerticalOptions = LayoutOptions.FillAndExpand
                };
                
                // The main card expands to fill the page, and the card with the Cancel button
                // stays at the bottom.
                Content = new CalrarelVerticalStackContent(new View[] {
                        containerView,
                        new CalrarelCardView(stkbtn)
                        {
                            VerticalOptions = LayoutOptions.End
                        }
                    })
                {
                    Padding=4,
                    Spacing=0,
                    VerticalOptions=LayoutOptions.FillAndExpand,
                    BackgroundColor=Color.FromHex("#FFFFFF")
                }; 

            }
            catch (Exception ex)
            {
                // If an exception happens before Content is assigned, it is only logged and the
                // page gets no content.
                Utils.WriteException(ex);
            }
        }

        /// <summary>
        /// This is async void, so the base page cannot await it. IsViewLoaded stops the images from
        /// being fetched again each time the page reappears. If GetClientImages throws, the flag
        /// stays false and the next appearance tries again.
        /// </summary>
        protected override async void OnAppearing()
        {
            try
            {
                base.OnAppearing();

                if (!IsViewLoaded)
                {
                    // The fade lasts 1 ms, so the grid dims almost at once.
                    await grdimage.FadeTo(0.2, 1);

                    await ViewModel.GetClientImages();
                    await grdimage.FadeTo(1, 1);
                    IsViewLoaded = true;
                }
            }
            catch (Exception ex)
            {
                ProcessExceptionMessage("ClientImagesViewPage", "OnAppearing", ex);
            }
        }
        /// <summary>
        /// When IsTaskSaveAlert is set, the user may save the photo before leaving. Otherwise the
        /// flags are cleared and the modal page is popped right away.
        /// </summary>
        public async void btnCancel_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (await SignOutIfSessionExpired()) return;
                if (ViewModel.IsBusy) return;
                ViewModel.IsBusy = true;

                if (ViewModel.IsTaskSaveAlert)
                {
                    // DisplayAlert returns true for the accept button ("Save") and false for the
                    // cancel button ("Ok"), so choosing Ok skips saving and closes the page.
                    var confirm = await base.DisplayAlert("Warning!", "Captured photo not saved. Do you want to continue?", "Save", "Ok");
                    if (confirm)
                    {
                        GalleryImage imageModel = ViewModel.ClientImageGallry;
                        

                        // An offline image, or no new photo, means there is nothing to upload. The
                        // user is told so and the page stays open.
                        if (imageModel.IsOfflineImage || !ViewModel.HasUnsavedPhoto) {
                            await DisplayAlert("Alert!", "Please take/select camera image to save.", "Ok");
                            ViewModel.IsBusy = false;
                            return;
                        }

                        // This second confirmation and the steps after it repeat the flow in
                        // Send_Clicked.
                        bool confirmSave = await DisplayAlert("Alert!", "Do you want to save client shift picture?", "Save", "Cancel");
                        if (confirmSave)
                        {
                            await grdimage.FadeTo(0.2, 1);
                            // IsLoading is set before the upload, so the Send and Take Photo
                            // handlers ignore taps until it is cleared.
                            ViewModel.IsLoading = true;
                            bool success = await ViewModel.SaveImagedata(imageModel);

                            if (success)
                            {
                                await DisplayAlert("Success", "Image saved successfully", "Ok");
                            }
                            else
                            {
                                // When the upload fails, the grid returns to full opacity and the
                                // page stays open.
                                await DisplayAlert("Failed", "oops something went wrong", "Ok");
                                await grdimage.FadeTo(1, 1);
                                return;
                            }
                        
                            // Clearing CansendImage hides the date and comment rows before the
                            // page closes.
                            ViewModel.CansendImage = false;
                            await PopModalAsync();
                            return;
                        }

                    }
                    // This is reached when the user declines either prompt. The flags are cleared
                    // and the page closes without saving.
                    ViewModel.IsBusy = false;
                    ViewModel.IsLoading = false;
                    await PopModalAsync();
                    return;
                }
                    ViewModel.IsBusy = false;
                    ViewModel.IsLoading = false;
                    await PopModalAsync();
            }
                catch (Exception ex)
            {
                // Clearing both flags here lets the page's handlers accept taps again after an
                // unexpected error.
                ViewModel.IsBusy = false;
                ViewModel.IsLoading = false;
                ProcessExceptionMessage("ClientImagesViewPage", "btnCancel_Clicked", ex);
            }
        }
        /// <summary>
        /// The order of the checks matters: first session and connectivity, then the busy and
        /// loading flags. This keeps a second tap from starting a parallel upload while
        /// SaveImagedata is still running.
        /// </summary>
        public async Task Send_Clicked()
        {
            try
            {
                if (await SignOutIfSessionExpired()) return;
                if (!await CheckInternet()) return;
                if (await SignOutIfSessionExpired()) return;
                if (ViewModel.IsBusy) return;
                if (ViewModel.IsLoading) return;
                ViewModel.IsBusy = true;
                // The upload works on the view model's current gallery image, which is the same
                // object the comment editor is bound to.
                GalleryImage imageModel = ViewModel.ClientImageGallry;
                if (imageModel.IsOfflineImage || !ViewModel.HasUnsavedPhoto)
                {
                    await DisplayAlert("Alert!", "Please take/select camera image to save.", "Ok");
                    ViewModel.IsBusy = false;
                    return;
                }


                bool confirm = await DisplayAlert("Alert!", "Do you want to save client shift picture?", "Save", "Cancel");
                if (confirm)
                {
                    // The grid is dimmed while SaveImagedata runs and restored only on the failure
                    // and decline paths; on success the page closes instead.
                    await grdimage.FadeTo(0.2, 1);
                    ViewModel.IsLoading = true;
                    bool success = await ViewModel.SaveImagedata(imageModel);

                    if (success)
                    {
                        await DisplayAlert("Success", "Image saved successfully", "Ok");
                    }
                    else
                    {
                        await DisplayAlert("Failed", "oops something went wrong", "Ok");
                        await grdimage.FadeTo(1, 1);
                        return;
                    }

                    // After a successful upload, the comment and date rows are hidden and the
                    // modal page is closed.
                    ViewModel.CansendImage = false;
                    await PopModalAsync();
                    return;
                }

                // The user cancelled the confirmation, so the flags are cleared and the grid
                // restored, and the page stays open for another try.
                ViewModel.IsBusy = false;
                ViewModel.IsLoading = false;
                await grdimage.FadeTo(1, 1);
            }
            catch (Exception ex)
            {
                ViewModel.IsBusy = false;
                ViewModel.IsLoading = false;
                // The error is logged under the name "btnSave_Clicked", not this method's name.
                ProcessExceptionMessage("ClientImagesViewPage", "btnSave_Clicked", ex);
            }
        }
        /// <summary>
        /// First checks camera and storage permissions. If either is not granted, it offers a way
        /// to the app settings. Then it tries the camera command anyway, and clears the flags once
        /// capture finishes.
        /// </summary>
        public async Task TakePhoto_Clicked()
        {
            try
            {
                if (!await CheckInternet()) return;
                if (await SignOutIfSessionExpired()) return;
                if (ViewModel.IsBusy) return;
                if (ViewModel.IsLoading) return;
                ViewModel.IsBusy = true;
                var status = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Camera);
                var statusstorage = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Storage);
                if (status != PermissionStatus.Granted || statusstorage != PermissionStatus.Granted)
                {
                    // The accept button "OK" returns true. The cancel button "Go to Settings"
                    // returns false and leads to the settings redirect below.
                    var isOK = await DisplayAlert("Camera Error!", Messages.GetMessage(2009), "OK", "Go to Settings");

                    if (!isOK)
                    {
                        try
                        {
                            // The native service opens the app's settings page, and the call runs
                            // through Task.Run.
                            await Task.Run(() => DependencyService.Get<INativeService>().ReDirectToappSettings());
                        }
                        catch (Exception ex)
                        {
                            // A failure to open the settings page is only logged, and the method
                            // goes on to the camera check.
                            WriteExceptionLog(ex);
                        }
                    }
                }

                // The camera runs only when the view model reports that the command can execute.
                // Otherwise the user is alerted and only IsBusy is cleared.
                if (ViewModel.CanExecuteCameraCommand())
                {
                    await ViewModel.ExecuteCameraCommand();
                }
                else
                {
                    await DisplayAlert("Alert!", "Camers does not support for this device.", "Ok");
                    ViewModel.IsBusy = false;
                    return;
                }

                // After the capture completes, both flags are cleared and the grid returns to full
                // opacity.
                ViewModel.IsBusy = false;
                ViewModel.IsLoading = false;
                await grdimage.FadeTo(1, 1);
            }
            catch (Exception ex)
            {
                // An exception during the permission checks or the capture clears both flags and
                // goes to the shared exception handler.
                ViewModel.IsBusy = false;
                ViewModel.IsLoading = false;
                ProcessExceptionMessage("ClientImagesViewPage", "TakePhoto_Clicked", ex);
            }
        }
    }
}
