/*
 * Android renderer pairing BrareMexSignaturePad with the SignaturePad library's view. First
 * attachment builds the native view, copies over only the text, colors and stroke width that
 * differ from their defaults, and passes the element delegates through SetInternals. Shared code
 * then uses these to export an image, read or load strokes and check for a blank pad through the
 * native view. Later property changes copy each changed value straight to the control.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;

using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using SignaturePad;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

using DraveTo.Droid.NativeRenderers;
using DraveTo.Forms.CustomControls;
using ColorExtensions = Xamarin.Forms.Platform.Android.ColorExtensions;
using SignatureView = SignaturePad.SignaturePadView;
using Color = Xamarin.Forms.Color;
using PointF = System.Drawing.PointF;
[assembly: ExportRenderer(typeof(BrareMexSignaturePad), typeof(BrareMexSignaturePadRenderer))]

namespace DraveTo.Droid.NativeRenderers
{
    internal class BrareMexSignaturePadRenderer : ViewRenderer<BrareMexSignaturePad, SignatureView> 
    {
       
        protected override void OnElementChanged(ElementChangedEventArgs<BrareMexSignaturePad> e)
        {
            base.OnElementChanged(e);

            // Setup runs only on first attachment with an element present; otherwise nothing below
            // runs.
            if (e.OldElement != null || Element == null) return;

            var view = new SignatureView(Context);

            var element = e.NewElement;

            // Blank or whitespace text leaves the library's default caption; the clear and prompt
            // texts below follow the same rule.
            if (!String.IsNullOrWhiteSpace(element.CaptionText))
                view.Caption.Text = element.CaptionText;

            if (element.CaptionTextColor != Color.Default)
                view.Caption.SetTextColor(element.CaptionTextColor.ToAndroid());

            if (!String.IsNullOrWhiteSpace(element.ClearText))
                view.ClearLabel.Text = element.ClearText;

            if (element.ClearTextColor != Color.Default)
                view.ClearLabel.SetTextColor(element.ClearTextColor.ToAndroid());

            if (!String.IsNullOrWhiteSpace(element.PromptText))
                view.SignaturePrompt.Text = element.PromptText;

            if (element.PromptTextColor != Color.Default)
                view.SignaturePrompt.SetTextColor(element.PromptTextColor.ToAndroid());

            if (element.SignatureLineColor != Color.Default)
                view.SignatureLineColor = element.SignatureLineColor.ToAndroid();

            if (element.StrokeColor != Color.Default)
                view.StrokeColor = element.StrokeColor.ToAndroid();

            if (element.BackgroundColor != Color.Default)
                view.BackgroundColor = element.BackgroundColor.ToAndroid();

            // A zero or negative width keeps the view's default stroke width.
            if (element.StrokeWidth > 0)
                view.StrokeWidth = element.StrokeWidth;

            // The point delegates close over the local view, so they do not depend on Control;
            // GetImageBase64 reads Control, which is set on the next line. Points convert between
            // the shared DrawPoint and System.Drawing.PointF, and LoadPoints receives them as an
            // array.
            Element.SetInternals(
                GetImageBase64,
                GetPoints: () => view.Points.Select(x => new DraveTo.Forms.CustomControls.DrawPoint(x.X, x.Y)),
                SetPoints: x => view.LoadPoints(x.Select(y => new PointF(y.X, y.Y)).ToArray()),
                GetIsBlank: () => view.IsBlank);

            SetNativeControl(view);
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            // Changes that arrive before the native view exists are ignored; after that, values
            // are applied even when default, blank or non-positive, unlike initial setup.
            if (Element == null || Control == null) return;

            var element = Element;

            if (e.PropertyName == BrareMexSignaturePad.CaptionTextProperty.PropertyName)
                Control.Caption.Text = element.CaptionText;

            else if (e.PropertyName == BrareMexSignaturePad.CaptionTextColorProperty.PropertyName)
                Control.Caption.SetTextColor(element.CaptionTextColor.ToAndroid());

            else if (e.PropertyName == BrareMexSignaturePad.ClearTextProperty.PropertyName)
                Control.ClearLabel.Text = element.ClearText;

            else if (e.PropertyName == BrareMexSignaturePad.ClearTextColorProperty.PropertyName)
                Control.ClearLabel.SetTextColor(element.ClearTextColor.ToAndroid());

            else if (e.PropertyName == BrareMexSignaturePad.PromptTextProperty.PropertyName)
                Control.SignaturePrompt.Text = element.PromptText;

            else if (e.PropertyName == BrareMexSignaturePad.PromptTextColorProperty.PropertyName)
                Control.SignaturePrompt.SetTextColor(element.PromptTextColor.ToAndroid());

            else if (e.PropertyName == BrareMexSignaturePad.SignatureLineColorProperty.PropertyName)
                Control.SignatureLineColor = element.SignatureLineColor.ToAndroid();

            else if (e.PropertyName == BrareMexSignaturePad.StrokeColorProperty.PropertyName)
                Control.StrokeColor = element.StrokeColor.ToAndroid();

            else if (e.PropertyName == BrareMexSignaturePad.StrokeWidthProperty.PropertyName)
                Control.StrokeWidth = element.StrokeWidth;

            else if (e.PropertyName == BrareMexSignaturePad.BackgroundColorProperty.PropertyName)
                Control.BackgroundColor = element.BackgroundColor.ToAndroid();
        }

        /// <summary>
        /// Renders the pad to a bitmap with black and white colors and returns it as Base64 PNG;
        /// the quality argument has no effect for PNG, which is lossless. The bitmap is disposed
        /// after encoding.
        /// </summary>
        private string GetImageBase64(ImageFormatType imgFormat)
        {
            using (var bmp = Control.GetImage(Android.Graphics.Color.Black, Android.Graphics.Color.White, false, true))
            {
                MemoryStream ms = new MemoryStream();
                bmp.Compress(Android.Graphics.Bitmap.CompressFormat.Png, 100, ms);
                return Convert.ToBase64String(ms.ToArray());
            }
        }
    }
}
