using DraveTo.Forms.CustomControls;
using System;
using DraveTo.Forms.Helpers;
using Xamarin.Forms;
using DraveTo.Core.Models.DataModels;

namespace DraveTo.ListCells
{
    public class BroadcastScheduleCell : ViewCell
    {
        #region Constructor

        public BroadcastScheduleCell()
        {
            var grid = new Grid() { ColumnSpacing = 5, HorizontalOptions = LayoutOptions.FillAndExpand, RowSpacing = 5, Padding = new Thickness(5, 5) };
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(60, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40, GridUnitType.Star) });

            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            Switch Swtchinterest = new Xamarin.Forms.Switch();
            Swtchinterest.SetBinding<BroadcastSchedule>(Xamarin.Forms.Switch.IsToggledProperty, vm => vm.IsInterested, mode: BindingMode.TwoWay);

            Swtchinterest.Toggled += Swtchinterest_Toggled;


            var lblLabel = new CalrarelLabel(NamedSize.Micro) { FontSize = 15 };
            lblLabel.SetBinding<BroadcastSchedule>(Xamarin.Forms.Label.TextProperty, vm => vm.ClientName);
            lblLabel.HorizontalOptions = LayoutOptions.StartAndExpand;
            var lblHeader1 = new CalrarelLabel(NamedSize.Micro) { TextColor = Color.Gray, FontSize = 11 };
            lblHeader1.SetBinding<BroadcastSchedule>(Xamarin.Forms.Label.TextProperty, vm => vm.JobType);
            lblHeader1.HorizontalOptions = LayoutOptions.Start;

            var lblHeader2 = new CalrarelLabel(NamedSize.Micro) { TextColor = Color.Gray, FontSize = 11 };
            lblHeader2.SetBinding<BroadcastSchedule>(Xamarin.Forms.Label.TextProperty, vm => vm.ScheduleDate);
            lblHeader2.HorizontalOptions = LayoutOptions.End;

            var lblHeader3 = new CalrarelLabel(NamedSize.Micro) { TextColor = Color.Gray, FontSize = 11 };
            lblHeader3.SetBinding<BroadcastSchedule>(Xamarin.Forms.Label.TextProperty, vm => vm.StartTime);
            lblHeader3.VerticalOptions = LayoutOptions.Start;

            var lblHeader4 = new CalrarelLabel(NamedSize.Micro) { TextColor = Color.Gray, FontSize = 11 };
            lblHeader4.SetBinding<BroadcastSchedule>(Xamarin.Forms.Label.TextProperty, vm => vm.EndTime);
            lblHeader4.VerticalOptions = LayoutOptions.Start;

            var detailContent = new CalrarelVerticalStackContent(lblHeader3, lblHeader4) { HorizontalOptions = LayoutOptions.Start, VerticalOptions = LayoutOptions.FillAndExpand, Spacing = 5 };

            grid.Children.Add(lblLabel, 0, 0);
            grid.Children.Add(lblHeader1, 0, 1);
            grid.Children.Add(Swtchinterest, 1, 1);
            grid.Children.Add(detailContent, 0, 2);
            grid.Children.Add(lblHeader2, 1, 0);


            var contents = new CalrarelVerticalStackContent(grid) { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand, Padding = new Thickness(5, 0, 5, 0), Spacing = 0 };
            contents.BackgroundColor = Xamarin.Forms.Color.White;


            View = new CalrarelHorizontalStackContent(contents)
            {
                Spacing = 0,
                Padding = new Thickness(0, 2, 0, 3),

                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.FromHex("#F5F5F5")
            };


        }
        #endregion
        #region Private
        private async void Swtchinterest_Toggled(object sender, ToggledEventArgs e)
        {
            try
            {
                var itemselcted = ((Xamarin.Forms.Switch)sender).BindingContext as BroadcastSchedule;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        #endregion
    }
}
