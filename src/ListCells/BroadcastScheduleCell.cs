/*
 * Builds a list row for a BroadcastSchedule item showing client name, job type, schedule date,
 * start and end times, and a switch that marks interest. The content sits in a three-row,
 * two-column grid on a white panel. That panel is wrapped in a light gray container whose top and
 * bottom padding shows as a gap between rows. The switch's IsToggled is bound two-way to
 * IsInterested, so flipping it writes the new value back to the bound item, and the Toggled
 * handler also runs with the switch as sender.
 */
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
            // Star widths 60 and 40 split the width inside the grid's padding, less the 5-unit
            // column spacing. For example, an inner width of 205 leaves 200, giving 120 and 80.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(60, GridUnitType.Star) });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40, GridUnitType.Star) });

            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            Switch Swtchinterest = new Xamarin.Forms.Switch();
            Swtchinterest.SetBinding<BroadcastSchedule>(Xamarin.Forms.Switch.IsToggledProperty, vm => vm.IsInterested, mode: BindingMode.TwoWay);

            Swtchinterest.Toggled += Swtchinterest_Toggled;


            var lblClientName = new CalrarelLabel(NamedSize.Micro) { FontSize = 15 };
            lblClientName.SetBinding<BroadcastSchedule>(Xamarin.Forms.Label.TextProperty, vm => vm.ClientName);
            lblClientName.HorizontalOptions = LayoutOptions.StartAndExpand;
            var lblJobType = new CalrarelLabel(NamedSize.Micro) { TextColor = Color.Gray, FontSize = 11 };
            lblJobType.SetBinding<BroadcastSchedule>(Xamarin.Forms.Label.TextProperty, vm => vm.JobType);
            lblJobType.HorizontalOptions = LayoutOptions.Start;

            var lblScheduleDate = new CalrarelLabel(NamedSize.Micro) { TextColor = Color.Gray, FontSize = 11 };
            lblScheduleDate.SetBinding<BroadcastSchedule>(Xamarin.Forms.Label.TextProperty, vm => vm.ScheduleDate);
            lblScheduleDate.HorizontalOptions = LayoutOptions.End;

            var lblStartTime = new CalrarelLabel(NamedSize.Micro) { TextColor = Color.Gray, FontSize = 11 };
            lblStartTime.SetBinding<BroadcastSchedule>(Xamarin.Forms.Label.TextProperty, vm => vm.StartTime);
            lblStartTime.VerticalOptions = LayoutOptions.Start;

            var lblEndTime = new CalrarelLabel(NamedSize.Micro) { TextColor = Color.Gray, FontSize = 11 };
            lblEndTime.SetBinding<BroadcastSchedule>(Xamarin.Forms.Label.TextProperty, vm => vm.EndTime);
            lblEndTime.VerticalOptions = LayoutOptions.Start;

            var detailContent = new CalrarelVerticalStackContent(lblStartTime, lblEndTime) { HorizontalOptions = LayoutOptions.Start, VerticalOptions = LayoutOptions.FillAndExpand, Spacing = 5 };

            // Client name and date share the top row, and job type and the switch share the
            // second. The stacked start and end times take the left cell of the third row, and the
            // right cell of that row stays empty.
            grid.Children.Add(lblClientName, 0, 0);
            grid.Children.Add(lblJobType, 0, 1);
            grid.Children.Add(Swtchinterest, 1, 1);
            grid.Children.Add(detailContent, 0, 2);
            grid.Children.Add(lblScheduleDate, 1, 0);


            var contents = new CalrarelVerticalStackContent(grid) { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand, Padding = new Thickness(5, 0, 5, 0), Spacing = 0 };
            contents.BackgroundColor = Xamarin.Forms.Color.White;


            // The #F5F5F5 background shows only through the 2-unit top and 3-unit bottom padding
            // around the white contents. Adjacent rows are therefore separated by a 5-unit gray
            // band.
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
                // The as-cast gives null instead of throwing when the switch's BindingContext is
                // not a BroadcastSchedule.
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
