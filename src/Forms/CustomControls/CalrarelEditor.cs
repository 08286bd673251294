/*
 * Multi-line editor preset with a fixed height, a full keyboard, an optional two-way Text binding
 * and an optional length limit enforced by a MaxLengthEditorValidator behavior.
 */
using DraveTo.Forms.Helpers;
using System;
using Xamarin.Forms;

namespace DraveTo.Forms.CustomControls
{
    /// <summary>
    /// Base editor control.
    /// </summary>
    public class CalrarelEditor : Editor
    {
        public CalrarelEditor() : this("", 100, 0) { }
        public CalrarelEditor(string property = "", int height = 100, int maxLength = 0)
        {
            MinimumWidthRequest = 200;
            MinimumHeightRequest = height;
            HeightRequest = height;
            Keyboard = Xamarin.Forms.Keyboard.Create(KeyboardFlags.All);

            if (!String.IsNullOrEmpty(property))
                SetBinding(TextProperty, new Binding(property, mode: BindingMode.TwoWay));

            // A maxLength of 0 (the default) or below adds no behavior, so input length is then
            // unlimited.
            if (maxLength > 0)
            {
                Behaviors.Add(new MaxLengthEditorValidator(maxLength));
            }
        }
    }
}
