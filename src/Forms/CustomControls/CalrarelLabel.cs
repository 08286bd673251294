/*
 * Label presets that use the shared font-size helper and word wrap. The full constructor treats
 * its text argument either as literal text or, when isProperty is set, as a binding path passed
 * through UniversalStringConverter. The list-message subclass uses the literal form and then
 * overrides size, placement and color.
 */
using DraveTo.Core.Infras;
using DraveTo.Forms.Helpers;
using Xamarin.Forms;

namespace DraveTo.Forms.CustomControls
{
    public class CalrarelLabel: Label
    {
        public CalrarelLabel(NamedSize nameSize, string text) : this(nameSize, text, false, false, false, Align.Left)
        { }

        public CalrarelLabel(NamedSize nameSize, string textProp = "", bool isProperty = false, bool isBold = false, bool withColor = false, Align align= Align.Left)
        {
            // Only Align.Left maps to the start; any other Align value places the label at the
            // end.
            HorizontalOptions = align == Align.Left ? LayoutOptions.StartAndExpand : LayoutOptions.EndAndExpand;
            VerticalOptions = LayoutOptions.CenterAndExpand;
            FontAttributes = isBold ? FontAttributes.Bold : FontAttributes.None;
            FontSize = Helpers.BrareMexFont.SystemFontSize(nameSize);
            LineBreakMode = LineBreakMode.WordWrap;
            // withColor selects black text; without it the text is white.
            if (withColor)
                TextColor = BrareMexColor.Black.ToFormsColor();
            else
                TextColor = BrareMexColor.White.ToFormsColor();
            if (isProperty)
                SetBinding(TextProperty, new Binding(textProp, converter: new Helpers.UniversalStringConverter()));
            else
                Text = textProp;
        }
    }



    public class CalrarelListExistsMessage : CalrarelLabel
    {
        public CalrarelListExistsMessage(string message = "There are no records available")
            :base(NamedSize.Small, message)
        {
            HeightRequest = 50;
            HorizontalOptions = LayoutOptions.CenterAndExpand;
            VerticalOptions = LayoutOptions.Start;
            TextColor = BrareMexColor.Gray.ToFormsColor();
            YAlign = TextAlignment.Center;
        }
    }
}
