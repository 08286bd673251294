/*
 * Renders the shared BrareMexLabel as an Android TextView in which web addresses, e-mail
 * addresses, phone numbers and similar patterns become tappable links. OnElementChanged creates
 * the TextView on the first attach and applies the text, color and font. OnElementPropertyChanged
 * repeats the same steps whenever the Text property changes. Linkify runs last in both paths
 * because it works on the text that is already set.
 */
[assembly: Xamarin.Forms.ExportRenderer(typeof(DraveTo.Forms.CustomControls.BrareMexLabel), typeof(DraveTo.Droid.NativeRenderers.BrareMexLabelRenderer))]

namespace DraveTo.Droid.NativeRenderers
{
    using System;
    using System.ComponentModel;
    using Android.Graphics;
    using Android.Text.Util;
    using Android.Widget;
    using DraveTo.Forms.CustomControls;
    using Xamarin.Forms.Platform.Android;
    using static Android.Text.Util.Linkify;
    using static Xamarin.Forms.Label;

    /// <summary>
    ///     The tt label renderer.
    /// </summary>
    public class BrareMexLabelRenderer : ViewRenderer<BrareMexLabel, TextView>
    {
        /// <summary>
        ///     The on element changed.
        /// </summary>
        /// <param name="e">
        ///     The e.
        /// </param>
        protected override void OnElementChanged(ElementChangedEventArgs<BrareMexLabel> e)
        {
            try
            {
                base.OnElementChanged(e);
                // No new element means the renderer is detaching, so nothing is applied.
                if (e.NewElement == null)
                {
                    return;
                }

                if (e.OldElement == null)
                {
                    this.SetNativeControl(new TextView(this.Context));
                }

                this.Control.Text = this.Element.Text;
                this.Control.SetTextColor(this.Element.TextColor.ToAndroid());
                this.Control.Typeface = this.Element.Font.ToTypeface();

                // The link color is set before Linkify adds its spans, so the new links are drawn
                // in it.
                this.Control.SetLinkTextColor(Android.Graphics.Color.Blue);
                // MatchOptions.All tells Linkify to scan the current text for every supported
                // pattern and wrap each match in a clickable span.
                AddLinks(this.Control, MatchOptions.All);
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        /// <inheritdoc />
        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                base.OnElementPropertyChanged(sender, e);

                if (this.Element != null)
                {
                    // Only a Text change triggers a refresh; a change to TextColor or Font alone
                    // is not re-applied here.
                    if (e.PropertyName == TextProperty.PropertyName && this.Control != null)
                    {
                        this.Control.Text = this.Element.Text;

                        this.Control.SetTextColor(this.Element.TextColor.ToAndroid());
                        this.Control.Typeface = this.Element.Font.ToTypeface();

                        this.Control.SetLinkTextColor(Color.Rgb(58, 117, 181));
                        // Assigning Text drops the earlier link spans, so Linkify has to run again
                        // on the new text.
                        AddLinks(this.Control, MatchOptions.All);
                    }
                }
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }
    }
}
