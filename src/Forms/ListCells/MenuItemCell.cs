/*
 * Builds the row for a menu entry: status icons and a name label on the left, an arrow on the
 * right, and a mileage label underneath, inside a card on a #F5F5F5 strip. Bindings to
 * IsMandatoryVisible, IsDoneVisible and Mileage on the binding context supply every changing
 * value. The view tree is built from the inside out, with each container taking the views made
 * before it, so a view must exist before the container that receives it. Any exception is passed
 * to Utils.WriteException, and the cell is then left without a View.
 */
using System;
using DraveTo.Forms.CustomControls;
using DraveTo.Forms.Helpers;
using Xamarin.Forms;

namespace DraveTo.Forms.ListCells
{
    public class MenuItemCell : ViewCell
    {

        public MenuItemCell()
        {
            try
            {
                // Visible only while IsMandatoryVisible is true. It shares the 20-unit icon column
                // with the done icon, so when both flags are true the two icons stack vertically.
                CalrarelImage errorIcon = new CalrarelImage("_ic_error_red.png");
                errorIcon.SetBinding(VisualElement.IsVisibleProperty, "IsMandatoryVisible");
                errorIcon.HorizontalOptions = LayoutOptions.StartAndExpand;
                errorIcon.VerticalOptions = LayoutOptions.CenterAndExpand;

                // Bound to IsDoneVisible on its own; nothing in this cell keeps this flag and
                // IsMandatoryVisible from both being true.
                CalrarelImage completedIcon = new CalrarelImage("_ic_task_done.png");
                completedIcon.SetBinding(VisualElement.IsVisibleProperty, "IsDoneVisible");
                completedIcon.HorizontalOptions = LayoutOptions.StartAndExpand;
                completedIcon.VerticalOptions = LayoutOptions.CenterAndExpand;

                // The 20-unit width request reserves the same icon column whether no icon, one
                // icon or both are visible.
                CalrarelVerticalStackContent iconStackContent = new CalrarelVerticalStackContent(errorIcon, completedIcon)
                {
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    Padding = 0,
                    WidthRequest = 20,
                    VerticalOptions = LayoutOptions.CenterAndExpand

                };

                CalrarelImage nextRightArrowImage = new CalrarelImage("_ic_next_right.png")
                {
                    HorizontalOptions = LayoutOptions.End,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    HeightRequest = 12
                };

                CalrarelLabel menuNameLabel = new CalrarelLabel(NamedSize.Small, "Name", true)
                {
                    LineBreakMode = LineBreakMode.WordWrap

                };
                menuNameLabel.VerticalOptions = LayoutOptions.CenterAndExpand;


                // Uses the theme's dark colour and is right-aligned. The 150-unit width and tail
                // truncation keep long mileage text on a single line.
                CalrarelLabel mileageLabel = new CalrarelLabel(NamedSize.Micro, "", false, false, false)
                {
                    TextColor = DraveTo.Forms.Helpers.BrareMexColor.ThemeDarkColor.ToFormsColor(),
                    HorizontalOptions = LayoutOptions.End,
                    HorizontalTextAlignment = TextAlignment.End

                };
                mileageLabel.SetBinding(Label.TextProperty, "Mileage");
                mileageLabel.VerticalOptions = LayoutOptions.End;
                mileageLabel.LineBreakMode = LineBreakMode.TailTruncation;
                mileageLabel.WidthRequest = 150;

                CalrarelHorizontalStackContent leftIconStackContent = new CalrarelHorizontalStackContent(iconStackContent, menuNameLabel)
                {
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Padding = 0,
                    Spacing = 5,
                };



                // Pairs the icon-and-name row with the arrow, which is set to End, so the arrow
                // keeps to the right however long the name wraps.
                CalrarelHorizontalStackContent rightIconStackContent = new CalrarelHorizontalStackContent(leftIconStackContent, nextRightArrowImage)
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                    Padding = 0
                };

                // The white inner panel puts the top row and the mileage label together with no
                // spacing between them. It is padded 5 units on three sides and 2 at the bottom.
                CalrarelVerticalStackContent mainStackContent = new CalrarelVerticalStackContent(rightIconStackContent, mileageLabel)
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Padding = new Thickness(5, 5, 5, 2),
                    Spacing = 0,
                    BackgroundColor = Color.White

                };

                CalrarelCardView cardView = new CalrarelCardView(mainStackContent)
                {
                    HasShadow = false,
                    BackgroundColor = Color.FromHex("#F5F5F5")
                };

                // Device.OnPlatform takes its values in iOS, Android, Windows Phone order, so iOS
                // rows get a 5-unit bottom gap and the other platforms get 3.
                CalrarelHorizontalStackContent mainContent = new CalrarelHorizontalStackContent(cardView)
                {
                    Spacing = 0,
                    Padding = Device.OnPlatform(new Thickness(0, 0, 0, 5), new Thickness(0, 0, 0, 3), new Thickness(0, 0, 0, 3)),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    BackgroundColor = Color.FromHex("#F5F5F5")
                };
                var mainView = new CalrarelHorizontalStackContent(mainContent)
                {
                    Padding = new Thickness(0),
                    BackgroundColor = Color.White

                };
                View = mainView;
                // View is the same object as mainView, so this replaces the white background set
                // just above with the platform default.
                View.BackgroundColor = Color.Default;
            }
            catch (Exception ex)
            {
                // Reached if any control or binding above throws. Because that happens before the
                // View assignment, the cell then has no content.
                Core.Utility.Utils.WriteException(ex);
            }
        }
    }
}
