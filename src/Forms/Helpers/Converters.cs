/*
 * Binding converters that turn view-model values into text, images and colors for the pages. Most
 * derive from OneWayConverter and never convert back. The image and color families share abstract
 * bases that map a bool or an int index onto fixed files or palette entries, so each concrete
 * converter is just a constructor with its choices. Values of the wrong type fall to a default:
 * empty text, a null image or the false color.
 */
using System;
using System.Globalization;
using System.IO;
using DraveTo.Core.Infras;
using DraveTo.Core.Utility;
using Xamarin.Forms;

namespace DraveTo.Forms.Helpers
{
    public enum MessageTypeEnum
    {
        Normal,
        Diagnostic
    }

    // Base of the converters used by one-way bindings only.
    public abstract class OneWayConverter : IValueConverter
    {
        public abstract object Convert(object value, Type targetType, object parameter, CultureInfo culture);

        /// <summary>
        /// Throws, so these converters only suit bindings that never write back to the source.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    public class NotConverter : IValueConverter
    {
        /// <summary>
        /// Anything but a true bool, including null, gives true, and ConvertBack is the same
        /// negation.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => !(value is bool b && b);
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => !(value is bool b && b);
    }

    public class UniversalStringConverter : OneWayConverter
    {
        /// <summary>
        /// null becomes an empty string rather than null.
        /// </summary>
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture) => value?.ToString() ?? "";
    }

    public class DateToMonthConverter : OneWayConverter
    {
        /// <summary>
        /// Invariant culture keeps English abbreviations whatever the device language, upper-cased,
        /// as in "MAR".
        /// </summary>
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => value is DateTime d ? d.ToString("MMM", CultureInfo.InvariantCulture).ToUpperInvariant() : "";
    }

    public class DateToTimeConverter : OneWayConverter
    {
        /// <summary>
        /// hh is a 12-hour clock with AM/PM, so 14:30 shows as 02:30 PM.
        /// </summary>
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => value is DateTime d ? d.ToString("MM/dd/yyyy hh:mm tt", CultureInfo.InvariantCulture) : "";
    }

    // "hh:mm[:ss]" text <-> TimeSpan?
    public class StringToNullableTimeConverter : IValueConverter
    {
        /// <summary>
        /// Text that does not parse, or a non-string, gives null; "7:05" gives 07:05:00.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => TimeSpan.TryParse(value as string, CultureInfo.InvariantCulture, out var t) ? t : (TimeSpan?)null;
        /// <summary>
        /// hh is the hours part only, so a span of one day and two hours comes back as "02:00:00".
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            => value is TimeSpan t ? t.ToString(@"hh\:mm\:ss") : null;
    }

    public class SignTextConverter : OneWayConverter
    {
        /// <summary>
        /// Empty, null or non-string values mean there is no signature yet, so the button reads
        /// "Sign".
        /// </summary>
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => string.IsNullOrEmpty(value as string) ? "Sign" : "Edit Signature";
    }

