/*
 * Builds the visual template for one client-address row in a list. A three-column grid holds an
 * address-type label, a phone label and a navigation arrow on its first row, with the full address
 * spanning the two left columns beneath. The grid sits in a white vertical stack, which sits in a
 * light-gray horizontal stack whose bottom padding shows as a gap between rows. The cell sets no
 * bindings; each label gets only the fixed key string passed to its constructor.
 */
using DraveTo.Core.Models.DataModels;
using DraveTo.Forms.Helpers;
using DraveTo.Forms.CustomControls;
using Xamarin.Forms;

namespace DraveTo.Forms.ListCells
{
    public class ClientAddresCell : ViewCell
    {
        public ClientAddresCell()
        {

            var lblAddressType = new CalrarelLabel(NamedSize.Small, "ADDRESS_TYPE", true, false, true, DraveTo.Core.Infras.Align.Left)
            {
                LineBreakMode = LineBreakMode.WordWrap,
                HorizontalTextAlignment = TextAlignment.Start,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.Start,
            };

            var lblPhone = new CalrarelLabel(NamedSize.Small, "PHONE", true, false, true, DraveTo.Core.Infras.Align.Left)
            {
                LineBreakMode = LineBreakMode.WordWrap,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.End,
                HorizontalOptions = LayoutOptions.End,
            };

            var lblFullAddress = new CalrarelLabel(NamedSize.Small, "FULL_ADDRESS", true, false, true, DraveTo.Core.Infras.Align.Left)
            {
                LineBreakMode = LineBreakMode.WordWrap,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalTextAlignment = TextAlignment.Start,
                TextColor = Color.FromHex("#3A75B5"),
            };

            var arrow = new Image()
            {
                Source = "_ic_next_right.png",
                HorizontalOptions = LayoutOptions.End,
                HeightRequest = 12
            };

            // Star widths split the width left after padding and the two 5-unit column gaps in a
            // 30:65:5 ratio. For example, 300 units of remaining width give 90, 195 and 15. Both
            // rows are Auto, so each is as tall as its tallest child and wrapped text makes the
            // row taller.
            var gridAddress = new Grid
            {
                ColumnSpacing = 5,
                ColumnDefinitions =
            {
                new ColumnDefinition { Width = new GridLength(30, GridUnitType.Star) },
                new ColumnDefinition { Width = new GridLength(65, GridUnitType.Star) },
                new ColumnDefinition { Width = new GridLength(5, GridUnitType.Star) }
            },
                RowDefinitions =
            {
                new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
                new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) }
            },
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0, 2, 5, 0),
            };

            gridAddress.Children.Add(lblAddressType, 0, 0);
            gridAddress.Children.Add(lblPhone, 1, 0);
            gridAddress.Children.Add(arrow, 2, 0);
            // The arguments are left, right, top, bottom: columns 0 up to but not including 2, and
            // row 1. The full address therefore spans the type and phone columns but leaves the
            // arrow column empty.
            gridAddress.Children.Add(lblFullAddress, 0, 2, 1, 2);

            var stackContent = new CalrarelVerticalStackContent(gridAddress)
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(5, 5, 5, 2),
                Spacing = 0,
                BackgroundColor = Color.White,
            };

            // Device.OnPlatform takes iOS, Android, then Windows Phone values. The bottom padding
            // (5 on iOS, 3 elsewhere) lets the #F5F5F5 background show below the white content as
            // a separator between rows.
            var outerStack = new CalrarelHorizontalStackContent(stackContent)
            {
                Spacing = 0,
                Padding = Device.OnPlatform(new Thickness(0, 0, 0, 5), new Thickness(0, 0, 0, 3), new Thickness(0, 0, 0, 3)),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.FromHex("#F5F5F5"),
            };

            View = outerStack;
        }
    }
}
