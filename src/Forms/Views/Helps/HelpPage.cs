/*
 * Shows a help menu as a list of cards, each showing an item's Name, with rows bound to the
 * MenuItems of a RegistrationViewModel. Each time the page appears it calls SetHelpPageItem on the
 * view model. A tap on an item whose Name is not blank pushes a HelpDisplayPage built from that
 * item's NavigateTO value, without animation. Each row also holds NavigateTO in a hidden label,
 * but the tap handler reads the value from the item itself.
 */
using DraveTo.Core.Models.DataModels;
using DraveTo.Core.Utility;
using DraveTo.Core.ViewModels;
using DraveTo.Forms.CustomControls;
using DraveTo.Forms.ListCells;
using DraveTo.Forms.NativeServices;
using DraveTo.Views.Helps;
using Xamarin.Forms;

namespace DraveTo.Forms.Views.Helps
{
    public class HelpPage : BaseView<RegistrationViewModel>
    {
        public HelpPage()
        {
            try
            {
                Title = "Help";

                var MenuList = new ListView(ListViewCachingStrategy.RecycleElement)
                {
                    ItemTemplate = new DataTemplate(() =>
                    {
                        var lbl_name = new CalrarelLabel(NamedSize.Medium, "")
                        {
                            TextColor = Color.Black,
                            VerticalOptions = LayoutOptions.Center,
                            FontSize = 16,
                            HorizontalOptions = LayoutOptions.CenterAndExpand
                        };
                        lbl_name.SetBinding<HelpPageItem>(Label.TextProperty, vm => vm.Name);
                        // This replaces the CenterAndExpand set in the initializer, so the name is
                        // left-aligned.
                        lbl_name.HorizontalOptions = LayoutOptions.Start;

                        var lbl_navigateTo = new CalrarelLabel(NamedSize.Medium, "")
                        {
                            TextColor = Color.Black,
                            VerticalOptions = LayoutOptions.Center,
                            FontSize = 16,
                            HorizontalOptions = LayoutOptions.CenterAndExpand
                        };

                        lbl_navigateTo.SetBinding<HelpPageItem>(Label.TextProperty, vm => vm.NavigateTO);
                        // The label is bound but never shown, so only Name is visible in a row.
                        lbl_navigateTo.IsVisible = false;


                        var MenuStackLayout = new CalrarelHorizontalStackContent(lbl_name, lbl_navigateTo)
                        {
                            HorizontalOptions = LayoutOptions.Start,
                            VerticalOptions = LayoutOptions.Center,
                            Spacing = 5
                        };


                        MenuStackLayout.Padding = 0;

                        var MenuCardView = new CalrarelCardView(MenuStackLayout)
                        {
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            VerticalOptions = LayoutOptions.FillAndExpand,
                            BorderColor = Color.LightGray,
                            BackgroundColor = Color.WhiteSmoke,
                            Padding = new Thickness(10)

                        };
                        return new ViewCell()
                        {
                            View = MenuCardView
                        };
                    }),
                    RowHeight = 50,
                    IsPullToRefreshEnabled = false,
                    SeparatorVisibility = SeparatorVisibility.None,
                    SelectedItem = false


                };
                // Pull-to-refresh is off, but IsRefreshing is still bound, so a spinner can show
                // while IsProcessing is true.
                MenuList.SetBinding<RegistrationViewModel>(ListView.IsRefreshingProperty, vm => vm.IsProcessing);
                MenuList.SetBinding<RegistrationViewModel>(ListView.ItemsSourceProperty, vm => vm.MenuItems);

                MenuList.VerticalOptions = LayoutOptions.Start;
                MenuList.HorizontalOptions = LayoutOptions.FillAndExpand;
                MenuList.ItemTapped += MenuList_ItemTapped;

                Content = MenuList;
            }
            catch (System.Exception ex) { ProcessExceptionMessage("Settings", "constructor", ex); }
        }

        protected override async void OnAppearing()
        {
            try
            {
                base.OnAppearing();
                // This runs on every appearance, not just the first, so the items are set again
                // each time the page comes back into view.
                ViewModel.SetHelpPageItem();

            }
            catch (System.Exception ex) { ProcessExceptionMessage("HomePage", "OnAppearing", ex); }
        }

        private async void MenuList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            try
            {
                // If e.Item is null, the cast gives null and the check below skips it. A
                // non-HelpPageItem throws InvalidCastException, which the catch block handles.
                var item = (HelpPageItem)e.Item;
                // Items with a null, empty or whitespace-only Name do not navigate. For example, a
                // Name of "  " is ignored.
                if (item != null && !string.IsNullOrWhiteSpace(item.Name))
                {
                    await PushAsync(new HelpDisplayPage(item.NavigateTO), isAnimated: false);
                }
            }
            catch (System.Exception ex) { ProcessExceptionMessage("Settings", "item click", ex); }
        }
    }
}
