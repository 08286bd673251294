/*
 * Shows a signature pad for a caregiver, a client or a POC acknowledgement for one schedule, and
 * saves the drawn image through SignatureViewModel. The constructor copies its arguments into the
 * view model before InitialiseView builds the layout, because the pad caption and page title read
 * those flags. OnAppearing loads any saved signature and swaps the pad for an image bound to it;
 * the edit button swaps the pad back in. Non-POC saves first get a GPS fix through
 * GetCurrentLocation, which shares the geolocator and the cancellation source _Ctoken with
 * GetLocationOnLoad and OnDisappearing.
 */
using DraveTo.Core.Infras;
using DraveTo.Core.Models.DataModels;
using DraveTo.Core.Services;
using DraveTo.Core.Utility;
using DraveTo.Core.ViewModels;
using DraveTo.Forms.CustomControls;
using DraveTo.Forms.Helpers;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace DraveTo.Forms.Views.Schedules
{
    public class SignaturePage : BasePage<SignatureViewModel>
    {
        /// <summary>
        /// Drawing surface; it is the single child of stkSignViewContent until OnAppearing or
        /// btnEditSign_Clicked swaps it with the saved image.
        /// </summary>
        private BrareMexSignaturePad calrarelSignPad;
        private StackLayout stkSignViewContent, stkOuterLayout;
        private Button btnSaveSign, btnEditSign, btnClose;
        private IGeolocator geolocator;
        /// <summary>
        /// Cancels the pending position request. GetCurrentLocation cancels it before replacing it,
        /// and OnDisappearing cancels it when the page leaves.
        /// </summary>
        private System.Threading.CancellationTokenSource _Ctoken = null;
        /// <summary>
        /// Filled by GetLocationOnLoad when its first position request completes.
        /// </summary>
        private GeolocatorInfo locatorInfo = new GeolocatorInfo();
        public SignaturePage(int ScheduleNo, bool IsClientSign = false, bool IsFromPoc = false, int pocVersion = 0, int clientNo = 0)
        {
            try
            {
                // These values must be set before InitialiseView, which reads IS_CLIENT_SIGNATURE
                // for the pad caption.
                ViewModel.IS_CLIENT_SIGNATURE = IsClientSign;
                ViewModel.IS_POC_ACK_SIGNATURE = IsFromPoc;
                ViewModel.PocVerion = pocVersion;
                ViewModel.ClientNo = clientNo;
                ViewModel.SCHEDULE_NO = ScheduleNo;
                Title = $"{(ViewModel.IS_CLIENT_SIGNATURE ? "Client" : "Caregiver")} Signature";
                InitialiseView();
            }
            catch(Exception ex){ ProcessExceptionMessage(nameof(SignaturePage), "Constructor", ex); }
        }
        public async void btnSaveSign_Clicked(object sender, EventArgs e)
        {
            try
            {
                // The guards run in order: connectivity, then session, then an empty pad, then a
                // save already in progress, then an empty PNG string. Any one of them ends the tap
                // silently.
                if(!await CheckInternet()) return;
                if(await SignOutIfSessionExpired()) return;
                if(calrarelSignPad.IsBlank)
                    return;
                if(ViewModel.IsBusy) return;
                // The drawing is exported as a PNG string, and that string is what the view model
                // saves.
                string sign = calrarelSignPad.GetByteImage(ImageFormatType.Png);
                if(string.IsNullOrEmpty(sign)) return;
                // A POC acknowledgement is saved without location and without dimming the page.
                if(ViewModel.IS_POC_ACK_SIGNATURE)
                {
                    await ViewModel.SavePocSignature(sign);
                    // Set before popping so the previous page knows it must reload its data.
                    Settings.Current.IS_REFRESH_REQUIRED = true;
                    await PopAsync(false);
                }
                else
                {
                    // Dims the form so the loader and message drawn above it in the AbsoluteLayout
                    // stand out. Setting IS_EDIT_MODE false also hides Save through its binding,
                    // so it cannot be tapped again while the location is awaited.
                    stkOuterLayout.Opacity = 0.1;
                    ViewModel.IS_EDIT_MODE = false;
                    ViewModel.IsBusy = true;
                    ViewModel.LoadingMessage = "Getting Location...";
                    LocationResult res = await GetCurrentLocation();
                    // Only an unauthorized or disabled location service blocks the save. Found,
                    // NotFound and Error all go on to save with whatever coordinates res holds,
                    // which are only filled on a completed fix.
                    if(res.status != LocationStatus.NotEnalbed && res != null)
                    {
                        ViewModel.LATITUDE = res.Latitude;
                        ViewModel.LONGITUDE = res.Longitude;
                        await ViewModel.SaveSignature(sign);
                        Settings.Current.IS_REFRESH_REQUIRED = true;
                        await PopAsync(false);
                    }
                   // This runs on both outcomes. When the location is not enabled, the page stays
                   // open with its normal opacity so the user can try again.
                   stkOuterLayout.Opacity = 1;
                   ViewModel.IsBusy = false;
                   ViewModel.LoadingMessage = "";
                }
            }
            catch(Exception ex)
            {
                ViewModel.LoadingMessage = "";
                ViewModel.IsBusy = false;
                ProcessExceptionMessage(nameof(SignaturePage), nameof(btnSaveSign_Clicked), ex);
            }
        }
        public async void btnClose_Clicked(object sender, EventArgs e)
        {
            try
            {
                if(await SignOutIfSessionExpired()) return;
                // The IsBusy guard stops a second tap from popping the page twice while the first
                // pop is still running.
                if(ViewModel.IsBusy) return;
                ViewModel.IsBusy = true;
                await PopAsync(false);
                ViewModel.IsBusy = false;
            }
            catch(Exception ex)
            {
                ViewModel.IsBusy = false;
                ProcessExceptionMessage(nameof(SignaturePage), "btnClose.Clicked", ex);
            }
        }
        protected override async void OnAppearing()
        {
           try{
               base.OnAppearing();
               // Cleared on every appearance of this page.
               Settings.Current.BACK_TO_EXIT = false;
               // In read mode the Edit button is hidden, so the user can never get back to the
               // pad.
               if(Settings.Current.IS_READ)
               {
                 ViewModel.IS_EDIT_MODE = true;
                 btnEditSign.IsVisible = false;
               }
               // Not awaited, so the background fix runs alongside LoadSignature.
               GetLocationOnLoad();
               await LoadSignature();
               var imgSignature = GetImageView();
               // GetImageView returns a new view on each call, so the pad at index 0 is replaced
               // with the image bound to the loaded SIGNATURE_BASE64. With IS_EDIT_MODE false,
               // Save is hidden and Edit is shown.
               if(imgSignature != null)
               {
                 ViewModel.IS_EDIT_MODE = false;
                 stkSignViewContent.Children.RemoveAt(0);
                 stkSignViewContent.Children.Add(imgSignature);
                }
            }catch(Exception ex){ ProcessExceptionMessage(nameof(SignaturePage), nameof(OnAppearing), ex); }
        }
       protected override void OnDisappearing()
       {
           try{
              base.OnDisappearing();
              // The pending fix is cancelled and listening is stopped only if a geolocator was
              // ever created on this page.
              if(geolocator != null)
              {
                if(_Ctoken != null)
                {
                  _Ctoken.Cancel();
                }
                if (geolocator.IsListening)
                    geolocator.StopListeningAsync();
              }
           }catch(Exception e){ ProcessExceptionMessage(nameof(SignaturePage), nameof(OnDisappearing), e); }
       }
       /// <summary>
       /// Reverses the swap made in OnAppearing. RemoveAt(0) assumes the image is the first child
       /// of stkSignViewContent. Edit mode shows Save and hides Edit through their bindings.
       /// </summary>
       public void btnEditSign_Clicked(object sender, EventArgs e)
       {
          try{
             ViewModel.IS_EDIT_MODE = true;
             ViewModel.IS_CHK_ENABLE = true;
             stkSignViewContent.Children.RemoveAt(0);
             stkSignViewContent.Children.Add(calrarelSignPad);
          }catch(Exception ex){ this.WriteExceptionLog(ex);}
       }
       private void InitialiseView()
       {
          try{
            // Builds the whole view tree once. Fields that other methods reach later (the pad,
            // stkSignViewContent, stkOuterLayout and the buttons) are assigned here, so no handler
            // may run before this method.
            this.calrarelSignPad = new BrareMexSignaturePad();
            this.calrarelSignPad.HeightRequest = 190;
            this.calrarelSignPad.BackgroundColor = Color.FromHex("#EFEFEF");
            this.calrarelSignPad.StrokeColor = BrareMexColor.Black.ToFormsColor();
            this.calrarelSignPad.PromptText = "✍";
            this.calrarelSignPad.PromptTextColor = BrareMexColor.ThemeGray.ToFormsColor();
            this.calrarelSignPad.SignatureLineColor = BrareMexColor.ThemeGray.ToFormsColor();
            this.calrarelSignPad.CaptionText = $"{(ViewModel.IS_CLIENT_SIGNATURE ? "Client" : "Caregiver")} Signature";
            this.calrarelSignPad.CaptionTextColor = BrareMexColor.ThemeGray.ToFormsColor();
            this.calrarelSignPad.StrokeWidth = 3;
            this.calrarelSignPad.ClearText = "Clear";
            this.calrarelSignPad.ClearTextColor = BrareMexColor.ThemeGray.ToFormsColor();
            this.calrarelSignPad.HorizontalOptions = LayoutOptions.FillAndExpand;
            CalrarelLabel lblSignDate = new CalrarelLabel(NamedSize.Micro,"",false,false,true,Align.Left);
            lblSignDate.LineBreakMode = LineBreakMode.WordWrap;     
            lblSignDate.HorizontalOptions = LayoutOptions.CenterAndExpand;
            // Shows SignatureData.SIGNATURE_TIME above the pad.
            lblSignDate.SetBinding<SignatureViewModel>(Label.TextProperty,vm=>vm.SignatureData.SIGNATURE_TIME);
            var lblClientDesc = new CalrarelLabel(NamedSize.Micro,"",false,false,false,Align.Left);
            lblClientDesc.TextColor = Color.Red;
            lblClientDesc.SetBinding<SignatureViewModel>(Label.TextProperty,vm=>vm.CLIENT_SIGNATURE_DESC);
            lblClientDesc.LineBreakMode = LineBreakMode.WordWrap;
            btnClose = new CalrarelButtonFixedWidth("Cancel", 200);
            btnClose.Clicked += btnClose_Clicked;
            btnSaveSign = new CalrarelButtonFixedWidth("Save", 200);
            btnSaveSign.Clicked += this.btnSaveSign_Clicked;
            // Save and Edit are bound to the same flag with opposite meaning, so exactly one of
            // them is visible at a time.
            btnSaveSign.SetBinding<SignatureViewModel>(Button.IsVisibleProperty,vm=>vm.IS_EDIT_MODE,BindingMode.OneWay);
            btnEditSign = new CalrarelButtonFixedWidth("", 200);
            btnEditSign.SetBinding<SignatureViewModel>(VisualElement.IsVisibleProperty,vm=>vm.IS_EDIT_MODE,BindingMode.OneWay,converter:new NotConverter());
            // The button text is derived from SIGNATURE_BASE64 through SignTextConverter.
            btnEditSign.SetBinding<SignatureViewModel>(Button.TextProperty,vm=>vm.SignatureData.SIGNATURE_BASE64,BindingMode.OneWay,converter:new SignTextConverter());
            btnEditSign.Clicked +=btnEditSign_Clicked;
            this.stkSignViewContent = new CalrarelHorizontalStackContent(calrarelSignPad);
            this.stkSignViewContent.Padding = 0;
            this.stkSignViewContent.HorizontalOptions = LayoutOptions.FillAndExpand;
            var stkButton = new CalrarelHorizontalStackContent(btnEditSign,btnSaveSign,btnClose);
            stkButton.Padding = new Thickness(2);
            stkButton.Spacing = 3;
            stkButton.BackgroundColor = BrareMexColor.White.ToFormsColor();
            stkButton.VerticalOptions = LayoutOptions.End;
            ActivityIndicator loader = new CalrarelActivityIndicator(true){HorizontalOptions=LayoutOptions.CenterAndExpand,Color = BrareMexColor.ThemeDarkColor.ToFormsColor()};
            // The loader and the loading label are visible only while IsBusy is set.
            loader.SetBinding<SignatureViewModel>(ActivityIndicator.IsVisibleProperty,vm=>vm.IsBusy);
            loader.SetBinding<SignatureViewModel>(ActivityIndicator.IsRunningProperty,vm=>vm.IsBusy);
            loader.HorizontalOptions = LayoutOptions.CenterAndExpand;
            loader.VerticalOptions = LayoutOptions.CenterAndExpand;
            CalrarelLabel lblLoading = new CalrarelLabel(NamedSize.Small,"",false,false); 
            lblLoading.SetBinding<SignatureViewModel>(VisualElement.IsVisibleProperty,vm=>vm.IsBusy);
            lblLoading.SetBinding<SignatureViewModel>(Label.TextProperty,vm=>vm.LoadingMessage);
            lblLoading.TextColor = BrareMexColor.ThemeBlue.ToFormsColor();
            CalrarelVerticalStackContent calrarelSignContent = new CalrarelVerticalStackContent(lblSignDate,stkSignViewContent,lblClientDesc);
            calrarelSignContent.HorizontalOptions = LayoutOptions.FillAndExpand;
            calrarelSignContent.VerticalOptions = LayoutOptions.FillAndExpand;
            calrarelSignContent.BackgroundColor = BrareMexColor.White.ToFormsColor();
            calrarelSignContent.Spacing = 0;
            var stkContent = new CalrarelVerticalStackContent(
                new CalrarelCardView(calrarelSignContent){BackgroundColor=Color.White},
                new CalrarelCardView(stkButton){VerticalOptions = LayoutOptions.End}
                );
            stkContent.HorizontalOptions = LayoutOptions.FillAndExpand;
            stkContent.VerticalOptions = LayoutOptions.FillAndExpand;
            stkContent.BackgroundColor = Color.FromHex("#F5F5F5");
            stkContent.Padding = new Thickness(1,1,1,0.5);
            stkContent.Spacing = 2;
            // The whole form is hidden whenever the view model's IsLoading is false.
            stkContent.SetBinding<SignatureViewModel>(VisualElement.IsVisibleProperty,vm=>vm.IsLoading);
            stkOuterLayout = new CalrarelVerticalStackContent(stkContent);
            stkOuterLayout.VerticalOptions = LayoutOptions.FillAndExpand;
            stkOuterLayout.Padding = new Thickness(0);
            stkOuterLayout.Spacing = 0;
            var absContent = new AbsoluteLayout()
            {
                HorizontalOptions= LayoutOptions.FillAndExpand,
                VerticalOptions= LayoutOptions.FillAndExpand
            };
            // With AbsoluteLayoutFlags.All, the bounds (0, 0, 1, 1) are proportional, so the form
            // fills the entire layout.
            AbsoluteLayout.SetLayoutFlags(stkOuterLayout, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(stkOuterLayout, new Rectangle(0, 0, 1, 1));
            // PositionProportional with a size of -1 centres the loader at its natural size. The
            // label sits at 0.6 height, just below it.
            AbsoluteLayout.SetLayoutFlags(loader, AbsoluteLayoutFlags.PositionProportional);
            AbsoluteLayout.SetLayoutBounds(loader, new Rectangle(0.5, 0.5, -1, -1));
            AbsoluteLayout.SetLayoutFlags(lblLoading, AbsoluteLayoutFlags.PositionProportional);
            AbsoluteLayout.SetLayoutBounds(lblLoading, new Rectangle(0.5, 0.6,-1,-1));
            // Children added later are drawn on top, so the loader and label appear over the form.
            absContent.Children.Add(stkOuterLayout);
            absContent.Children.Add(loader);
            absContent.Children.Add(lblLoading);
            Content = absContent;
          }catch(Exception ex){ ProcessExceptionMessage(nameof(SignaturePage), nameof(InitialiseView), ex);}
       }
        public async void chkcaregiverDec_OnCheckedChange(object s,bool IsChecked)
        {
            try{
            // Ignores senders that are not a CalrarelCheckBox. The IsChecked value is not used;
            // every qualifying change saves the acknowledgement.
            CalrarelCheckBox item = s as CalrarelCheckBox;
            if(item == null) return;
            await ViewModel.SaveCaregiverAck();
            }catch(Exception ex){ ProcessExceptionMessage(nameof(SignaturePage), nameof(chkcaregiverDec_OnCheckedChange), ex); }
        }
        public async Task LoadSignature()
        {
           try {
              if (!await CheckInternet())   return;
              // IsProcessing prevents overlapping loads if the page appears again before the
              // previous load finishes.
              if (ViewModel.IsProcessing)  return;
              ViewModel.IsBusy = true;
              ViewModel.IsProcessing = true;
              // Waits 500 ms before fetching.
              await Task.Delay(500);
              // The POC flag chooses which stored signature is fetched into the view model.
              if (ViewModel.IS_POC_ACK_SIGNATURE)
                {
                    await ViewModel.GetPocAckSignature();
                }
                else
                {
                    await ViewModel.GetSignature();
                }
                // Both flags are cleared on success and in the catch, so the next load is not
                // blocked.
                ViewModel.IsBusy = false;
                ViewModel.IsProcessing = false;
             }
             catch (Exception ex)
             {
                ViewModel.IsBusy = false;
                ViewModel.IsProcessing = false;
                ProcessExceptionMessage("DailyTaskPage", "OnLoad", ex);
             }   
        }
        /// <summary>
        /// The image reads SignatureData.SIGNATURE_BASE64 through SignatureConverter, so it shows
        /// whatever LoadSignature placed in the view model. It is wrapped in a grey panel with 2 of
        /// padding, which draws as a border.
        /// </summary>
        private View GetImageView()
        {
            Image img = new Image();
            img.Aspect = Aspect.AspectFit;            
            img.BackgroundColor = BrareMexColor.White.ToFormsColor();
            img.SetBinding<SignatureViewModel>(Image.SourceProperty, vm => vm.SignatureData.SIGNATURE_BASE64, BindingMode.OneWay, converter: new SignatureConverter());
            CalrarelVerticalStackContent imgContent = new CalrarelVerticalStackContent(img);
            imgContent.BackgroundColor = BrareMexColor.ThemeGray.ToFormsColor();
            imgContent.Padding = 2;
            return imgContent;
        }
        /// <summary>
        /// Returns a LocationResult and does not throw. Each failure path sets a status and a
        /// distinct Code: 101 for an unauthorized GeolocationException, 102 for any other
        /// GeolocationException, 103 for any other exception, 104 for a faulted task with no
        /// exception, 105 for a cancelled request, 106 when geolocation is disabled, and 107 for an
        /// exception raised in this method.
        /// </summary>
        private async Task<LocationResult> GetCurrentLocation()
        {
           LocationResult res = new LocationResult();
           try
            {
                 // Waits one second before requesting, after the caller has shown "Getting
                 // Location...".
                 await Task.Delay(1000);
                 // Creates the geolocator on first use only when GetLocationOnLoad has not already
                 // done so. Only GetLocationOnLoad starts listening.
                 if (geolocator == null)
                 {
                   geolocator = CrossGeolocator.Current;
                   geolocator.DesiredAccuracy = 50;
                 }
                 if (geolocator.IsGeolocationEnabled)
                 {
                    // Cancels any request still pending, such as the one from GetLocationOnLoad,
                    // before starting a fresh one with a new source.
                    if(_Ctoken != null) _Ctoken.Cancel();
                    _Ctoken =  new System.Threading.CancellationTokenSource();
                     // Requests one position with a 60000 ms timeout and no heading. Awaiting the
                     // ContinueWith task means the res fields are set before the method returns.
                     await geolocator.GetPositionAsync(60000,_Ctoken.Token,false).ContinueWith(t =>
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
                            var error = t.Exception;
                            if (error != null)
                            {
                                // Returning true marks every inner exception as handled, so none
                                // is rethrown. If there are several, the last one processed
                                // decides the status and code.
                                error.Handle(ex =>
                                {
                                    if (ex is GeolocationException)
                                    {
                                        if (((GeolocationException)ex).Error ==  GeolocationError.Unauthorized)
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
                                    else if (ex != null)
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
                        if (res.status == LocationStatus.NotEnalbed)
                        {
                         // DisplayAlert returns false when the second button, "Go to Settings", is
                         // chosen. That choice opens the device settings through the platform
                         // INativeService.
                         if (!await DisplayAlert("Location Service Error!", Messages.GetMessage(2008), "OK", "Go to Settings"))
                         {
                             try
                             {
                                 await Task.Run(() => DependencyService.Get<INativeService>().ReDirectToSettings());
                             }catch (Exception ex)
                             {
                                 WriteExceptionLog(ex);
                             }

                         }
                        }
                        // Returns early with status NotEnalbed, which makes btnSaveSign_Clicked
                        // skip the save.
                        return res;
                   }
                 }
                 catch (Exception ex)
                 {
                    WriteExceptionLog(ex);
                    res.Code = 107;
                    res.status = LocationStatus.Error;
                }
                return res;
        }
        /// <summary>
        /// Started without being awaited from OnAppearing. Any failure is only logged.
        /// </summary>
        private async void GetLocationOnLoad()
        {
            try
            {
                 if (geolocator == null)
                 {
                   geolocator = CrossGeolocator.Current;
                   geolocator.DesiredAccuracy = 50;
                   // Listening starts with arguments 1 and 1, and only when this method is the one
                   // that creates the geolocator.
                   await geolocator.StartListeningAsync(1, 1);
                 }
                 if (geolocator.IsGeolocationEnabled)
                 {
                    // Replaces _Ctoken without cancelling the previous source.
                    _Ctoken =  new System.Threading.CancellationTokenSource();
                    // This continuation has no scheduler argument, so it runs on the default
                    // scheduler. It only records the fix; a failed or cancelled request leaves
                    // locatorInfo unchanged.
                    await geolocator.GetPositionAsync(60000,_Ctoken.Token,false).ContinueWith(t =>
                     {
                        if (t.Status == TaskStatus.RanToCompletion)
                        {
                            locatorInfo.Lat = t.Result.Latitude; 
                            locatorInfo.Long = t.Result.Longitude;
                            locatorInfo.Accuracy = t.Result.Accuracy;
                            // The fix timestamp is converted to local time before it is stored.
                            locatorInfo.TimeStamp = t.Result.Timestamp.ToLocalTime().DateTime;
                        }
                     });

                  }
            }
                catch (Exception ex)
                {
                    WriteExceptionLog(ex);
                }
        }
    }
}
