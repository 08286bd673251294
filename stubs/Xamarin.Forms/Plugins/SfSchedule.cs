// Stand-in for Syncfusion.SfSchedule.XForms (SfSchedule 15.x): a View holding the view mode, settings and appointments it is given;
// a tap on a cell (StandInPlugins.TapScheduleCell / TapAppointment) raises CellTapped with the appointments there.
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;

namespace Syncfusion.SfSchedule.XForms
{
    public enum ScheduleView { DayView, MonthView }

    public class ScheduleAppointment
    {
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public string Subject { get; set; }
        public string Notes { get; set; }
        public Color Color { get; set; }
        public double MinHeight { get; set; }
    }

    public class ScheduleAppointmentCollection : ObservableCollection<ScheduleAppointment> { }

    public class DayLabelSettings
    {
        public string DateFormat { get; set; }
        public string DayFormat { get; set; }
        public double TimeLabelSize { get; set; }
    }

    public class DayViewSettings
    {
        public Color TimeSlotColor { get; set; }
        public Color NonWorkingHoursTimeSlotColor { get; set; }
        public double StartHour { get; set; }
        public double EndHour { get; set; } = 24;
        public double WorkStartHour { get; set; } = 9;
        public double WorkEndHour { get; set; } = 18;
        public DayLabelSettings DayLabelSettings { get; set; }
    }

    public class ViewHeaderStyle
    {
        public double DateTextSize { get; set; }
        public double DayTextSize { get; set; }
    }

    public class CellTappedEventArgs : EventArgs
    {
        public CellTappedEventArgs(object appointment, IList appointments, DateTime datetime) { Appointment = appointment; Appointments = appointments; Datetime = datetime; }
        public object Appointment { get; }
        public IList Appointments { get; }
        public DateTime Datetime { get; }
    }

    public class SfSchedule : View
    {
        public ScheduleView ScheduleView { get; set; }
        public int FirstDayOfWeek { get; set; } = 1;
        public bool ShowAppointmentsInline { get; set; }
        /// <summary>
        /// Only the ScheduleAppointment items of DataSource are ever read here, and other objects
        /// are skipped; SfSchedule can map custom appointment objects.
        /// </summary>
        public IEnumerable DataSource { get; set; }
        public DayViewSettings DayViewSettings { get; set; } = new DayViewSettings();
        public ViewHeaderStyle ViewHeaderStyle { get; set; } = new ViewHeaderStyle();

        // The date the schedule shows (today until NavigateTo moves it).
        internal DateTime VisibleDate { get; private set; } = DateTime.Today;

        public event EventHandler<CellTappedEventArgs> CellTapped;

        /// <summary>
        /// This only stores the date; SfSchedule also moves its display to that date.
        /// </summary>
        public void NavigateTo(DateTime dateTime) => VisibleDate = dateTime;

        // Appointments that overlap [from, to).
        internal ScheduleAppointment[] AppointmentsBetween(DateTime from, DateTime to) =>
            (DataSource?.OfType<ScheduleAppointment>() ?? Enumerable.Empty<ScheduleAppointment>())
                .Where(a => a.StartTime < to && (a.EndTime > from || a.StartTime >= from)).OrderBy(a => a.StartTime).ToArray();

        internal void RaiseCellTapped(object appointment, IList appointments, DateTime when)
            => CellTapped?.Invoke(this, new CellTappedEventArgs(appointment, appointments, when));
    }
}