    // Base64 picture -> ImageSource (null when there is none).
    public class ProfilePicConverter : OneWayConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (string.IsNullOrEmpty(value as string)) return null;
            try
            {
                // Bad base64 throws FormatException, which is caught below, so a corrupt picture
                // shows nothing instead of failing the binding.
                var bytes = System.Convert.FromBase64String((string)value);
                // The factory opens a fresh stream over the same bytes each time the image is
                // loaded.
                return ImageSource.FromStream(() => new MemoryStream(bytes));
            }
            catch (FormatException)
            {
                return null;
            }
        }
    }

    /// <summary>
    /// Same base64 decoding, under names used by other bindings.
    /// </summary>
    public class SignatureConverter : ProfilePicConverter { }
    public class CompanyLogoConverter : ProfilePicConverter { }

    // Image file name -> ImageSource.
    public class DashBoardImageConverter : OneWayConverter
    {
        /// <summary>
        /// Empty names give null, so no image is shown instead of a source for a missing file.
        /// </summary>
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => string.IsNullOrEmpty(value as string) ? null : ImageSource.FromFile((string)value);
    }

    // bool -> one of two image files.
    public abstract class BoolImageConverter : OneWayConverter
    {
        readonly string _whenTrue, _whenFalse;

        protected BoolImageConverter(string whenTrue, string whenFalse)
        {
            _whenTrue = whenTrue;
            _whenFalse = whenFalse;
        }

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Non-bool values count as false.
            var file = value is bool b && b ? _whenTrue : _whenFalse;
            // A null file name means no image, which MessageImageConverter uses for false.
            return file == null ? null : ImageSource.FromFile(file);
        }
    }

    public class ScheduleInterestImageConverter : BoolImageConverter { public ScheduleInterestImageConverter() : base("_ic_interested.png", "_ic_not_interested.png") { } }
    public class MessageImageConverter : BoolImageConverter { public MessageImageConverter() : base("_ic_message_unread.png", null) { } }
    public class AudioPlayImageConverter : BoolImageConverter { public AudioPlayImageConverter() : base("_ic_audio_play.png", "_ic_audio_play_disabled.png") { } }
    public class AudioMicPauseImageConverter : BoolImageConverter { public AudioMicPauseImageConverter() : base("_ic_audio_pause.png", "_ic_audio_mic.png") { } }
    public class AudioSaveImageConverter : BoolImageConverter { public AudioSaveImageConverter() : base("_ic_audio_save.png", "_ic_audio_save_disabled.png") { } }

    // int -> image file by value (null when the value has none).
    public abstract class IntImageConverter : OneWayConverter
    {
        readonly string[] _files;

        protected IntImageConverter(params string[] files)
        {
            _files = files;
        }

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // null maps to -1, which falls outside the table.
            var i = value == null ? -1 : System.Convert.ToInt32(value);
            // Out-of-range indices and null entries give no image: for
            // AdlIadlTaskDoneImageConverter, 0 and 5 give null and 1 gives the done image.
            return i >= 0 && i < _files.Length && _files[i] != null ? ImageSource.FromFile(_files[i]) : null;
        }
    }

    // Schedule status: 0 planned, 1 checked in, 2 checked out.
    public class StatusImageConverter : IntImageConverter { public StatusImageConverter() : base("_ic_planned_status.png", "_ic_inprogress_status.png", "_ic_completed_status.png") { } }
    // Aide task status: 0 not done, 1 done, 2 declined.
    public class TaskStatusImageConverter : IntImageConverter { public TaskStatusImageConverter() : base("_ic_task_notdone.png", "_ic_task_done.png", "_ic_task_declined.png") { } }
    // ADL/IADL value: 1 answered.
    public class AdlIadlTaskDoneImageConverter : IntImageConverter { public AdlIadlTaskDoneImageConverter() : base(null, "_ic_task_done.png") { } }

    public class VitalImageConverter : OneWayConverter
    {
        /// <summary>
        /// The file name is built from the enum member name in lower case, so a member Abc would
        /// give ic_vital_abc.png; non-enum values give null.
        /// </summary>
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => value is VITAL_MENUITEM v ? ImageSource.FromFile($"ic_vital_{v.ToString().ToLowerInvariant()}.png") : null;
    }

    // bool -> one of two colors.
    public abstract class BoolColorConverter : OneWayConverter
    {
        readonly BrareMexColor _whenTrue, _whenFalse;

        protected BoolColorConverter(BrareMexColor whenTrue, BrareMexColor whenFalse)
        {
            _whenTrue = whenTrue;
            _whenFalse = whenFalse;
        }

        /// <summary>
        /// Non-bool or null values take the false color.
        /// </summary>
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => (value is bool b && b ? _whenTrue : _whenFalse).ToFormsColor();
    }

    public class ButtonDisableConverter : BoolColorConverter { public ButtonDisableConverter() : base(BrareMexColor.White, BrareMexColor.ThemeGray) { } }
    public class ADL_IADLBorderColor : BoolColorConverter { public ADL_IADLBorderColor() : base(BrareMexColor.ThemeBlue, BrareMexColor.White) { } }
    public class ADL_IADLTextColor : BoolColorConverter { public ADL_IADLTextColor() : base(BrareMexColor.White, BrareMexColor.Black) { } }
    public class PatientIdentifierColor : BoolColorConverter { public PatientIdentifierColor() : base(BrareMexColor.Green, BrareMexColor.Gray) { } }

    // Selected segment (value) equal to the button's index (parameter "0".."2") -> highlighted colors.
    public class DaySpanBackgroundColorConverter : OneWayConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => (IsSelected(value, parameter) ? BrareMexColor.ThemeBlue : BrareMexColor.White).ToFormsColor();

        /// <summary>
        /// A null parameter converts to 0, so a button without one matches segment 0, while a null
        /// value never matches. Value 1 with parameter "1" is selected: blue background here, and
        /// white text in the foreground converter.
        /// </summary>
        internal static bool IsSelected(object value, object parameter)
            => value != null && System.Convert.ToInt32(value) == System.Convert.ToInt32(parameter, CultureInfo.InvariantCulture);
    }

    public class DaySpanForegroundColorConverter : OneWayConverter
    {
        /// <summary>
        /// Uses the same test with the colors swapped, so the text stays readable on either
        /// background.
        /// </summary>
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => (DaySpanBackgroundColorConverter.IsSelected(value, parameter) ? BrareMexColor.White : BrareMexColor.ThemeBlue).ToFormsColor();
    }

    // Aide task status: 1 done, 2 declined, else not done.
    public class TaskStatusColorConverter : OneWayConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // null counts as NotStarted; Yes gives green, No gives gray and every other value
            // gives red.
            var status = value == null ? (int)EnumTaskStatus.NotStarted : System.Convert.ToInt32(value);
            return (status == (int)EnumTaskStatus.Yes ? BrareMexColor.Green : status == (int)EnumTaskStatus.No ? BrareMexColor.ThemeGray : BrareMexColor.Red).ToFormsColor();
        }
    }
}
