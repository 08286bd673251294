// Stand-in surface of the platform part and the plugins (not in the real libraries), for stubs/Device and the tests:
//   Location     SetPosition(lat, lon, accuracy) gives the phone a GPS fix (GetPositionAsync returns it stamped now and wakes
//                callers waiting for one); ClearPosition() drops it (no fix: GetPositionAsync waits until its timeout, then canceled);
//                LocationEnabled = false is the phone's location switched off (IsGeolocationEnabled false, PositionUnavailable).
//   Permissions  SetUserDenies(permission, true): the user answers Deny when the app asks for it (otherwise Allow);
//                the status of each permission stays Unknown until the app requests it.
//   Renderers    Platform.GetRenderer(element) (Xamarin.Forms.Platform.Android) or GetNativeControl(element): the Android view an
//                exported renderer made for an element on screen (CheckBox, RadioGroup, SignaturePadView...), to work it.
//   Schedule     VisibleDate(schedule); TapScheduleCell(schedule, when): a tap on the month cell of that date (MonthView) or on
//                the day view at that time (DayView) raises CellTapped with the appointments there; TapAppointment(schedule, a).
//   Reset()      a fresh phone for the next test: permissions Unknown and allowed, location on without a fix, not listening.
using System;
using System.Linq;
using Plugin.Geolocator;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Syncfusion.SfSchedule.XForms;
using Xamarin.Forms.Platform.Android;

namespace Xamarin.Forms
{
    public static class StandInPlugins
    {
        static GeolocatorImplementation Gps => GeolocatorImplementation.Current;
        static PermissionsImplementation Permissions => PermissionsImplementation.Current;

        public static void SetPosition(double latitude, double longitude, double accuracy = 5) => Gps.SetFix(latitude, longitude, accuracy);
        public static void ClearPosition() => Gps.ClearFix();
        public static bool LocationEnabled { get => Gps.LocationOn; set => Gps.LocationOn = value; }

        public static void SetUserDenies(Permission permission, bool denies)
        {
            lock (Permissions.Statuses)
                if (denies) Permissions.UserDenies.Add(permission); else Permissions.UserDenies.Remove(permission);
        }

        public static global::Android.Views.View GetNativeControl(VisualElement element)
            => (Platform.Android.Platform.GetRenderer(element) as INativeControlHolder)?.NativeControl;

        public static DateTime VisibleDate(SfSchedule schedule) => schedule.VisibleDate;

        public static void TapScheduleCell(SfSchedule schedule, DateTime when)
        {
            if (schedule.ScheduleView == ScheduleView.MonthView)
                schedule.RaiseCellTapped(null, schedule.AppointmentsBetween(when.Date, when.Date.AddDays(1)).ToList(), when.Date);
            else
            {
                var here = schedule.AppointmentsBetween(when, when.AddTicks(1)).ToList();
                schedule.RaiseCellTapped(here.FirstOrDefault(), here, when);
            }
        }

        public static void TapAppointment(SfSchedule schedule, ScheduleAppointment appointment)
            => schedule.RaiseCellTapped(appointment, new[] { appointment }.ToList(), appointment.StartTime);

        public static void Reset()
        {
            lock (Permissions.Statuses) { Permissions.Statuses.Clear(); Permissions.UserDenies.Clear(); }
            Gps.ClearFix();
            Gps.LocationOn = true;
            Gps.StopListeningAsync();
        }
    }
}
