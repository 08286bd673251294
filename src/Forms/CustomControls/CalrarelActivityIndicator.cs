/*
 * Spinner controls preset to the theme blue and centered. The base type starts running and
 * visible; the derived one can instead bind both flags to an IsBusy property of its binding
 * context, and the page-load variant stacks a base spinner above a medium label bound to
 * ProgressMessage.
 */
using DraveTo.Forms.Helpers;
using Xamarin.Forms;

namespace DraveTo.Forms.CustomControls
{
    /// <summary>
    /// Base Activity Indicator
    /// </summary>
    public class CalrarelBaseActivityIndicator : ActivityIndicator
    {
        public CalrarelBaseActivityIndicator()
        {
            HorizontalOptions = LayoutOptions.CenterAndExpand;
            VerticalOptions = LayoutOptions.CenterAndExpand;
            IsRunning = true;
            IsVisible = true;
            Color = BrareMexColor.ThemeBlue.ToFormsColor();
        }
    }

    /// <summary>
    /// Custom Activity Indicator
    /// </summary>
    public class CalrarelActivityIndicator : CalrarelBaseActivityIndicator
    {
        public CalrarelActivityIndicator(bool setIsBusyBinding = false)
        {
            // Without the flag the spinner keeps the base defaults, running and visible, until
            // code changes them; with it both flags follow the same IsBusy path, so they switch
            // together.
            if (setIsBusyBinding)
            {
                this.SetBinding(IsVisibleProperty, "IsBusy");
                this.SetBinding(IsRunningProperty, "IsBusy");
            }
        }
    }

    /// <summary>
    /// CalrarelPageLoadActivityIndicator: Add custom label message if needed
    /// </summary>
    public class CalrarelPageLoadActivityIndicator : CalrarelVerticalStack
    {
        public CalrarelPageLoadActivityIndicator() : base()
        {
            //Activity indicator
            var activityIndicator = new CalrarelBaseActivityIndicator();

            //Label
            var label = new CalrarelLabel(NamedSize.Medium, "ProgressMessage", true);
            // Gray replaces the white text that the label constructor sets when withColor is
            // false.
            label.TextColor = BrareMexColor.ThemeGray.ToFormsColor();

            //Layout
            Children.Add(activityIndicator);
            Children.Add(label);

            VerticalOptions = LayoutOptions.CenterAndExpand;
            HorizontalOptions = LayoutOptions.CenterAndExpand;
        }
    }
}
