/*
 * Builds a list row for a client: a client icon, a name label and a right-pointing arrow sit in
 * one row of a three-column grid. The grid is wrapped in a padded white stack, which sits inside
 * an outer stack with a light grey background. The outer stack's bottom padding leaves a thin grey
 * strip under the white content, so consecutive rows look separated.
 */
using DraveTo.Core.Infras;
using DraveTo.Core.Models.DataModels;
using DraveTo.Core.ViewModels;
using DraveTo.Forms.CustomControls;
using Xamarin.Forms;

namespace DraveTo.Forms.ListCells
{
    public class ClientListCell : ViewCell
    {
        public ClientListCell()
        {
            CalrarelLabel lblClientName = new CalrarelLabel(NamedSize.Small, "ClientName", true, false, true, Align.Left)
            {
                LineBreakMode = LineBreakMode.TailTruncation,
                VerticalOptions = LayoutOptions.CenterAndExpand,
            };


            CalrarelImage imgClientImg = new CalrarelImage("_ic_client_lst.png")
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            Image imgArrow = new Image()
            {
                Source = "_ic_next_right.png",
                HeightRequest = 12,
                HorizontalOptions = LayoutOptions.End,


            };

            CalrarelHorizontalStackContent lblNameStack = new CalrarelHorizontalStackContent(lblClientName)
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Padding = 0
            };

            CalrarelHorizontalStackContent LeftCheckInStack = new CalrarelHorizontalStackContent(imgClientImg, lblNameStack, imgArrow)
            {
                Spacing = 5,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

			
			// Column widths are star-sized in the ratio 15:90:5, so the width left after the two
			// 5-unit column gaps is split as 15/110 for the icon, 90/110 for the name and 5/110
			// for the arrow; with 320 units left that is about 43.6, 261.8 and 14.5.
			Grid mainLeftStack = new Grid() {
                ColumnSpacing = 5,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0,5),
            };
            mainLeftStack.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(15, GridUnitType.Star) });
            mainLeftStack.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(90, GridUnitType.Star) });
            mainLeftStack.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(5, GridUnitType.Star) });
            mainLeftStack.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) });
            // Children are placed by column, then row, and all three share the single star-height
            // row.
            mainLeftStack.Children.Add(imgClientImg, 0, 0);
            mainLeftStack.Children.Add(lblClientName, 1, 0);
            mainLeftStack.Children.Add(imgArrow, 2, 0);

            CalrarelVerticalStackContent viewStackContent = new CalrarelVerticalStackContent(mainLeftStack) {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(5,5,5,2),
                Spacing = 0,
                BackgroundColor = Color.White
            };

			// Device.OnPlatform takes the iOS, Android and Windows Phone values in that order,
			// giving a 5-unit bottom gap on iOS and 3 elsewhere; that gap exposes the #F5F5F5
			// background below the white stack.
			CalrarelHorizontalStackContent viewStack = new CalrarelHorizontalStackContent(viewStackContent)
			{
                Spacing = 0,
				Padding = Device.OnPlatform(new Thickness(0,0,0,5),
                                            new Thickness(0,0,0,3),
                                            new Thickness(0,0,0,3)),
				HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.FromHex("#F5F5F5")
			};

			View = viewStack;
        }
    }
}
