/*
 * Defines shared Xamarin.Forms views for a check box, radio button, label, segment control,
 * nullable date and time pickers and web views; they hold bindable or plain properties and raise
 * events, while drawing is left to platform renderers. The two pickers keep a nullable bound value
 * in step with the picker's own non-null Date or Time in both directions.
 */
using System;
using DraveTo.Core.Infras;
using Xamarin.Forms;

namespace DraveTo.Forms.CustomControls
{
    // Controls drawn by the Android renderers in DraveTo.Droid.NativeRenderers.
    public class BrareMexCheckBox : View
    {
        /// <summary>
        /// Two-way by default, so bindings to IsChecked carry changes back to their source without
        /// naming a mode.
        /// </summary>
        public static readonly BindableProperty IsCheckedProperty = BindableProperty.Create(nameof(IsChecked), typeof(bool), typeof(BrareMexCheckBox), false, BindingMode.TwoWay);
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(BrareMexCheckBox), null);

        public bool IsChecked { get => (bool)GetValue(IsCheckedProperty); set => SetValue(IsCheckedProperty, value); }
        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        /// <summary>
        /// TextColor and Font are plain properties, not bindable, so bindings cannot target them
        /// and later changes raise no notice.
        /// </summary>
        public Color TextColor { get; set; } = Color.Default;
        public Font Font { get; set; }
    }

    public class BrareMexRadioButton : View
    {
        public static readonly BindableProperty EnumSourceProperty = BindableProperty.Create(nameof(EnumSource), typeof(object), typeof(BrareMexRadioButton), null, BindingMode.TwoWay);

        public object EnumSource { get => GetValue(EnumSourceProperty); set => SetValue(EnumSourceProperty, value); }
        public string EnumParam { get; set; }
        public string Text { get; set; }
        public Font Font { get; set; }
    }

    public class BrareMexLabel : Label
    {
        public ActionType actionType { get; set; }
    }

    public class BrareMexSegmentControl : View
    {
        /// <summary>
        /// OnSegmentClick fires with the new index whenever the value changes, whether from code, a
        /// binding or the view; setting the same index again raises nothing.
        /// </summary>
        public static readonly BindableProperty SelectedSegmentIndexProperty = BindableProperty.Create(nameof(SelectedSegmentIndex), typeof(int), typeof(BrareMexSegmentControl), 0, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((BrareMexSegmentControl)b).OnSegmentClick?.Invoke(b, (int)n));

        public int SelectedSegmentIndex { get => (int)GetValue(SelectedSegmentIndexProperty); set => SetValue(SelectedSegmentIndexProperty, value); }
        public string[] SegmentNames { get; set; }
        public event EventHandler<int> OnSegmentClick;
    }

    // DatePicker whose bound value may be null (DisplayValue is the text shown then).
    public class BrareMexDatePicker : DatePicker
    {
        /// <summary>
        /// A non-null value is copied into Date; null leaves Date untouched.
        /// </summary>
        public static readonly BindableProperty NullableDateProperty = BindableProperty.Create(nameof(NullableDate), typeof(DateTime?), typeof(BrareMexDatePicker), null, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => { if (n != null) ((BrareMexDatePicker)b).Date = (DateTime)n; });

        public BrareMexDatePicker()
        {
            // Copies every Date change back, so picking a date turns a null NullableDate into that
            // date; when the change came from NullableDate, the copy sets the same value and the
            // round trip ends there.
            PropertyChanged += (s, e) => { if (e.PropertyName == DateProperty.PropertyName) NullableDate = Date; };
        }

        public DateTime? NullableDate { get => (DateTime?)GetValue(NullableDateProperty); set => SetValue(NullableDateProperty, value); }
        public string DisplayValue { get; set; }
    }

    // TimePicker whose bound value may be null (DisplayValue is the text shown then).
    public class BrareMexTimePicker : TimePicker
    {
        public static readonly BindableProperty NullableTimeProperty = BindableProperty.Create(nameof(NullableTime), typeof(TimeSpan?), typeof(BrareMexTimePicker), null, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => { if (n != null) ((BrareMexTimePicker)b).Time = (TimeSpan)n; });

        public BrareMexTimePicker()
        {
            // Same round trip as the date picker, with Time and NullableTime.
            PropertyChanged += (s, e) => { if (e.PropertyName == TimeProperty.PropertyName) NullableTime = Time; };
        }

        public TimeSpan? NullableTime { get => (TimeSpan?)GetValue(NullableTimeProperty); set => SetValue(NullableTimeProperty, value); }
        public string DisplayValue { get; set; }
    }

    public class CalrarelWebView : View
    {
        public static readonly BindableProperty UriProperty = BindableProperty.Create(nameof(Uri), typeof(string), typeof(CalrarelWebView), null);

        public string Uri { get => (string)GetValue(UriProperty); set => SetValue(UriProperty, value); }
    }

    public class BrareMexWebView : CalrarelWebView
    {
        /// <summary>
        /// The Uri is set at construction; the inherited bindable property can still change
        /// afterwards.
        /// </summary>
        public BrareMexWebView(string uri)
        {
            Uri = uri;
        }
    }
}
