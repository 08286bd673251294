/*
 * Maps the shared BrareMexCheckBox control onto a native Android CheckBox, and the assembly-level
 * ExportRenderer attribute makes Xamarin.Forms use this renderer for that control.
 * OnElementChanged creates the native widget and copies the text, font and checked state from the
 * Forms element. It then listens for taps and writes IsChecked back to the element.
 * OnElementPropertyChanged works in the other direction, pushing later changes of IsChecked,
 * IsEnabled and IsVisible from the element to the widget.
 */
[assembly: Xamarin.Forms.ExportRenderer(typeof(DraveTo.Forms.CustomControls.BrareMexCheckBox), typeof(DraveTo.Droid.NativeRenderers.BrareMexCheckBoxRenderer))]

namespace DraveTo.Droid.NativeRenderers
{
    using System;
    using Android.Views;
    using Android.Widget;
    using DraveTo.Forms.CustomControls;
    using Xamarin.Forms.Platform.Android;

    /// <inheritdoc />
    /// <summary>
    ///     The tt checkbox renderer.
    /// </summary>
    internal class BrareMexCheckBoxRenderer : ViewRenderer<BrareMexCheckBox, CheckBox>
    {
        /// <summary>
        ///     The on element changed.
        /// </summary>
        /// <param name="e">
        ///     The e.
        /// </param>
        protected override void OnElementChanged(ElementChangedEventArgs<BrareMexCheckBox> e)
        {
            try
            {
                base.OnElementChanged(e);
                // A null NewElement means the renderer is being detached, so there is nothing to
                // copy and no widget is created.
                if (e.NewElement == null)
                {
                    return;
                }

                // The CheckBox is created only on the first attach; when the renderer is reused
                // for another element, the existing widget is kept and refreshed below.
                if (e.OldElement == null)
                {
                    this.SetNativeControl(new CheckBox(this.Context));
                }

                this.Control.Text = this.Element.Text;

                // ToTypeface converts the Forms Font into an Android Typeface so the native text
                // uses the same font.
                this.Control.Typeface = this.Element.Font.ToTypeface();
                this.Control.Checked = this.Element.IsChecked;
                this.Control.CheckedChange += (s, arg) =>
                    {
                        // The handler can still fire after the element has been detached, so the
                        // element is checked before anything is written to it.
                        if (this.Element != null)
                        {
                            this.Element.IsChecked = arg.IsChecked;
                        }
                    };
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        /// <summary>
        ///     OnElementPropertyChanged
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">
        ///     The event
        /// </param>
        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            if (this.Element != null)
            {
                // Only these three properties are mirrored here; any other element change is left
                // to the base call above.
                if (e.PropertyName == BrareMexCheckBox.IsCheckedProperty.PropertyName)
                {
                    if (this.Control != null)
                    {
                        this.Control.Checked = this.Element.IsChecked;

                    }
                }
                else if (e.PropertyName == Xamarin.Forms.View.IsEnabledProperty.PropertyName)
                {
                    if (this.Control != null)
                    {
                        this.Control.Enabled = this.Element.IsEnabled;
                    }
                }
                else if (e.PropertyName == Xamarin.Forms.VisualElement.IsVisibleProperty.PropertyName)
                {
                    if (this.Control != null)
                    {
                        // Invisible hides the widget but keeps its layout space, unlike Gone.
                        this.Control.Visibility = this.Element.IsVisible ? ViewStates.Visible : ViewStates.Invisible;
                    }
                }
            }
        }
    }
}
