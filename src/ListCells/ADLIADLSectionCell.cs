/*
 * Builds one list row for an ADLIADLItems binding context: a 20×20 status icon beside the wrapped
 * section name. The row nests four layers. The icon sits in a fixed-size panel, which sits beside
 * the label. That pair sits in a white vertical panel with side padding, inside a light-gray outer
 * panel whose top and bottom padding shows as a gap between rows.
 */
using Xamarin.Forms;
using DraveTo.Forms.CustomControls;
using DraveTo.Forms.Helpers;
using DraveTo.Core.ViewModels;
using DraveTo.Forms.Views;
using DraveTo.Core.Infras;
using DraveTo.Core.Models.DataModels;

namespace DraveTo.ListCells
{
    public class ADLIADLSectionCell : ViewCell
    {
        public ADLIADLSectionCell()
        {
            // The label wraps rather than truncates, so long section names make the row taller
            // instead of being cut off.
            var lblADLIADLName = new CalrarelLabel(NamedSize.Small, "", false, false, true, Align.Left)
            {
                LineBreakMode = LineBreakMode.WordWrap
            };
            lblADLIADLName.SetBinding(Label.TextProperty, (ADLIADLItems vm) => vm.SECTION_NAME);
            lblADLIADLName.VerticalOptions = LayoutOptions.CenterAndExpand;

            var taskDoneImage = new Image { HeightRequest = 20, WidthRequest = 20, HorizontalOptions = LayoutOptions.Start, Source = ImageSource.FromFile("_ic_task_done.png") };
            // The file source above shows only until the binding context is set; after that the
            // converter picks the image from ADL_IADL_VALUES. It is re-run whenever that property
            // raises a change.
            taskDoneImage.SetBinding(Image.SourceProperty, (ADLIADLItems vm) => vm.ADL_IADL_VALUES, mode: BindingMode.OneWay, converter: new AdlIadlTaskDoneImageConverter());
            var arrow = new Image
            {
                Source = "_ic_next_right.png",
                HorizontalOptions = LayoutOptions.End,
                HeightRequest = 12
            };

            // Fixing this wrapper at 20×20 keeps the label's left edge aligned across rows,
            // whatever image the converter returns.
            var topPanel = new CalrarelHorizontalStackContent(taskDoneImage);
            topPanel.HorizontalOptions = LayoutOptions.StartAndExpand;
            topPanel.Padding = 0;
            topPanel.HeightRequest = 20;
            topPanel.WidthRequest = 20;

            var topPanel2 = new CalrarelHorizontalStackContent(topPanel, lblADLIADLName);
            topPanel2.HorizontalOptions = LayoutOptions.StartAndExpand;
            topPanel2.Padding = 0;
            topPanel2.Spacing = 5;


            var MainPanel = new CalrarelVerticalStackContent(
                   topPanel2
               );
            MainPanel.HorizontalOptions = LayoutOptions.FillAndExpand;
            MainPanel.VerticalOptions = LayoutOptions.FillAndExpand;
            MainPanel.Padding = new Thickness(5, 0, 5, 0);
            MainPanel.Spacing = 0;
            MainPanel.BackgroundColor = Color.White;

            var horizontalContainer = new CalrarelHorizontalStackContent(MainPanel);
            horizontalContainer.Spacing = 0;
            // The 2 top and 3 bottom padding lets the gray background show between the white
            // panels of neighbouring rows.
            horizontalContainer.Padding = new Thickness(0, 2, 0, 3);
            horizontalContainer.HorizontalOptions = LayoutOptions.FillAndExpand;
            horizontalContainer.VerticalOptions = LayoutOptions.FillAndExpand;
            horizontalContainer.BackgroundColor = Color.FromHex("#F5F5F5");

            this.View = horizontalContainer;
        }

    }
}
