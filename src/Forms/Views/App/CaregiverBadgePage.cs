/*
 * Shows caregiver badge details as a list. The constructor builds the page once, and each time the
 * page appears it loads the view model's badge details and then rebuilds the list. The list takes
 * its rows from the view model's CGBadgeList and its refresh spinner from IsProcessing, so the
 * view model drives both the content and the busy state. Exceptions from each stage go to
 * ProcessExceptionMessage and are not rethrown.
 */
using System;
using DraveTo.Core.Infras;
using DraveTo.Core.Models.DataModels;
using DraveTo.Core.Utility;
using DraveTo.Core.ViewModels;
using DraveTo.Forms.CustomControls;
using DraveTo.Forms.Helpers;
using DraveTo.ListCells;
using DraveTo.Core.Models.JSON;
using Xamarin.Forms;

namespace DraveTo.Forms.Views.App
{
	public class CaregiverBadgePage : BasePage<CaregiverBadgeViewModel>
	{
        public ListView lstcontent = null;
        public CaregiverBadgePage()
		{
			try
			{
				this.Title = "Caregiver Badge";
                Intialize();
            }
			catch (Exception ex)
			{
				ProcessExceptionMessage("CaregiverBadgePage", "Constructor", ex);
			}
		}
		protected override async void OnAppearing()
		{
			try
			{
				base.OnAppearing();
                // The load is awaited before Intialize, so the rebuilt list binds to details that
                // have already been fetched. The list made in the constructor is replaced by a new
                // one on every appearance.
                await ViewModel.MangageCGBadgeDetails();
                Intialize();
            }
			catch (Exception ex)
			{
				ProcessExceptionMessage("CaregiverBadgePage", "OnAppearing", ex);
			}
		}

		protected  override void OnDisappearing()
		{
			try
			{
				base.OnDisappearing();

            }
			catch (Exception ex)
			{
				ProcessExceptionMessage("CaregiverBadgePage", "OnDisaapearing", ex);
			}
		}
		private void Intialize()
        {
            try
            {

                // RecycleElement reuses cell instances as rows scroll. The template selector holds
                // one label-cell template and one image-cell template for the badge rows.
                // IsRefreshing starts as true, and the IsProcessing binding below then takes it
                // over.
                lstcontent = new ListView(ListViewCachingStrategy.RecycleElement)
                {
                    HasUnevenRows = true,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    IsRefreshing = true,

                    ItemTemplate = new CGBadgeCellTemplateSelector()
                    {
                        CGBadgeLabelCell = new DataTemplate(typeof(CGBadgeLabelCell)),
                        CGBadgeImageCell = new DataTemplate(typeof(CGBadgeImageCell)),
                    },
                    SeparatorVisibility = SeparatorVisibility.None
                };

                lstcontent.SetBinding(ListView.IsRefreshingProperty, new Binding(nameof(ViewModel.IsProcessing)));
                this.lstcontent.SetBinding(ListView.ItemsSourceProperty, new Binding(nameof(ViewModel.CGBadgeList)));

                lstcontent.ItemTapped += Lstcontent_ItemTapped; ;
                lstcontent.BackgroundColor = Color.White;

                var content = new CalrarelVerticalStackContent(lstcontent)
                {

                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(0),
                    Spacing = 0,
                    BackgroundColor = Color.FromHex("#F5F5F5"),
                };

                this.Content = content;


            }
            catch (Exception ex)
            {
                base.ProcessExceptionMessage("HomePage", "InitialiseHomeView", ex);
            }
        }
        /// <summary>
        /// A tap only clears the selection, so no row stays highlighted. A tap that carries no item
        /// is ignored.
        /// </summary>
        private void Lstcontent_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item == null)
                return;
            ListView parent = sender as ListView;
            if (parent != null)
                parent.SelectedItem = null;

        }
        private async void  UserAccountList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            try
            {
            }
            catch (Exception ex)
            {
                this.ProcessExceptionMessage("HomePage", "homeViewModel.OnIconClick", ex);
            }
        }
    }
}
