/*
 * Builds a list row for a BreakTime item: a bold "Break Time" caption, the bound start and end
 * times side by side, and a delete icon, all in one grid row. Taps on the icon are passed out
 * through DeleteTapped, so the code that creates the cell decides what deleting means.
 */
using DraveTo.Core.Models.DataModels;
using DraveTo.Forms.CustomControls;
using DraveTo.Forms.Helpers;
using Xamarin.Forms;

namespace DraveTo.ListCells
{
    class BreakTimeCell : ViewCell
    {
        /// <summary>
        /// The event carries the tap's sender and event args unchanged. The cell removes nothing
        /// itself, so a subscriber must find and delete the item.
        /// </summary>
        public event System.EventHandler DeleteTapped;

        #region Constructor
        public BreakTimeCell()
        {
            var lblBreakTime = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = 14,
                TextColor = Color.Black,
                Text = "Break Time "
            };
            var lblActualStartTime = new Label
            {
                FontSize = 12,
                TextColor = Color.Black
            };
            // The path is looked up by name on the cell's BindingContext at run time, so the row
            // shows whatever BREAT_START_TIME holds on the bound item.
            lblActualStartTime.SetBinding<BreakTime>(Label.TextProperty, vm => vm.BREAT_START_TIME);
            lblActualStartTime.HorizontalOptions = LayoutOptions.Start;
            lblActualStartTime.VerticalOptions = LayoutOptions.Center;
            var lblActualEndTime = new Label
            {
                FontSize = 12,
                TextColor = Color.Black
            };
            lblActualEndTime.SetBinding<BreakTime>(Label.TextProperty, vm => vm.BREAT_END_TIME);
            lblActualEndTime.HorizontalOptions = LayoutOptions.End;
            lblActualEndTime.VerticalOptions = LayoutOptions.Center;

            // Within this fill-width row the start label sits at the left and the end label at the
            // right, with at least 15 units between them.
            StackLayout durationStack = new StackLayout()
            {
                Spacing = 15,
              
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.Fill
            };

            durationStack.Children.Add(lblActualStartTime);
            durationStack.Children.Add(lblActualEndTime);
            Image ImgDelete = new Image
            {
                HeightRequest = 20,
                WidthRequest = 20,
                Source = ImageSource.FromFile("_ic_delete.png"),
            };

            ImgDelete.HorizontalOptions = LayoutOptions.End;
            TapGestureRecognizer DelettapGestureRecognizer = new TapGestureRecognizer();
            // Because of the null-conditional call, a tap is ignored when nothing is subscribed.
            DelettapGestureRecognizer.Tapped += (s, e) => DeleteTapped?.Invoke(s, e);

            ImgDelete.GestureRecognizers.Add(DelettapGestureRecognizer);

            Grid contentsection = new Grid()
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                ColumnSpacing = 10,

            };
            // There are three columns. The caption sizes to its text, and the two star columns
            // split what is left evenly. For example, 300 units wide with a 100-unit caption and
            // two 10-unit gaps leaves 180, so the times and the icon get 90 each.
            contentsection.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) });
            contentsection.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            contentsection.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            contentsection.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            contentsection.Children.Add(lblBreakTime, 0, 0);
            contentsection.Children.Add(durationStack, 1, 0);
            contentsection.Children.Add(ImgDelete  , 2, 0);

            var layoutView = new CalrarelVerticalStackContent(contentsection)
            {
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Spacing = 10,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(5),
            };

            // The 1-unit bottom padding leaves a thin strip under each row's content.
            var stacktimes = new StackLayout
            {
                Spacing = 5,

                Padding = new Thickness(0, 0, 0, 1),
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.FillAndExpand,

            };
            stacktimes.Children.Add(layoutView);
            View = stacktimes;

        }

        #endregion
    }
}
