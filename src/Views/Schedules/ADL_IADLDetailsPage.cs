/*
 * Shows the questions of one ADL/IADL section as a list in which a tap marks the tapped question
 * as the section's chosen observation. The page builds no view model of its own: its
 * BindingContext must already be an ADLIADLViewModel whose SelectedAdl names the section, and
 * OnAppearing uses that to set the title and load AdlSectionDetailslist. A tap makes the tapped
 * item SelectedAdl, resets the other items of that section through ClearOlderData, and sets the
 * tapped item's value to 1. IsBusy is shared with the calling page and stops handlers from
 * overlapping.
 */
using System;
using DraveTo.Core.Infras;
using DraveTo.Core.Utility;
using DraveTo.Forms.CustomControls;
using DraveTo.Forms.Helpers;
using DraveTo.Forms.Views;
using Xamarin.Forms;
using IContainer = Autofac.IContainer;
using DraveTo.Core.Models.DataModels;
using DraveTo.Core.ViewModels;
using System.Linq;
using DraveTo.ListCells;
using DraveTo.Core.Services;
using System.Threading.Tasks;

namespace DraveTo.Views.Schedules
{
    public class ADL_IADLDetailsPage : BaseView
    {
        #region Constructor

        /// <summary>
        /// The "as" cast gives null until BindingContext holds an ADLIADLViewModel, so any member
        /// access before then throws and ends up in a catch block.
        /// </summary>
        public ADLIADLViewModel ViewModel => BindingContext as ADLIADLViewModel;



        public ADL_IADLDetailsPage()
        {
            try
            {
                ToolbarItems.Clear();
                Initialize();
            }
            catch (Exception ex)
            {

                // Construction errors are reported rather than rethrown, so the page can still be
                // pushed with partial or empty content.
                ProcessExceptionMessage("ADL_IADLDetailsPage", "Constructor", ex);
            }
        }

        #endregion

        #region LifeCycle

        #region OnAppearing

        protected override void OnAppearing()
        {
            try
            {
                base.OnAppearing();

                // Depends on SelectedAdl having been set by the page that pushed this one; if it
                // is null the exception is caught below and the title stays unset.
                Title = ViewModel.SelectedAdl.SECTION_NAME;
                // Runs on every appearance, so the question list is reloaded each time the page
                // comes back into view.
                ViewModel.GetAdlSectionDetails();
            }
            catch (Exception ex)
            {

                ProcessExceptionMessage("ADL_IADLDetailsPage", "OnAppearing", ex);
            }
        }

        #endregion

        #endregion
        #region Initialize

