/*
 * Radio button preset with a small system font. It stores enumPar in EnumParam and, when a
 * property name is given, binds EnumSource two-way to that property; an empty name leaves it
 * unbound.
 */
using DraveTo.Forms.Helpers;
using Xamarin.Forms;

namespace DraveTo.Forms.CustomControls
{
    public class CalrarelRadioButton : BrareMexRadioButton
    {
        public CalrarelRadioButton(string text, string property, string enumPar, bool isBold = false)
        {
            HorizontalOptions = LayoutOptions.StartAndExpand;
            EnumParam = enumPar;
            Text = text;
            Font = BrareMexFont.SystemFont(NamedSize.Small, isBold);
            if (!string.IsNullOrEmpty(property))
                SetBinding(EnumSourceProperty, new Binding(property, mode: BindingMode.TwoWay));
        }
    }
}
