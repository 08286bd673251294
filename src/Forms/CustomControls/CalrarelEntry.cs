/*
 * Single-line entry preset that fills its row, shows a placeholder, and binds Text two-way to the
 * named property when one is given.
 */
using DraveTo.Forms.Helpers;
using System;
using Xamarin.Forms;

namespace DraveTo.Forms.CustomControls
{
    /// <summary>
    /// Base entry control.
    /// </summary>
    public class CalrarelEntry : Entry
    {
        /// <summary>
        /// Both shorter constructors chain to the full one with width 0 and an empty placeholder.
        /// </summary>
        public CalrarelEntry() : this("", 0, "") { }
        public CalrarelEntry(string property="") :this(property, 0, "") {}

        public CalrarelEntry(string property = "", int width = 0, string placeholder = "")
        {
            Placeholder = placeholder;

            Opacity = 0.8; //If we need to fade it out a bit

            // Layout
            HorizontalOptions = LayoutOptions.FillAndExpand;
            VerticalOptions = LayoutOptions.CenterAndExpand;
            MinimumWidthRequest = 50;
            
            Keyboard = Xamarin.Forms.Keyboard.Create(KeyboardFlags.All);

            // Only a positive width is applied; with 0 the entry just follows its FillAndExpand
            // option.
            if (width > 0)
                WidthRequest = width;

            if (!String.IsNullOrEmpty(property))
                SetBinding(TextProperty, new Binding(property, mode: BindingMode.TwoWay));
        }
    }
}
