/*
 * Lays out one schedule row for a list by stacking three layers in an AbsoluteLayout: a white row
 * that fills the cell, a status image and, drawn over it, a day-and-month badge. The layers get
 * their content from bindings on the cell's BindingContext. ScheduleDate feeds the badge through
 * two converters, TimeSpan and JobType fill the details column, and status picks the image through
 * StatusImageConverter. The row's wide left padding keeps its text clear of the 50-unit image and
 * badge that sit on top of its left edge.
 */
using System;

using Xamarin.Forms;
using DraveTo.Core.Models.DataModels;
using DraveTo.Forms.Helpers;
using DraveTo.Forms.CustomControls;

namespace DraveTo.Forms.ListCells
{
    

    public class ClientScheduleListCell : ViewCell
    {
        public ClientScheduleListCell()
        {
            var date = new CalrarelLabel(NamedSize.Large, "")
            {
                VerticalOptions = LayoutOptions.Center,
                FontSize = 16,
                FontAttributes = FontAttributes.None,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };

            // Binds only the Day number of ScheduleDate, which UniversalStringConverter turns into
            // display text. A date on the 7th of a month feeds in 7.
            date.SetBinding(Label.TextProperty, new Binding("ScheduleDate.Day", BindingMode.OneWay, new UniversalStringConverter()));
            var month = new CalrarelLabel(NamedSize.Small, "")
            {
                VerticalOptions = LayoutOptions.Center,
                FontSize = 10,
                FontAttributes = FontAttributes.None,
                HorizontalOptions = LayoutOptions.CenterAndExpand
            };

            // The month label binds the whole ScheduleDate and leaves it to DateToMonthConverter
            // to derive the month text.
            month.SetBinding(Label.TextProperty, new Binding("ScheduleDate", BindingMode.OneWay, new DateToMonthConverter()));
            // The badge is sized 50x50 to match the status image, so the two overlap exactly at
            // the same position.
            StackLayout dateContainer = new StackLayout();
            dateContainer.HeightRequest = 50;
            dateContainer.WidthRequest = 50;
            dateContainer.Spacing = 1;
            dateContainer.VerticalOptions = LayoutOptions.StartAndExpand;
            dateContainer.HorizontalOptions = LayoutOptions.StartAndExpand;
            dateContainer.BackgroundColor = Color.Transparent;
            dateContainer.Children.Add(date);
            dateContainer.Children.Add(month);
            var serviceName = new Label()
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = 12,
                TextColor = Color.Gray,
                LineBreakMode = LineBreakMode.TailTruncation
            };
            serviceName.SetBinding(Label.TextProperty, "JobType");
            var timeStamp = new Label()
            {
                FontSize = 12,
                TextColor = Color.Black
            };

            timeStamp.SetBinding(Label.TextProperty, "TimeSpan");
            var durationContainer = new StackLayout()
            {
                Spacing = 3,
                Orientation = StackOrientation.Horizontal,
            };
            durationContainer.Children.Add(timeStamp);
            var jobTypeRow = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
            };
            jobTypeRow.Children.Add(serviceName);
            var arrow = new Image()
            {
                Source = "_ic_next_right.png",
                HorizontalOptions = LayoutOptions.End,
                HeightRequest = 12

            };
            // Fills the space left of the arrow, with the time row placed above the job type row.
            var detailsConatiner = new StackLayout()
            {
                Padding = new Thickness(10, 0, 0, 0),
                Spacing = 4,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.End
            };
            detailsConatiner.Children.Add(durationContainer);
            detailsConatiner.Children.Add(jobTypeRow);

            // A left padding of 65 reserves room for the 50-unit badge and image over the row's
            // left edge, plus a 15-unit margin.
            var row1Container = new StackLayout()
            {
                Padding = new Thickness(65, 5, 10, 5),
                Spacing = 0,
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.White
            };
            row1Container.Children.Add(detailsConatiner);
            row1Container.Children.Add(arrow);
            var statusImage = new Image
            {
                Aspect = Aspect.AspectFit,
                HeightRequest = 50,
                WidthRequest = 50,
            };
            statusImage.SetBinding(Image.SourceProperty, new Binding("status", BindingMode.OneWay, new StatusImageConverter()));
            AbsoluteLayout container = new AbsoluteLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
            };

            AbsoluteLayout.SetLayoutFlags(row1Container, AbsoluteLayoutFlags.All);
            // With All flags the bounds are proportional: 0,0,1,1 means the container's full width
            // and height, so the white row forms the cell's background layer.
            AbsoluteLayout.SetLayoutBounds(row1Container, new Rectangle(0, 0, 1, 1));

            AbsoluteLayout.SetLayoutFlags(statusImage, AbsoluteLayoutFlags.PositionProportional);
            // Only the position is proportional: x = 0.03 × (container width − image width). For
            // example, a 350-wide cell and a 50-wide image give x = 9. The y position uses 30% of
            // the leftover height in the same way.
            AbsoluteLayout.SetLayoutBounds(statusImage, new Rectangle(.03, .3, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));

            AbsoluteLayout.SetLayoutFlags(dateContainer, AbsoluteLayoutFlags.PositionProportional);
            AbsoluteLayout.SetLayoutBounds(dateContainer, new Rectangle(.03, .3, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));

            // The order of adding sets the drawing order, with later children drawn over earlier
            // ones. The date badge therefore lies above the status image, and both lie above the
            // row.
            container.Children.Add(row1Container);
            container.Children.Add(statusImage);
            container.Children.Add(dateContainer);


            View = container;
        }
    }
}
