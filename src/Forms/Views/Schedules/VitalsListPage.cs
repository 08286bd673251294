/*
 * Shows the vital sign items for one schedule and client in a list, and opens a reading entry page
 * for the tapped item. The constructor stores the ids on the view model and builds the list. Each
 * appearance checks connectivity and session, loads vitals through the view model, works out which
 * of the client's vital codes have no matching item, and rebuilds the list. The list's items
 * follow VitalItems and its spinner follows IsProcessing, so the view model drives both.
 */
using System;
using Xamarin.Forms;
using DraveTo.Forms.CustomControls;
using DraveTo.Forms.ListCells;

using System.Collections.Generic;
using System.Linq;
using DraveTo.Core.Infras;
using DraveTo.Core.ViewModels;

namespace DraveTo.Forms.Views.Schedules
{
    public class VitalsListPage : BasePage<DraveTo.Core.ViewModels.VitalsViewModel>
    {
        public DataTemplate vitalCell { get; set; }
        public DataTemplate vitalCellWithBlankData { get; set; }
        public ListView lstcontent = null;

        /// <summary>
        /// Comma-separated vital codes as passed in, kept unchanged; SetToolbarIcons reads it and
        /// the tap handler forwards it to VitalNewReadingPage.
        /// </summary>
        string clientVitalSign = null;
        public VitalsListPage(int scheduleId, int clientId, string _clientVitalSign)
        {
            try
            {
                Title = "Vitals Sign Monitoring";
                ToolbarItems.Clear();

                ViewModel.Scheduleid = scheduleId;
                ViewModel.ClientId = clientId;
                clientVitalSign = _clientVitalSign;
                // The list is built here so the page has content before OnAppearing loads any
                // data; any exception goes to ProcessExceptionMessage instead of escaping the
                // constructor.
                Initialize();
            }
            catch (Exception ex)
            {
                ProcessExceptionMessage("VitalsListPage", "Constructor", ex);
            }
        }

        protected async override void OnAppearing()
        {
            try
            {
                // Returns before base.OnAppearing and before any loading when there is no internet
                // or the session has expired.
                if (!await CheckInternet()) return;
                if (await SignOutIfSessionExpired()) return;
                base.OnAppearing();

                // VitalItems must be set before SetToolBar compares against it, and
                // ClientVitalSign is already assigned when AddVitalList runs, because
                // SetToolbarIcons has no await and so finishes synchronously.
                await ViewModel.GetScheduleVitals();
                await ViewModel.SetVitalItems();
                SetToolBar();
                await ViewModel.AddVitalList();
            }
            catch (Exception ex)
            {
                ProcessExceptionMessage("VitalsListPage", "OnAppearing", ex);
            }
        }

        private void SetToolBar()
        {
            try
            {
                NavigationPage.SetHasNavigationBar(this, true);
                SetToolbarIcons();
                // Creates a new ListView and replaces the page content, binds it to the view model
                // again and attaches the tap handler to the new list.
                Initialize();
            }
            catch (Exception ex)
            {
                ProcessExceptionMessage("VitalsListPage", "SetToolBar", ex);
            }
        }

