/*
 * Chooses between and defines the two row layouts for CGBadgeDetailsItem lists. The selector picks
 * the image template when an item's isImage flag is set and the label template otherwise. The
 * consumer must assign both template properties, or the selector returns null for that kind of
 * item. CGBadgeLabelCell binds the item's caption, formatted text and per-item font size, and
 * CGBadgeImageCell shows LabelValue as a picture through ProfilePicConverter. Both constructors
 * log any exception through Utils.WriteException instead of letting it escape, which can leave a
 * cell with no View.
 */
using DraveTo.Core.Models.DataModels;
using DraveTo.Forms.CustomControls;
using DraveTo.Forms.Helpers;
using System;
using Xamarin.Forms;

namespace DraveTo.ListCells
{
    public class CGBadgeCellTemplateSelector : DataTemplateSelector
    {
        public DataTemplate CGBadgeLabelCell { get; set; }
        public DataTemplate CGBadgeImageCell { get; set; }

        protected override DataTemplate OnSelectTemplate(object item, BindableObject container)
        {
            // This is a direct cast, so an item of another type throws InvalidCastException. A
            // null item passes the cast but fails when isImage is read.
            var itemValue = (CGBadgeDetailsItem)item;
            if (itemValue.isImage)
            {
                return CGBadgeImageCell;
            }
            return this.CGBadgeLabelCell;

        }
    }


    public class CGBadgeLabelCell : ViewCell
    {

        public CGBadgeLabelCell()
        {
            try
            {
                var grid = new Grid() { ColumnSpacing = 5, HorizontalOptions = LayoutOptions.FillAndExpand, RowSpacing = 0, Padding = new Thickness(5, 5) };
                // Star widths 20 and 40 give the caption one third and the detail two thirds of
                // the width left after spacing. For example, 295 units splits into about 98 and
                // 197.
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20, GridUnitType.Star) });
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40, GridUnitType.Star) });
                grid.RowDefinitions.Add(new RowDefinition { });

                // Object initializer values are applied after CalrarelLabel's constructor, so
                // FontSize 17 replaces whatever size the NamedSize argument set.
                var lblCaption = new CalrarelLabel(NamedSize.Medium) { TextColor = Color.Gray, LineBreakMode = LineBreakMode.WordWrap, FontSize = 17 };
                lblCaption.SetBinding<CGBadgeDetailsItem>(Label.TextProperty, vm => vm.Label);
                lblCaption.HorizontalOptions = LayoutOptions.EndAndExpand;
                lblCaption.LineBreakMode = LineBreakMode.WordWrap;
                var lblDetail = new CalrarelLabel(NamedSize.Medium) { TextColor = Color.Black, LineBreakMode = LineBreakMode.WordWrap };
                lblDetail.SetBinding<CGBadgeDetailsItem>(Label.TextProperty, vm => vm.FormattedText);
                // The font size comes from the item's FonSize, so each row can size its detail
                // text separately.
                lblDetail.SetBinding<CGBadgeDetailsItem>(Label.FontSizeProperty, vm => vm.FonSize);
                lblDetail.HorizontalOptions = LayoutOptions.CenterAndExpand;
                grid.Children.Add(lblCaption);
                grid.Children.Add(lblDetail, 1, 0);


                var contents = new CalrarelVerticalStackContent(lblDetail) { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand, Padding = new Thickness(5, 0, 5, 0), Spacing = 0 };
                View = new CalrarelHorizontalStackContent(contents)
                {
                    Spacing = 0,
                    Padding = new Thickness(0, 2, 0, 3),

                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,

                };
            }
            catch (Exception ex)
            {
                Core.Utility.Utils.WriteException(ex);
            }

        }


    }

    public class CGBadgeImageCell : ViewCell
    {


        public CGBadgeImageCell()
        {
            try
            {
                var grid = new Grid() { ColumnSpacing = 5, HorizontalOptions = LayoutOptions.FillAndExpand, RowSpacing = 0, Padding = new Thickness(5, 5) };
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(60, GridUnitType.Star) });
                grid.RowDefinitions.Add(new RowDefinition { });

                var lblCaption = new CalrarelLabel(NamedSize.Small) { TextColor = Color.Gray };
                lblCaption.SetBinding<CGBadgeDetailsItem>(Label.TextProperty, vm => vm.Label);
                lblCaption.HorizontalOptions = LayoutOptions.EndAndExpand;
                lblCaption.LineBreakMode = LineBreakMode.WordWrap;
                // The width is read from the main page once, when the cell is built, so it does
                // not follow later page resizes. A null MainPage throws here, and the handler
                // below catches it.
                Image img = new Image { HeightRequest = 100, WidthRequest = Xamarin.Forms.Application.Current.MainPage.Width, BackgroundColor = BrareMexColor.White.ToFormsColor() };
                // The binding is OneWay: ProfilePicConverter turns LabelValue into the image
                // source, and the image never writes back.
                img.SetBinding<CGBadgeDetailsItem>(Image.SourceProperty, vm => vm.LabelValue, mode: BindingMode.OneWay, converter: new ProfilePicConverter());
                img.HorizontalOptions = LayoutOptions.CenterAndExpand;
                grid.Children.Add(img);
                var contents = new CalrarelVerticalStackContent(grid) { HorizontalOptions = LayoutOptions.FillAndExpand, VerticalOptions = LayoutOptions.FillAndExpand, Padding = new Thickness(5, 0, 5, 0), Spacing = 0 };
                View = new CalrarelHorizontalStackContent(contents)
                {
                    Spacing = 0,
                    Padding = new Thickness(0, 2, 0, 3),

                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,

                };
            }
            catch (Exception ex)
            {
                Core.Utility.Utils.WriteException(ex);
            }

        }


    }
}
