/*
 * Lays out one message as a three-row grid inside a white panel on a #F5F5F5 strip. A read-state
 * image fills the first column across all three rows, with its source chosen by
 * MessageImageConverter from IS_READ_ICON_VISIBLE. The first row holds the sender, the date and an
 * arrow, and the next two rows carry the title and the contents, each spanning the remaining
 * columns. All text comes from the MESSAGE_ADDED_BY, MESSAGE_ADDED_DATE, MESSAGE_TITLE and
 * MESSAGE_CONTENTS bindings.
 */
using System;
using DraveTo.Core.Infras;
using DraveTo.Forms.CustomControls;
using DraveTo.Forms.Helpers;
using Xamarin.Forms;

namespace DraveTo.Forms.ListCells
{
    public class MessageListCell : ViewCell
    {
        public MessageListCell()
        {
            try
            {
                var content = new Grid
                {
                    ColumnSpacing = 5,
                    RowSpacing = 5,
                    Padding = new Thickness(5, 5),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                };

                // Four fixed columns of 15, 60, 20 and 5 units. With three 5-unit gaps they take
                // 115 units, plus 10 units of horizontal padding, whatever the bound text is.
                content.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(15, GridUnitType.Absolute) });
                content.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(60, GridUnitType.Absolute) });
                content.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20, GridUnitType.Absolute) });
                content.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(5, GridUnitType.Absolute) });

                // Auto rows size to their content, so each row's height follows its tallest child,
                // including the image where it spans the row.
                content.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                content.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                content.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                var readStateImage = new Image
                {
                    HeightRequest = 40,
                    WidthRequest = 40,
                    Aspect = Aspect.AspectFit
                };
                // The converter turns the IS_READ_ICON_VISIBLE value into an image source.
                // AspectFit scales that image inside the 40 by 40 request without cropping it.
                readStateImage.SetBinding(Image.SourceProperty, new Binding("IS_READ_ICON_VISIBLE", BindingMode.OneWay, new MessageImageConverter()));
                var addedBy = new CalrarelLabel(NamedSize.Small)
                {
                    FontSize = 15,
                    HorizontalOptions = LayoutOptions.StartAndExpand,
                };
                addedBy.SetBinding(Label.TextProperty, new Binding("MESSAGE_ADDED_BY"));

                var addedDate = new CalrarelLabel(NamedSize.Small)
                {
                    TextColor = Color.Gray,
                    FontSize = 11,
                    HorizontalOptions = LayoutOptions.End
                };
                addedDate.SetBinding(Label.TextProperty, new Binding("MESSAGE_ADDED_DATE"));

                var nextArrow = new Image
                {
                    Source = "_ic_next_right.png",
                    HeightRequest = 12,
                    HorizontalOptions = LayoutOptions.End
                };

                var messageTitle = new CalrarelLabel(NamedSize.Small, "", false)
                {
                    FontSize = 13,
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    LineBreakMode = LineBreakMode.TailTruncation
                };
                messageTitle.SetBinding(Label.TextProperty, new Binding("MESSAGE_TITLE"));

                var messageContents = new CalrarelLabel(NamedSize.Small)
                {
                    FontSize = 11,
                    TextColor = Color.Gray,
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    LineBreakMode = LineBreakMode.TailTruncation
                };
                messageContents.SetBinding(Label.TextProperty, new Binding("MESSAGE_CONTENTS"));


                // This Add overload takes left, right, top and bottom, with right and bottom
                // exclusive. Here the image covers column 0 and rows 0 through 2.
                content.Children.Add(readStateImage, 0, 1, 0, 3);
                content.Children.Add(addedBy, 1, 0);
                content.Children.Add(addedDate, 2, 0);
                content.Children.Add(nextArrow, 3, 0);
                // Title and contents span columns 1 to 3 (right bound 4) in rows 1 and 2, so they
                // run beneath the sender, date and arrow. Tail truncation keeps each of them to
                // one line.
                content.Children.Add(messageTitle, 1, 4, 1, 2);
                content.Children.Add(messageContents, 1, 4, 2, 3);

                CalrarelVerticalStackContent mainStackContent = new CalrarelVerticalStackContent(content)
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Padding = 0,
                    Spacing = 0,
                    BackgroundColor = Color.White

                };


                CalrarelHorizontalStackContent mainView = new CalrarelHorizontalStackContent(mainStackContent);
                mainView.Spacing = 0;
                // Top padding of 2 and bottom padding of 3 let the #F5F5F5 background show as a
                // gap between consecutive messages.
                mainView.Padding = new Thickness(0, 2, 0, 3);
                mainView.HorizontalOptions = LayoutOptions.FillAndExpand;
                mainView.VerticalOptions = LayoutOptions.FillAndExpand;
                mainView.BackgroundColor = Color.FromHex("#F5F5F5");
                // If anything above throws, the empty handler below discards the exception without
                // reporting it. This line is then skipped and the cell has no View.
                View = mainView;


            }
            catch (Exception)
            {
            }
        }
    }
}