        private async void SetToolbarIcons()
        {
            try
            {

                ToolbarItems.Clear();
                // Names start as one per listed code and are removed when a matching item exists.
                // For example, ",1,3," becomes the names Pulse and Temperature; if VitalItems
                // holds a PULSE item, only Temperature is left.
                List<string> missingVitalNames = new List<string>();
                if (!string.IsNullOrWhiteSpace(clientVitalSign))
                {
                    // Only commas at the ends are trimmed, so ",,1" still yields an empty entry.
                    // Empty entries and unknown codes match no case and are skipped. A repeated
                    // code adds its name twice.
                    List<string> vitalSignCodes = clientVitalSign.TrimStart(',').TrimEnd(',').Split(',').ToList();
                    foreach (string item in vitalSignCodes)
                    {
                        switch (item)
                        {
                            case "1":  //1 - Pulse Rate  
                                missingVitalNames.Add("Pulse");

                                break;
                            case "2":  //2 - Blood Pressure 
                                missingVitalNames.Add("Blood Pressure");

                                break;
                            case "3":  //3 - Temperature
                                missingVitalNames.Add("Temperature");

                                break;

                            case "4":  //4 - Blood Glucose
                                // Matching below uses exact strings, so this text must stay
                                // identical to the one removed in the GULCOSE case.
                                missingVitalNames.Add("Blood Gulcose");
                                break;
                            case "5":  //5 - Weight
                                missingVitalNames.Add("Weight");
                                break;
                            case "6":  //6 - Pulse Oximetry
                                missingVitalNames.Add("Pulse Oximetry");
                                break;

                        }
                    }
                }
                // With no items, every name built above stays in the list.
                if (ViewModel.VitalItems != null)
                {
                    foreach (var item in ViewModel.VitalItems)
                    {
                        switch (item.Vitalmenuitems)
                        {
                            case VITAL_MENUITEM.PULSE:

                                if (missingVitalNames.Contains("Pulse"))
                                    missingVitalNames.Remove("Pulse");
                                // Remove drops one occurrence per item, so a name that was added
                                // twice needs two matching items to disappear.
                                break;
                            case VITAL_MENUITEM.BP:
                                if (missingVitalNames.Contains("Blood Pressure"))
                                    missingVitalNames.Remove("Blood Pressure");
                                break;
                            case VITAL_MENUITEM.TEMP:
                                if (missingVitalNames.Contains("Temperature"))
                                    missingVitalNames.Remove("Temperature");
                                break;
                            case VITAL_MENUITEM.GULCOSE:
                                if (missingVitalNames.Contains("Blood Gulcose"))
                                    missingVitalNames.Remove("Blood Gulcose");
                                break;
                            case VITAL_MENUITEM.WEIGHT:
                                if (missingVitalNames.Contains("Weight"))
                                    missingVitalNames.Remove("Weight");
                                break;
                            case VITAL_MENUITEM.PULSE_OXIMETRY:
                                if (missingVitalNames.Contains("Pulse Oximetry"))
                                    missingVitalNames.Remove("Pulse Oximetry");
                                break;


                        }

                    }
                }
                // The view model receives the names of listed vitals that have no item yet.
                ViewModel.ClientVitalSign = missingVitalNames;
            }
            catch (Exception ex)
            {
                ProcessExceptionMessage("VitalsListPage", "SetToolbarIcons", ex);
            }
        }

        public void Initialize()
        {


            try
            {
                // RecycleElement reuses cells while scrolling. HasUnevenRows lets the two cell
                // templates have different heights.
                lstcontent = new ListView(ListViewCachingStrategy.RecycleElement);
                lstcontent.HasUnevenRows = true;
                lstcontent.VerticalOptions = LayoutOptions.FillAndExpand;
                lstcontent.IsRefreshing = true;


                // The selector picks VitalCell or VitalCellWithBlankData for each item.
                lstcontent.ItemTemplate = new VitalDataTemplateSelector
                {
                    VitalCell = new DataTemplate(typeof(VitalCell)),
                    VitalCellWithBlankData = new DataTemplate(typeof(VitalCellWithBlankData))
                };
                lstcontent.SeparatorVisibility = SeparatorVisibility.None;
                // This binding replaces the IsRefreshing value set above, so the spinner follows
                // IsProcessing.
                lstcontent.SetBinding(ListView.IsRefreshingProperty, nameof(DraveTo.Core.ViewModels.VitalsViewModel.IsProcessing));

                lstcontent.SetBinding(ItemsView<Cell>.ItemsSourceProperty, nameof(ViewModel.VitalItems));

                lstcontent.ItemTapped += lstContent_ItemTapped;
                lstcontent.BackgroundColor = Color.White;
                CalrarelVerticalStackContent Stack = new CalrarelVerticalStackContent
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(0),
                    Spacing = 0,
                    BackgroundColor = Color.FromHex("#F5F5F5")
                };
                Stack.Children.Add(lstcontent);

                Content = Stack;
            }
            catch (Exception ex)
            {
                ProcessExceptionMessage("VitalsListPage", "Initialize", ex);
            }
        }

        private async void lstContent_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            try
            {
                if (!await CheckInternet()) return;
                if (await SignOutIfSessionExpired()) return;
                // The IsBusy flag stops a second tap from opening another page while navigation is
                // still in progress.
                if (ViewModel.IsBusy) return;
                ViewModel.IsBusy = true;

                // The cast assumes every item in VitalItems is a VitalsItems.
                VitalsItems selecteditem = (VitalsItems)e.Item;

                VitalNewReadingPage page = new VitalNewReadingPage(selecteditem.Vitalmenuitems, ViewModel.Scheduleid, ViewModel.ClientId,clientVitalSign);
                var stack = Navigation.NavigationStack;
                // The page is pushed only if a VitalNewReadingPage is not already on top of the
                // navigation stack.
                if (stack[stack.Count - 1].GetType() != typeof(VitalNewReadingPage))
                    await Navigation.PushAsync(page);
                ViewModel.IsBusy = false;
                (sender as ListView).SelectedItem = null;
            }
            catch (Exception ex)
            {
                ProcessExceptionMessage("VitalsListPage", "lstContent_ItemTapped", ex);
            }
        }
    }
}
