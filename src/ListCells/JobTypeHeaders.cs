/*
 * Builds a section header row that shows the bound FormatedHeader text in gray on a light grey
 * band. It repeats the nesting of the job type row but leaves out the card and the absolute
 * layout, so headers and rows share the same padding and backgrounds.
 */
using System;
using DraveTo.Core.Infras;
using DraveTo.Core.ViewModels;
using DraveTo.Forms.CustomControls;
using Xamarin.Forms;

namespace DraveTo.ListCells
{
    public class JobTypeHeaders: ViewCell
    {
        public JobTypeHeaders()
        {
            try {
            CalrarelLabel lblHeader = new CalrarelLabel(NamedSize.Small, "FormatedHeader", true, true, true, Align.Left)
            {
                LineBreakMode = LineBreakMode.WordWrap,
                VerticalOptions = LayoutOptions.CenterAndExpand,
            };
            lblHeader.SetBinding(CalrarelLabel.TextProperty, new Binding(nameof(JObTypeItem.FormatedHeader)));
            // This is set after the label is constructed, so it replaces any text color the
            // constructor applied.
            lblHeader.TextColor = Color.Gray;
            var content = new CalrarelHorizontalStackContent(lblHeader)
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
            CalrarelHorizontalStackContent container = new CalrarelHorizontalStackContent(innerStack)
            {
                Spacing = 12,
                Padding = Device.OnPlatform(new Thickness(3, 0, 3, 8), new Thickness(3, 0, 3, 8), new Thickness(3, 0, 3, 8)),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.StartAndExpand,
                BackgroundColor = Color.White
            };
            View = container;

            }
            catch(Exception ex)
            {
                // A failure leaves View unassigned; the exception is logged and not rethrown.
                Core.Utility.Utils.WriteException(ex);
            }

        }
    }
}
