/*
 * Button presets that share a white-on-theme-blue, small-font style. The parameterless and
 * text-only constructors chain to the full one with width 0 and no validation binding, and the
 * subclasses only adjust horizontal placement or width after that setup runs. The transparent and
 * rounded types and the label derive directly from the framework types and take none of this
 * styling.
 */
using DraveTo.Forms.Helpers;
using Xamarin.Forms;
namespace DraveTo.Forms.CustomControls
{
    public class CalrarelButton : Button
    {
        public CalrarelButton() : this("") { }
        public CalrarelButton(string text) : this(text, 0, false) { }

        public CalrarelButton(string text, int width = 0, bool setValidate = false)
        {
            Text = text;
            TextColor = BrareMexColor.White.ToFormsColor();
            Font = Helpers.BrareMexFont.SystemFont(NamedSize.Small, false);
            MinimumWidthRequest = 50;
            HorizontalOptions = LayoutOptions.EndAndExpand;
            VerticalOptions = LayoutOptions.EndAndExpand;
            // A width of 0 or less leaves WidthRequest at its default, so only a positive value
            // fixes the width.
            if(width > 0)
                WidthRequest = width;

            // IsEnabled follows the IsValid property of the binding context, so the button is
            // disabled while IsValid is false.
            if (setValidate)
                SetBinding(Button.IsEnabledProperty, new Binding("IsValid"));
            BackgroundColor = BrareMexColor.ThemeBlue.ToFormsColor();
        }
    }

    public class CalrarelButtonFullWidth : CalrarelButton
    {
        public CalrarelButtonFullWidth(string text):base(text)
        {
            HorizontalOptions = LayoutOptions.FillAndExpand;
        }
    }

    public class CalrarelButtonFixedWidth : CalrarelButton
    {
        public CalrarelButtonFixedWidth(string text, int width = 0):base(text, width)
        {
            HorizontalOptions = LayoutOptions.CenterAndExpand;
            // The base has already applied any positive width, so only 0 falls back to 400; a
            // negative width leaves WidthRequest unset.
            if (width == 0)
                this.WidthRequest = 400;
        }
    }

    public class CalrarelButtonTransparent : Button
    {
        public CalrarelButtonTransparent(string text)
        {
            Text = text;
            BackgroundColor = Color.Transparent;
        }
    }

    public class CalrarelRoundedButton : Button
    {
        public CalrarelRoundedButton(string text)
        {
            Text = text;
            BackgroundColor = Color.Transparent;
            TextColor = Color.White;
            WidthRequest = 100;
            HeightRequest = 100;
            // A radius of half the 100 by 100 size makes the button round.
            BorderRadius = 50;
        }
    }

    public class CalrarelRoundedLabel : Label
    {
        public CalrarelRoundedLabel(string text)
        {
            Text = text;
            BackgroundColor = Color.Transparent;
            TextColor = Color.White;
            WidthRequest = 100;
            HeightRequest = 100;
        }
    }
}
