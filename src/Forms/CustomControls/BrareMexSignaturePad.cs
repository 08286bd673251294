/*
 * Describes a signature pad view whose look is set through bindable caption, clear, prompt, line
 * and stroke properties, while its drawing lives in a native pad. Until a renderer calls
 * SetInternals, the four delegates are null and each content member falls back: IsBlank reports
 * true, Points is empty, setting Points does nothing and GetByteImage returns null. After
 * SetInternals, each call goes straight to the native pad, so results reflect its current drawing.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace DraveTo.Forms.CustomControls
{
    /// <summary>
    /// Immutable pair of float coordinates that Points exchanges with the native pad.
    /// </summary>
    public struct DrawPoint
    {
        public DrawPoint(float x, float y)
        {
            X = x;
            Y = y;
        }

        public float X { get; }
        public float Y { get; }
    }

    // Signature pad; its Android renderer hands in the native pad's image, points and blank state through SetInternals.
    public class BrareMexSignaturePad : View
    {
        public static readonly BindableProperty CaptionTextProperty = Create<string>(nameof(CaptionText));
        public static readonly BindableProperty CaptionTextColorProperty = Create<Color>(nameof(CaptionTextColor), Color.Default);
        public static readonly BindableProperty ClearTextProperty = Create<string>(nameof(ClearText));
        public static readonly BindableProperty ClearTextColorProperty = Create<Color>(nameof(ClearTextColor), Color.Default);
        public static readonly BindableProperty PromptTextProperty = Create<string>(nameof(PromptText));
        public static readonly BindableProperty PromptTextColorProperty = Create<Color>(nameof(PromptTextColor), Color.Default);
        public static readonly BindableProperty SignatureLineColorProperty = Create<Color>(nameof(SignatureLineColor), Color.Default);
        public static readonly BindableProperty StrokeColorProperty = Create<Color>(nameof(StrokeColor), Color.Default);
        public static readonly BindableProperty StrokeWidthProperty = Create<float>(nameof(StrokeWidth));

        /// <summary>
        /// Every property is owned by this type with the default binding mode, passing null as
        /// default when none is given, as for the three text properties.
        /// </summary>
        static BindableProperty Create<T>(string name, object defaultValue = null)
            => BindableProperty.Create(name, typeof(T), typeof(BrareMexSignaturePad), defaultValue);

        public string CaptionText { get => (string)GetValue(CaptionTextProperty); set => SetValue(CaptionTextProperty, value); }
        public Color CaptionTextColor { get => (Color)GetValue(CaptionTextColorProperty); set => SetValue(CaptionTextColorProperty, value); }
        public string ClearText { get => (string)GetValue(ClearTextProperty); set => SetValue(ClearTextProperty, value); }
        public Color ClearTextColor { get => (Color)GetValue(ClearTextColorProperty); set => SetValue(ClearTextColorProperty, value); }
        public string PromptText { get => (string)GetValue(PromptTextProperty); set => SetValue(PromptTextProperty, value); }
        public Color PromptTextColor { get => (Color)GetValue(PromptTextColorProperty); set => SetValue(PromptTextColorProperty, value); }
        public Color SignatureLineColor { get => (Color)GetValue(SignatureLineColorProperty); set => SetValue(SignatureLineColorProperty, value); }
        public Color StrokeColor { get => (Color)GetValue(StrokeColorProperty); set => SetValue(StrokeColorProperty, value); }
        public float StrokeWidth { get => (float)GetValue(StrokeWidthProperty); set => SetValue(StrokeWidthProperty, value); }

        Func<ImageFormatType, string> _getImage;
        Func<IEnumerable<DrawPoint>> _getPoints;
        Action<IEnumerable<DrawPoint>> _setPoints;
        Func<bool> _getIsBlank;

        /// <summary>
        /// Calling it again replaces all four delegates at once; passing null for one returns that
        /// member to its fallback.
        /// </summary>
        public void SetInternals(Func<ImageFormatType, string> GetImage, Func<IEnumerable<DrawPoint>> GetPoints, Action<IEnumerable<DrawPoint>> SetPoints, Func<bool> GetIsBlank)
        {
            _getImage = GetImage;
            _getPoints = GetPoints;
            _setPoints = SetPoints;
            _getIsBlank = GetIsBlank;
        }

        // Without a native pad there is nothing drawn.
        public bool IsBlank => _getIsBlank?.Invoke() ?? true;

        public IEnumerable<DrawPoint> Points
        {
            // Without a pad each read returns a new empty array, and a null from the pad's
            // delegate is turned into an empty array as well.
            get => _getPoints?.Invoke() ?? new DrawPoint[0];
            // Without a pad the assigned points are dropped, so they are not kept for a pad
            // attached later.
            set => _setPoints?.Invoke(value);
        }

        // Base64 of the signature image, or null when no native pad is attached.
        public string GetByteImage(ImageFormatType format) => _getImage?.Invoke(format);
    }
}
