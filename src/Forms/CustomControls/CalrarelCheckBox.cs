/*
 * Check box preset with a small system font, start-aligned and optionally theme blue, whose
 * IsChecked binds to the named property when one is given; an empty name leaves it unbound.
 */
using DraveTo.Forms.Helpers;
using Xamarin.Forms;

namespace DraveTo.Forms.CustomControls
{
    public class CalrarelCheckBox : BrareMexCheckBox
    {
        public CalrarelCheckBox(string text, string property="", bool isBold = false, bool withColor = false)
        {
            Text = text;
            Font = Helpers.BrareMexFont.SystemFont(NamedSize.Small, isBold);
            HorizontalOptions = LayoutOptions.StartAndExpand;
            if (withColor)
                TextColor = BrareMexColor.ThemeBlue.ToFormsColor();

            if (!string.IsNullOrEmpty(property))
                SetBinding(IsCheckedProperty, new Binding(property));
        }
    }
}
