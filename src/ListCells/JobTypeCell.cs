/*
 * Builds a list row that shows one bound JobCode as wrapping text inside a rounded grey card. The
 * label is nested outward through two horizontal stacks, an absolute layout, the card view and a
 * white outer stack, and each layer adds its own padding. Construction errors are written to the
 * log instead of being thrown.
 */
using System;
using DraveTo.Core.Infras;
using DraveTo.Core.ViewModels;
using DraveTo.Forms.CustomControls;
using Xamarin.Forms;

namespace DraveTo.ListCells
{
    public class JobTypeCell : ViewCell
    {
        public JobTypeCell()
        {
            try
            {
                CalrarelLabel lblJobCode = new CalrarelLabel(NamedSize.Small, "JobCode", true, false, true, Align.Left)
                {
                    LineBreakMode = LineBreakMode.WordWrap,
                    VerticalOptions = LayoutOptions.CenterAndExpand,
                };
                // The binding path is taken from JObTypeItem, so the row reads JobCode from
                // whatever JObTypeItem is set as its BindingContext.
                lblJobCode.SetBinding(CalrarelLabel.TextProperty, new Binding(nameof(JObTypeItem.JobCode)));

                var content = new CalrarelHorizontalStackContent(lblJobCode)
                {
                    Spacing = 8,
                    Padding = new Thickness(10, 10, 10, 5),
                    HorizontalOptions = LayoutOptions.FillAndExpand
                };

                CalrarelHorizontalStackContent innerStack = new CalrarelHorizontalStackContent(content)
                {
                    Spacing = 12,
                    Padding = Device.OnPlatform(new Thickness(0, 0, 0, 5), new Thickness(0, 0, 0, 3), new Thickness(0, 0, 0, 3)),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    BackgroundColor = Color.FromHex("#F5F5F5")
                };

                AbsoluteLayout vwMainForm = new AbsoluteLayout()
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Padding = 3,
                };
                // With AbsoluteLayoutFlags.All the rectangle is proportional, so (0, 0, 1, 1)
                // places the stack at the top-left and stretches it to the full width and height
                // of the layout.
                vwMainForm.Children.Add(innerStack, new Rectangle(0, 0, 1, 1), AbsoluteLayoutFlags.All);

                var cardView = new CalrarelCardView(vwMainForm)
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    CornerRadius = 5,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    BackgroundColor = Color.FromHex("#F5F5F5"),
                    Padding = new Thickness(5)
                };

                CalrarelHorizontalStackContent container = new CalrarelHorizontalStackContent(cardView)
                {
                    Spacing = 12,
                    Padding = Device.OnPlatform(new Thickness(3, 0, 3, 8), new Thickness(3, 0, 3, 8), new Thickness(3, 0, 3, 8)),
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.StartAndExpand,
                    BackgroundColor = Color.White
                };

                View = container;

            }
            catch (Exception ex)
            {
                // If any step throws, View is never assigned and the exception is only logged.
                Core.Utility.Utils.WriteException(ex);
            }
        }
    }
}