        public void Initialize()
        {
            try
            {
                CalrarelLabel lblSelectObservation = new CalrarelLabel(NamedSize.Small, "Please select one observation", false, false, true, Align.Left) { VerticalOptions = LayoutOptions.StartAndExpand, LineBreakMode = LineBreakMode.WordWrap, TextColor = Color.FromHex("#FF4500") };
                CalrarelHorizontalStackContent selectObservationStack = new CalrarelHorizontalStackContent(lblSelectObservation) { VerticalOptions = LayoutOptions.Start, BackgroundColor = Color.White, Padding = new Thickness(5) };
                // RecycleElement reuses cells between rows, so everything a cell shows must come
                // from bindings in the template rather than from per-item code.
                ListView Lstadliadl = new ListView(ListViewCachingStrategy.RecycleElement) { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand, HasUnevenRows = true };
                Lstadliadl.ItemTemplate = new DataTemplate(() =>
                {

                    CalrarelLabel lblQuestionDesc = new CalrarelLabel(NamedSize.Small, "", false, false, true, Align.Left);
                    lblQuestionDesc.LineBreakMode = LineBreakMode.WordWrap;
                    lblQuestionDesc.SetBinding<ADLIADLItems>(Label.TextProperty, vm => vm.QUSETION_DESC);
                    lblQuestionDesc.VerticalOptions = LayoutOptions.StartAndExpand;
                    lblQuestionDesc.HorizontalOptions = LayoutOptions.Start;

                    Image SelectedQuestionImg = new Image()
                    {
                        Aspect = Aspect.AspectFit,
                        HorizontalOptions = LayoutOptions.Start,
                        Source = ImageSource.FromFile("_ic_task_done.png")
                    };
                    // The binding derives the icon from ADL_IADL_VALUES through
                    // AdlIadlTaskDoneImageConverter and replaces the file source set above once a
                    // row is bound.
                    SelectedQuestionImg.SetBinding<ADLIADLItems>(Image.SourceProperty, (vm => vm.ADL_IADL_VALUES), BindingMode.OneWay, new AdlIadlTaskDoneImageConverter());
                    CalrarelHorizontalStackContent Imagestack = new CalrarelHorizontalStackContent(SelectedQuestionImg)
                    {
                        HorizontalOptions = LayoutOptions.StartAndExpand,
                        Padding = 0
                    };

                    Grid grid = new Grid
                    {
                        ColumnSpacing = 10,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.CenterAndExpand,
                    };
                    // Star widths share the width left after ColumnSpacing in a 5:95 ratio; for a
                    // 400-wide grid, 390 remains, so the icon column gets 19.5 and the text column
                    // gets 370.5.
                    grid.ColumnDefinitions.Add(new ColumnDefinition
                    {
                        Width = new GridLength(5, GridUnitType.Star)
                    });
                    grid.ColumnDefinitions.Add(new ColumnDefinition
                    {
                        Width = new GridLength(95, GridUnitType.Star)
                    });
                    grid.RowDefinitions.Add(new RowDefinition
                    {
                        Height = GridLength.Auto
                    });
                    // The icon goes in column 0 and the question text in column 1, both in the
                    // single auto-height row.
                    grid.Children.Add(SelectedQuestionImg, 0, 0);
                    grid.Children.Add(lblQuestionDesc, 1, 0);


                    CalrarelVerticalStackContent stackContent = new CalrarelVerticalStackContent(grid)
                    {
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        Padding = new Thickness(5, 0, 5, 0),
                        Spacing = 0,
                        BackgroundColor = Color.White,
                    };

                    // HeightRequest 65 gives each row a base height, while HasUnevenRows on the
                    // list allows longer wrapped questions to grow past it.
                    CalrarelHorizontalStackContent mainStack = new CalrarelHorizontalStackContent(stackContent)
                    {
                        Spacing = 0,
                        Padding = new Thickness(0, 2, 0, 3),
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        BackgroundColor = Color.FromHex("#F5F5F5"),
                        HeightRequest = 65
                    };

                    return new ViewCell { View = mainStack };
                });
                // Both bindings resolve against the page's BindingContext, so they take effect
                // only after the caller assigns the shared view model.
                Lstadliadl.SetBinding<ADLIADLViewModel>(ListView.ItemsSourceProperty, vm => vm.AdlSectionDetailslist);
                // The list's visibility follows IsBusy through NotConverter, so its visibility
                // changes while the handlers below hold IsBusy.
                Lstadliadl.SetBinding<ADLIADLViewModel>(ListView.IsVisibleProperty, vm => vm.IsBusy, BindingMode.OneWay, new NotConverter());
                Lstadliadl.SeparatorVisibility = SeparatorVisibility.None;
                Lstadliadl.ItemTapped += Evnt_Lstadliadl_ItemTapped;
                var CardLstadliadl = new CalrarelCardView(Lstadliadl) { VerticalOptions = LayoutOptions.FillAndExpand };

                // The instruction card sits above the list card and keeps its own height, while
                // the list card takes the remaining space.
                CalrarelVerticalStackContent stackUiContent = new CalrarelVerticalStackContent(new CalrarelCardView(selectObservationStack) { VerticalOptions = LayoutOptions.Start }, CardLstadliadl)
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(4, 4, 4, 2),
                    Spacing = 3,
                    BackgroundColor = Color.FromHex("#F5F5F5")
                };
                if (Device.OS == TargetPlatform.WinPhone)
                {
                    // Index 0 puts the window title above both cards on Windows Phone only.
                    stackUiContent.Children.Insert(0, new calrarelWindowTitle("ADLIADL"));
                }
                this.Content = stackUiContent;

            }
            catch (Exception ex)
            {
                ProcessExceptionMessage("ADL_IADLDetailsPage", "Initialize", ex);
            }
        }
        #endregion
        /// <summary>
        /// The guards run in order: session check, busy check, selection check, then read-only
        /// check. Each returns before IsBusy is set, so a rejected tap changes nothing.
        /// </summary>
        public async void Evnt_Lstadliadl_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            try
            {
                if (await SignOutIfSessionExpired())
                    return;

                if (ViewModel.IsBusy)
                    return;

                // This checks the section selection inherited from the calling page before the
                // tapped item replaces it.
                if (ViewModel.SelectedAdl == null)
                    return;

                // IS_READ marks an approved schedule. The tap is refused with an alert, so no
                // value or comment can change.
                if (Settings.Current.IS_READ)
                {
                    await DisplayAlert("Alert!", "Schedule has already been approved. You are not able to make changes", "Ok");
                    this.ViewModel.IsBusy = false;
                    return;
                }

                ViewModel.IsBusy = true;
                // Must come before ClearOlderData, which takes the section and index ids to keep
                // from SelectedAdl.
                ViewModel.SelectedAdl = (ADLIADLItems)e.Item;

                ClearOlderData();
                // Set after the clear, so the tapped item keeps 1 while its siblings are zeroed.
                // For example, if A, B and C share a section and B held 1, tapping C leaves A=0,
                // B=0, C=1, and A's and B's comments are emptied.
                ViewModel.SelectedAdl.ADL_IADL_VALUES = 1;
                ((ListView)sender).SelectedItem = null;
                ViewModel.IsBusy = false;
            }
            catch (Exception ex)
            {
                // Clears IsBusy on failure so later taps are not blocked by the guard above.
                ViewModel.IsBusy = false;
                ProcessExceptionMessage("ADL_IADLDetailsPage", "Evnt_Lstadliadl_ItemTapped", ex);
            }
        }
        /// <summary>
        /// Wraps the synchronous GetAdlSectionDetails in IsBusy so the list's bound visibility and
        /// the busy guards react while it runs.
        /// </summary>
        public async Task LoadAdlIadlQuestion()
        {
            try
            {
                if (await SignOutIfSessionExpired())
                    return;

                ViewModel.IsBusy = true;

                ViewModel.GetAdlSectionDetails();
                ViewModel.IsBusy = false;
            }

            catch (Exception ex)
            {
                ViewModel.IsBusy = false;
                ProcessExceptionMessage("ADL_IADLPage", "LoadSchedules", ex);
            }
        }
        // Clear the remaining list on selecting one list
        public void ClearOlderData()
        {
            // Selects items in the same section as SelectedAdl but with a different
            // ADL_IADL_INDEX_ID. ToList takes a snapshot before any item is changed.
            foreach (ADLIADLItems items in ViewModel.AdlSectionDetailslist.Where(x => x.SECTION_ID == ViewModel.SelectedAdl.SECTION_ID && !(x.ADL_IADL_INDEX_ID == ViewModel.SelectedAdl.ADL_IADL_INDEX_ID)).ToList())
            {
                items.ADL_IADL_VALUES = 0;
                // A comment belongs to its answer, so it is cleared along with the value.
                items.COMMENTS = string.Empty;
            }
            // Flags unsaved changes; the section list page's Cancel handler checks this flag and
            // offers to save before leaving.
            ViewModel.IsTaskSaveAlert = true;


        }
        /// <summary>
        /// Opens ADL_IADL_ReasonPage with this same view model, so a reason entered there acts on
        /// the current SelectedAdl and the shared lists.
        /// </summary>
        public async void btnreason_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (await SignOutIfSessionExpired())
                    return;

                if (ViewModel.IsBusy)
                    return;

                ViewModel.IsBusy = true;

                var page = new ADL_IADL_ReasonPage();
                page.BindingContext = ViewModel;
                await PushAsync(page, false);
                // Runs once the push has completed, so IsBusy blocks repeated clicks only while
                // the navigation is in progress.
                ViewModel.IsBusy = false;
            }
            catch (Exception ex)
            {
                ViewModel.IsBusy = false;
                ProcessExceptionMessage("ADL_IADLDetailsPage", "tapreason_Tapped", ex);
            }
        }
    }
}
