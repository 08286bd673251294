using DraveTo.Core.Infras;
using DraveTo.Core.Models.DataModels;
using DraveTo.Core.ViewModels;
using DraveTo.Forms.CustomControls;
using DraveTo.Forms.Helpers;
using Xamarin.Forms;

namespace DraveTo.Forms.ListCells
{
    public class AideTaskCell : ViewCell
    {
        public AideTaskCell()
        {
            CalrarelLabel lblMandatoryMark = new CalrarelLabel(NamedSize.Small, "*", false, true, true, Align.Left)
            {
                TextColor = Color.Red,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            lblMandatoryMark.SetBinding<MenuItems>(VisualElement.IsVisibleProperty, x => x.IsMandatory);

            CalrarelHorizontalStackContent stkMandatoryMark = new CalrarelHorizontalStackContent(lblMandatoryMark)
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                Padding = 0,
                WidthRequest = 10,
            };

            CalrarelLabel lblNamedesc = new CalrarelLabel(NamedSize.Small, "", false, false, true, Align.Left)
            {
                LineBreakMode = LineBreakMode.WordWrap,

                VerticalOptions = LayoutOptions.StartAndExpand
            };
            lblNamedesc.SetBinding<AideTaskItem>(Label.TextProperty, x => x.TASK_NAME_DESC);

            CalrarelLabel lblStatus = new CalrarelLabel(NamedSize.Micro, "", false, false, false, Align.Left);
            lblStatus.SetBinding<AideTaskItem>(Label.TextProperty, x => x.DAILY_TASK_STATUS);
			lblStatus.HorizontalOptions = LayoutOptions.Start;
			lblStatus.SetBinding(Label.TextColorProperty, new Binding("TASK_STATUS", converter: new TaskStatusColorConverter(), mode: BindingMode.OneWay));
            
            CalrarelLabel lblReason = new CalrarelLabel(NamedSize.Micro, "Reason", false, false, false, Align.Left) { HorizontalOptions = LayoutOptions.End };
            lblReason.TextColor = BrareMexColor.ThemeDarkColor.ToFormsColor();
			

			CalrarelHorizontalStackContent statusGrid = new CalrarelHorizontalStackContent(lblStatus, lblReason) { 
                HorizontalOptions = LayoutOptions.FillAndExpand, 
                Padding = new Thickness(15,0,0,5)
            };

			CalrarelHorizontalStackContent descStack = new CalrarelHorizontalStackContent(stkMandatoryMark, lblNamedesc)
			{
				HorizontalOptions = LayoutOptions.StartAndExpand,
				Padding = new Thickness(0),
                Spacing = 5
			};

			CalrarelHorizontalStackContent statusStack = new CalrarelHorizontalStackContent(descStack)
			{
                Padding = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand
			};
			CalrarelVerticalStackContent statusDescStack = new CalrarelVerticalStackContent(statusStack, statusGrid)
			{
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0, 0, 3, 0),
				Spacing = 5
			};
            
			CalrarelHorizontalStackContent stk = new CalrarelHorizontalStackContent(statusDescStack)
			{
                #if WINDOWS_UWP
                    Padding = new Thickness(10, 10, 15, 3),
                #else
                    Padding = new Thickness(10, 10, 3, 3),
                #endif
                HorizontalOptions = LayoutOptions.FillAndExpand,
				VerticalOptions = LayoutOptions.CenterAndExpand,
				BackgroundColor = BrareMexColor.White.ToFormsColor()
			};

			CalrarelHorizontalStackContent viewStack = new CalrarelHorizontalStackContent(stk)
            {
                Padding = 0,
                BackgroundColor = Color.White,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

			View = viewStack;
			View.BackgroundColor = Color.Default;
        }
    }
}
