/*
 * Shows the client list in a card-styled list view bound to a ClientListViewModel. Tapping a row
 * opens the client details tabbed page. On the first appearance the page calls GetClients and then
 * LoadClients. After that, reloads come from pull-to-refresh or, on Windows Phone only, a Refresh
 * toolbar item. LoadClients and the tap handler both check the network and the session first. They
 * share the view model's IsBusy and IsProcessing flags, which act as guards so the same work does
 * not overlap.
 */
using System;
using System.Threading.Tasks;

using Xamarin.Forms;

using DLToolkit.Forms.Controls;

using DraveTo.Core.ViewModels;
using DraveTo.Core.Utility;
using DraveTo.Core.Models.DataModels;
using DraveTo.Forms.ListCells;
using DraveTo.Forms.CustomControls;
using DraveTo.Forms.NativeServices;

namespace DraveTo.Forms.Views.Clients
{
    public class ClientsPage : BasePage<ClientListViewModel>
    {
        public ClientsPage()
        {
            try
            {
                Title = "Clients";

                ToolbarItems.Clear();
                // The Refresh item is always created but added only on Windows Phone; other
                // platforms refresh by pulling the list down.
                var refreshToolbarItem = new ToolbarItem("Refresh", "_ic_refresh.png", async () => { await LoadClients(); }, ToolbarItemOrder.Default, 0);
                if (Device.OS == TargetPlatform.WinPhone)
                {
                    ToolbarItems.Add(refreshToolbarItem);
                }

                Initialize();
            }
            catch (Exception ex)
            {
                ProcessExceptionMessage("ClientsPage", "Constructor", ex);
            }
        }

        public void Initialize()
        {
            try
            {
                // IsRefreshing starts true so a spinner shows before the first load. The binding
                // below then ties it to IsProcessing.
                var clientList = new ListView(ListViewCachingStrategy.RecycleElement)
                {
                    ItemTemplate = new DataTemplate(typeof(ClientListCell)),
                    RowHeight = 65,
                    IsPullToRefreshEnabled = true,
                    IsRefreshing = true,
                    RefreshCommand = ViewModel.RefreshCommand,
                    SeparatorVisibility = SeparatorVisibility.None,
                    SelectedItem = false

                };
                
                clientList.SetBinding<ClientListViewModel>(ListView.IsRefreshingProperty, vm => vm.IsProcessing);
                clientList.ItemTapped += clientList_ItemTapped;
                // Rows come from the view model's ClientList through this binding. The page never
                // fills the list directly.
                clientList.SetBinding<ClientListViewModel>(ListView.ItemsSourceProperty, vm => vm.ClientList);
               

                // The list is wrapped in a card view and then in a padded vertical stack, which
                // becomes the page content.
                var clienntListCardView = new CalrarelCardView(clientList)
                {
                    BackgroundColor=Color.FromHex("#F5F5F5"),
                };
                var clienntCardStackLayout= new CalrarelVerticalStackContent(clienntListCardView)
                {
                    VerticalOptions=LayoutOptions.FillAndExpand,
                    Padding=new Thickness(4,4,4,2),
                    BackgroundColor=Color.FromHex("#F5F5F5"),
                    Spacing=0
                };
                this.Content =clienntCardStackLayout  ;
                 
            }
            catch (Exception ex) { ProcessExceptionMessage("ClientsPage", "Initialze", ex); }
        }

        protected override async void OnAppearing()
        {
            try
            {
                base.OnAppearing();

                // IsViewLoaded is set only after both awaits complete. If either throws, it stays
                // false, and the next appearance tries the load again.
                if (!IsViewLoaded)
                {
                    await ViewModel.GetClients();
                    await LoadClients();
                    IsViewLoaded = true;
                }
            }
            catch (Exception ex) { ProcessExceptionMessage("ClientsPage", "OnAppearing", ex); }
        }

        public async Task LoadClients()
        {
            try
            {
                // The checks run in order: network, then session, then whether a load is already
                // running. Any failing check returns before the flags are touched.
                if (!await CheckInternet()) return;

                if (await SignOutIfSessionExpired()) return;

                // A second call while IsProcessing is true returns at once. For example, a toolbar
                // refresh during the first load is ignored.
                if (ViewModel.IsProcessing) return;
                ViewModel.IsBusy = true;
                ViewModel.IsProcessing = true;
                
                TResult response = await ViewModel.FetchClients();
                // A success code needs no further work here. Any other code is handed to
                // ProcessErrorCode.
                if (response.Code.Equals((int)ServiceResponseCode.SUCCESS))
                {                    
                  
                }
                else
                {
                    await ProcessErrorCode(response);
                }

                // The flags and the loading message are reset both here and in the catch block, so
                // a failed fetch does not leave the list stuck in its refreshing state.
                ViewModel.IsBusy = false;
                ViewModel.IsProcessing = false;
                ViewModel.LoadingMessage = "";
            }
            catch (Exception ex)
            {
                ViewModel.IsBusy = false;
                ViewModel.IsProcessing = false;
                ViewModel.LoadingMessage = "";
                ProcessExceptionMessage("ClientsPage", "ClientListView.ItemSelected", ex);
            }
        }
        private async void clientList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            try
            {
                if (!await CheckInternet()) return;

                if (await SignOutIfSessionExpired()) return;
                // IsBusy blocks a second tap while a navigation is in progress.
                if (ViewModel.IsBusy) return;

                if (e.Item != null)
                {
                    ViewModel.IsBusy = true;
                    ClientItem selectedClient = (ClientItem)(e.Item);
                    ClientInformationPage clientInfoPage = new ClientInformationPage(selectedClient.ClientNo);
				 
					// The details page is pushed only when the top of the navigation stack is not
					// already a ClientInformationPage. The page object is still built before this
					// check. The row selection is then cleared so the same client can be tapped
					// again.
					if (Navigation.NavigationStack [Navigation.NavigationStack.Count - 1].GetType() != typeof(ClientInformationPage))
                        await Navigation.PushAsync(clientInfoPage);
                    ViewModel.IsBusy = false;
                    (sender as ListView).SelectedItem = null;
                }
            }
            catch (Exception ex)
            { 
                // On failure IsBusy is reset, but the row selection is not cleared.
                ViewModel.IsBusy = false;
                ProcessExceptionMessage("ClientsPage", "ClientListView.ItemSelected", ex);
            }
        }
    }
}
