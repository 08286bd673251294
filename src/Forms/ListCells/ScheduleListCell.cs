/*
 * Builds a schedule row in an AbsoluteLayout from three layers. A full-size card holds the client
 * name, time, job type and an arrow; a status image and then a date block are overlaid on the
 * card's left side. The card's 67-unit left padding leaves room for those overlays. The date block
 * reads ScheduleDate.Day, ScheduleDate and ScheduleMonth through converters, the image reads
 * status through StatusImageConverter, and the details read ClientName, TimeSpan and JobType.
 * There is no exception handling here, so a failure while building the cell propagates to the code
 * that creates it.
 */
using System;
using DraveTo.Core.Models.DataModels;
using DraveTo.Core.Utility;
using DraveTo.Forms.Helpers;
using Xamarin.Forms;
using DraveTo.Forms.CustomControls;
using DraveTo.Core.Infras;


namespace DraveTo.Forms.ListCells
{
    public class ScheduleListCell : ViewCell
    {
        public ScheduleListCell()
        {
            CalrarelLabel dateLabel = new CalrarelLabel(NamedSize.Large)
            {
                VerticalOptions = LayoutOptions.Center,
                FontSize = 20,
                FontAttributes = FontAttributes.None,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            // Binds the nested Day member of ScheduleDate and shows it as text through
            // UniversalStringConverter.
            dateLabel.SetBinding(Label.TextProperty, new Binding("ScheduleDate.Day", BindingMode.OneWay, new UniversalStringConverter()));

            CalrarelLabel monthLabel = new CalrarelLabel(NamedSize.Small)
            {
                VerticalOptions = LayoutOptions.Center,
                FontSize = 13,
                FontAttributes = FontAttributes.None,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            // Receives the whole ScheduleDate value and relies on DateToMonthConverter to produce
            // the month text.
            monthLabel.SetBinding(Label.TextProperty, new Binding("ScheduleDate", BindingMode.OneWay,
                new DateToMonthConverter()));

            CalrarelLabel yearLabel = new CalrarelLabel(NamedSize.Small)
            {
                VerticalOptions = LayoutOptions.StartAndExpand,
                FontSize = 8,
                FontAttributes = FontAttributes.None,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };
            // The smallest line, at font size 8, binds ScheduleMonth rather than a member of
            // ScheduleDate.
            yearLabel.SetBinding(Label.TextProperty, new Binding("ScheduleMonth", BindingMode.OneWay, new UniversalStringConverter()));

            // Day, month and year stack 1 unit apart inside a 65 by 50 request. The transparent
            // background lets the status image, which is added earlier and so drawn beneath, show
            // through.
            var dateLayout = new StackLayout()
            {
                HeightRequest = 50,
                WidthRequest = 65,
                Spacing = 1,
                Orientation = StackOrientation.Vertical
            };

            dateLayout.VerticalOptions = LayoutOptions.FillAndExpand;
            dateLayout.HorizontalOptions = LayoutOptions.StartAndExpand;
            dateLayout.BackgroundColor = Color.Transparent;
            dateLayout.Children.Add(dateLabel);
            dateLayout.Children.Add(monthLabel);
            dateLayout.Children.Add(yearLabel);
            var statusImage = new Image
            {
                HeightRequest = 63,
                WidthRequest = 63,
                Aspect = Aspect.AspectFit
            };
            // StatusImageConverter maps the lowercase status property to an image source. At 63
            // units square, the image sits under the date block at nearly the same size.
            statusImage.SetBinding(Image.SourceProperty, new Binding("status", BindingMode.OneWay, new StatusImageConverter()));

            // Tail truncation keeps a long client name to one line, so the row does not grow
            // taller.
            var clientNameLabel = new Label
            {
                FontFamily = "HelveticaNeue-Medium",
                FontSize = 16,
                TextColor = Color.Black,
                VerticalOptions = LayoutOptions.Start,
                LineBreakMode = LineBreakMode.TailTruncation
            };

            clientNameLabel.SetBinding(Label.TextProperty, "ClientName");

            var jobType = new Label
            {
                FontFamily = "sans-serif-light",
                FontAttributes = FontAttributes.None,
                FontSize = 12,
                TextColor = Color.Black,
                LineBreakMode = LineBreakMode.TailTruncation
            };

            jobType.SetBinding(Label.TextProperty, "JobType");

            var time = new Label
            {
                FontFamily = "sans-serif-light",
                FontSize = 12,
                TextColor = Color.FromHex("#666"),
            };

            time.SetBinding(Label.TextProperty, "TimeSpan");

            StackLayout timelayout = new StackLayout()
            {
                Spacing = 3,
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.End
            };
            timelayout.Children.Add(time);

            StackLayout joblayout = new StackLayout { Orientation = StackOrientation.Horizontal };
            joblayout.Children.Add(jobType);

            // Vertical column of client name, time and job type, inset 10 units from the overlay
            // area on its left.
            StackLayout detailslayout = new StackLayout()
            {
                Padding = new Thickness(10, 0, 0, 1),
                Spacing = 2,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            detailslayout.Children.Add(clientNameLabel);

            // The time label goes straight into this column, between the client name and the
            // job-type row.
            detailslayout.Children.Add(time);
            detailslayout.Children.Add(joblayout);

            Image arrow = new Image
            {
                Source = "_ic_next_right.png",
                HorizontalOptions = LayoutOptions.End,
                HeightRequest = 12
            };
            // The 67-unit left padding keeps the details clear of the status image and date block
            // overlaid at the left, and the arrow is held at the end.
            var layout = new CalrarelHorizontalStackContent(detailslayout, arrow)
            {
                Spacing = 3,
                Padding = new Thickness(67, 2, 0, 0),
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            var cardLayout = new CalrarelVerticalStackContent(layout)
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(5, 5, 5, 2),
                Spacing = 0,
                BackgroundColor = Color.White
            };

            // Device.OnPlatform order is iOS, Android, Windows Phone, so iOS gets a 5-unit bottom
            // gap between rows and the other platforms get 3.
            var outerStack = new CalrarelHorizontalStackContent(cardLayout)
            {
                Spacing = 0,
                Padding = Device.OnPlatform(new Thickness(0, 0, 0, 5),
                    new Thickness(0, 0, 0, 3),
                    new Thickness(0, 0, 0, 3)),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.FromHex("#F5F5F5")
            };

            AbsoluteLayout mainCell = new AbsoluteLayout()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0)
            };
            // With AbsoluteLayoutFlags.All, every part of the rectangle 0,0,1,1 is proportional,
            // so the card fills the whole cell. Because it is added first, it is drawn beneath the
            // later children.
            mainCell.Children.Add(outerStack, new Rectangle(0, 0, 1, 1), AbsoluteLayoutFlags.All);
            // A proportional position places a child at the free space times the factor. For
            // example, in a 100-wide cell with a 63-wide image, x = (100 − 63) × 0.02 ≈ 0.7.
            // AutoSize lets the image's own size requests set its bounds.
            mainCell.Children.Add(statusImage, new Rectangle(0.02, 0.35, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize), AbsoluteLayoutFlags.PositionProportional);
            // The vertical factor differs by platform: 0.45 on iOS, 0.27 on Android and 0.3 on
            // Windows Phone. In a 100-tall cell with a 50-tall date block, iOS puts its top at
            // (100 − 50) × 0.45 = 22.5 and Android puts it at 13.5.
            mainCell.Children.Add(dateLayout, new Rectangle(0.02, Device.OnPlatform(0.45, 0.27, 0.3), AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize), AbsoluteLayoutFlags.PositionProportional);

            // The AbsoluteLayout becomes the cell's view, so the overlay order set above decides
            // what is drawn on top.
            View = mainCell;
        }

    }
}
