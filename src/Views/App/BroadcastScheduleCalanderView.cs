/*
 * Shows broadcast schedules in a Syncfusion calendar that opens in month view and lets the user
 * drill into a single day to accept or decline a schedule. On first appearance the page fetches
 * schedules through the view model, turns them into appointments in LoadScheduler and binds them
 * to the calendar. Tapping a month cell switches to a day view at the tapped appointment's date.
 * Tapping an appointment in day view asks for confirmation, flips its interest flag, sends it
 * through the view model and rebuilds the calendar. The currentView field decides which toolbar
 * item RefershToolBar shows, so every view change updates it before the toolbar is rebuilt.
 */
using DraveTo.Core.ViewModels;
using DraveTo.Forms.Helpers;
using DraveTo.Forms.Views;
using Syncfusion.SfSchedule.XForms;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace DraveTo.Views.App
{
    public class BroadcastScheduleCalanderView : BasePage<BroadcastScheduleViewModel>
    {
        #region Private Varibles

        private SfSchedule schedule;
        /// <summary>
        /// Rebuilt from scratch by each LoadScheduler call and only shown once assigned to
        /// schedule.DataSource. Each appointment's Notes holds its schedule ID as text, which is
        /// how a tap is mapped back to a view model item.
        /// </summary>
        private ScheduleAppointmentCollection ListOfSchedule;

        //Its Only for Scheduler
        private ScheduleView currentView;
        private ScheduleView oldView;

        private int indexOfAppointment = -1;

        #endregion Private Varibles

        public BroadcastScheduleCalanderView()
        {
            try
            {
                Title = "Schedule Calendar";
                schedule = new SfSchedule();
                Content = schedule;

                schedule.FirstDayOfWeek = 2;
                schedule.ScheduleView = ScheduleView.MonthView;
                // currentView must start as MonthView so that the first RefershToolBar call offers
                // the Day item and keeps the back button.
                currentView = ScheduleView.MonthView;
                oldView = ScheduleView.MonthView;
              
                // Inline appointment display is on only until data is first bound in OnAppearing,
                // where it is switched off.
                schedule.ShowAppointmentsInline = true;

                schedule.CellTapped += Schedule_CellTapped;

                RefershToolBar();
            }
            catch (Exception ex)
            {
                ProcessExceptionMessage("BroadcastScheduleCalanderView", "Constructor", ex);
            }
        }

        protected override async void OnAppearing()
        {
            try
            {
                // When offline or when the session has expired, the method returns before
                // base.OnAppearing and before loading. IsViewLoaded then stays false, so the next
                // appearance tries again.
                if (await CheckInternet() == false)
                {
                    return;
                }

                if (await SignOutIfSessionExpired() == true)
                {
                    return;
                }

                base.OnAppearing();

                // IsViewLoaded limits the fetch and bind to the first successful appearance, so
                // returning from another page keeps the data already shown.
                if (!IsViewLoaded)
                {
                    await ViewModel.GetBroadcastschedule();
                    await LoadScheduler();
                    schedule.DataSource = ListOfSchedule;
                    schedule.ShowAppointmentsInline = false;
                    IsViewLoaded = true;
                }
            }
            catch (Exception ex)
            {
                ProcessExceptionMessage("BroadcastScheduleView", "OnAppearing", ex);
            }
        }

        /// <summary>
        /// Clears and rebuilds the secondary toolbar so it holds only the item that leaves the
        /// current view. Month view gets Day and keeps the back button. Day view gets Month and
        /// hides the back button, so the user gets back by way of Month. Any other currentView
        /// leaves the toolbar empty.
        /// </summary>
        public async Task RefershToolBar()
        {
            ToolbarItems.Clear();

            // Both items are created on each call, but only one of them is added below.
            var day = new ToolbarItem("Day", "", () =>
            {
                Method_ChangeView("DayView");
            }, ToolbarItemOrder.Secondary, 1);

            var month = new ToolbarItem("Month", "", () =>
            {
                Method_ChangeView("MonthView");
            }, ToolbarItemOrder.Secondary, 1);

            //Month or Day
            if (currentView == ScheduleView.MonthView)
            {
                ToolbarItems.Add(day);
                NavigationPage.SetHasBackButton(this, true);
            }
            else if (currentView == ScheduleView.DayView)
            {
                ToolbarItems.Add(month);
                NavigationPage.SetHasBackButton(this, false);
            }
        }

        /// <summary>
        /// Fetches schedules again through the view model, replaces ListOfSchedule with a new
        /// collection and returns it; callers still assign it to DataSource themselves. A record
        /// whose dates fail to convert is logged and skipped, so one bad record does not stop the
        /// rest.
        /// </summary>
        private async Task<ScheduleAppointmentCollection> LoadScheduler()
        {
            ListOfSchedule = new ScheduleAppointmentCollection();


            await ViewModel.GetBroadcastschedule();
            var openScheduleList = ViewModel.BroadcastSchedulelist;
            ScheduleAppointment meeting;
            foreach (var openschedule in openScheduleList)
            {
                try
                {
                    meeting = new ScheduleAppointment();

                    // Only the hour and minute of StartTime and EndTime are used; the calendar
                    // date comes from ScheduleDate and seconds are dropped.
                    int startHour = Convert.ToDateTime(openschedule.StartTime).Hour;
                    int startMinute = Convert.ToDateTime(openschedule.StartTime).Minute;
                    int endHour = Convert.ToDateTime(openschedule.EndTime).Hour;
                    int endMinute = Convert.ToDateTime(openschedule.EndTime).Minute;

                    TimeSpan? starttime = Convert.ToDateTime(openschedule.StartTime).TimeOfDay;
                    TimeSpan? endtime = Convert.ToDateTime(openschedule.EndTime).TimeOfDay;

                    DateTime startdate = Convert.ToDateTime(openschedule.ScheduleDate);
                    DateTime enddate = Convert.ToDateTime(openschedule.ScheduleDate);


                    // An end time that is not later than the start time is treated as running past
                    // midnight. For example, ScheduleDate on the 10th with 22:00 to 02:00 gives a
                    // start of the 10th at 22:00 and an end of the 11th at 02:00. Equal times also
                    // roll over, giving a 24-hour appointment.
                    if (!(endtime.Value.Ticks > starttime.Value.Ticks))
                    {
                        enddate = enddate.AddDays(1);
                    }
                    DateTime startTimeCalendar = new DateTime(startdate.Year, startdate.Month, startdate.Day, startHour, startMinute, 0);
                    meeting.StartTime = startTimeCalendar;


                    DateTime endTimeCalendar = new DateTime(enddate.Year, enddate.Month, enddate.Day, endHour, endMinute, 0);
                    meeting.EndTime = endTimeCalendar;


                    // Schedule_CellTapped parses this back with Convert.ToInt32 to find the item,
                    // so it has to stay the plain numeric ID.
                    meeting.Notes = openschedule.ScheduleID.ToString();
                    // The subject shows the job type with the raw time range, then the client name
                    // in parentheses and the city, each on its own line.
                    meeting.Subject = string.Format("{0} ({1})\n({2})\n{3}", openschedule.JobType, openschedule.StartTime + " - " + openschedule.EndTime, openschedule.ClientName, openschedule.ClientCity);
                    // Green marks schedules the user has marked as interested, gray the rest; the
                    // colour is only refreshed when LoadScheduler runs again.
                    meeting.Color = (openschedule.IsInterested) ? Color.Green : Color.Gray;
                    meeting.MinHeight = 70;
                    ListOfSchedule.Add(meeting);
                }
                catch (Exception ex)
                {
                    WriteExceptionLog(ex);
                }
            }
         
            return ListOfSchedule;
        }

        /// <summary>
        /// Behaves according to the calendar's view at the moment of the tap. In day view, a tapped
        /// appointment toggles interest after the user confirms. In month view, the tap switches to
        /// a day view placed at the first appointment of the tapped cell. Errors from either branch
        /// end in ProcessExceptionMessage.
        /// </summary>
        private async void Schedule_CellTapped(object sender, CellTappedEventArgs e)
        {
            try
            {
                var tappedSchedule = sender as SfSchedule;

                if (schedule.ScheduleView == ScheduleView.DayView)
                {
                    currentView = ScheduleView.DayView;
                    // Brings the toolbar in line with day view before the connectivity and session
                    // checks, so it is correct even if those checks return early.
                    RefershToolBar();

                    if (await CheckInternet() == false)
                    {
                        return;
                    }

                    if (await SignOutIfSessionExpired() == true)
                    {
                        return;
                    }

                    // IsBusy stops a second tap from starting another acknowledgement while one
                    // runs. Each early return after this point resets the flag first.
                    if (ViewModel.IsBusy)
                        return;

                    ViewModel.IsBusy = true;

                    try
                    {
                        if (tappedSchedule.DataSource != null)
                        {

                            var item = e.Appointment as ScheduleAppointment;
                            // A tap on an empty time slot carries no appointment, so the flag is
                            // released and nothing changes.
                            if (item == null)
                            {
                                ViewModel.IsBusy = false;
                                return;
                            }
                            int schId = Convert.ToInt32(item.Notes);

                            // If no item has that ID, Find returns null and the next line throws.
                            // The inner catch then clears IsBusy and the outer handler reports the
                            // error.
                            var itemselcted = ViewModel.BroadcastSchedulelist.Find(x => x.ScheduleID == schId);

                            if (!itemselcted.IsInterested)
                            {
                               var confirm =  await DisplayAlert("Confirm!", string.Format("Are you interested in the following schedule? \n\nClient : {0}  \nClient City: {1} \nJob Type: {2} \nPlanned Time: {3} ",
                                    itemselcted.ClientName, itemselcted.ClientCity, itemselcted.JobType,
                                    itemselcted.StartTime + "-" + itemselcted.EndTime), "Yes", "Cancel");

                                if (confirm)
                                {
                                    // The flag is checked again after the awaited dialog; if it
                                    // already holds the wanted value, nothing is sent.
                                    if(itemselcted.IsInterested)
                                    {
                                        ViewModel.IsBusy = false;
                                        return;
                                    }
                                    // The flag is set locally before sending, so
                                    // AcknowledgeBroadcastSchedule receives the new state.
                                    itemselcted.IsInterested = true;
                                    await ViewModel.AcknowledgeBroadcastSchedule(itemselcted);
                                }
                            }
                            else
                            {
                                var confirm = await DisplayAlert("Confirm!", string.Format("Do you want to mark following schedule as not interested? \n\nClient : {0}  \nClient City: {1} \nJob Type: {2} \nPlanned Time: {3} ",
                                     itemselcted.ClientName, itemselcted.ClientCity, itemselcted.JobType,
                                     itemselcted.StartTime + "-" + itemselcted.EndTime), "Yes", "Cancel");

                                if (confirm)
                                {
                                    if (!itemselcted.IsInterested)
                                    {
                                        ViewModel.IsBusy = false;
                                        return;
                                    }
                                    itemselcted.IsInterested = false;
                                    await ViewModel.AcknowledgeBroadcastSchedule(itemselcted);
                                }
                            }

                            // This is reached after Yes and after Cancel alike. Data is fetched
                            // again and the calendar rebuilt, which recolours an appointment whose
                            // interest changed.
                            await ViewModel.GetBroadcastschedule();

                            ViewModel.IsBusy = false;
                            await LoadScheduler();

                            schedule.DataSource = ListOfSchedule;
                        }
                    }
                    catch (Exception ex)
                    {
                        // Clears IsBusy so later taps are not blocked, then passes the error on to
                        // the outer catch.
                        ViewModel.IsBusy = false;
                        throw ex;
                    }



                }
                else
                {
                    //Change Month to Day
                    schedule.ScheduleView = ScheduleView.DayView;
                    // Month-cell tap: switch the control and currentView to day view together, so
                    // the toolbar rebuilt at the end offers Month.
                    currentView = ScheduleView.DayView;

                    var dayViewSettings = new DayViewSettings();
                    // Only Android gets the larger header text and the day and date label formats.
                    if (Device.OS == TargetPlatform.Android)
                    {
                        var dayLabelSettings = new DayLabelSettings();
                        dayLabelSettings.DateFormat = "dd";
                        dayLabelSettings.TimeLabelSize = 12;
                        dayLabelSettings.DayFormat = "EEEE";
                        var viewHeaderStyle = new ViewHeaderStyle();
                        viewHeaderStyle.DateTextSize = 20;
                        viewHeaderStyle.DayTextSize = 20;
                        dayViewSettings.DayLabelSettings = dayLabelSettings;
                        schedule.ViewHeaderStyle = viewHeaderStyle;

                    }
                    dayViewSettings.TimeSlotColor = Color.White;
                    // Day view covers all 24 hours with white slots, so non-working hours look the
                    // same as working ones.
                    dayViewSettings.WorkEndHour = 24;
                    dayViewSettings.StartHour = 0;
                    dayViewSettings.EndHour = 24;

                    dayViewSettings.NonWorkingHoursTimeSlotColor = Color.White;

                    // Filter Sechdule according to the Date since its on Month View
                    if (tappedSchedule.DataSource != null)
                    {
                        // A cell without appointments leaves the displayed date unchanged.
                        // Otherwise the view jumps to the first appointment's date.
                        if (e.Appointments.Count > 0)
                        {
                            var temp = e.Appointments;
                            var item = temp[0] as ScheduleAppointment;
                            schedule.NavigateTo(item.StartTime);

                            // The working day starts at that appointment's hour; for example, an
                            // appointment at 14:30 makes WorkStartHour 14.
                            dayViewSettings.WorkStartHour = item.StartTime.Hour;
                        }
                    }


                    schedule.DayViewSettings = dayViewSettings;

                    // The appointments are rebuilt and rebound after the view settings change, and
                    // only then is the toolbar refreshed.
                    await LoadScheduler();

                    schedule.DataSource = ListOfSchedule;

                    await RefershToolBar();

                }
            }
            catch (Exception ex)
            {
                ProcessExceptionMessage("BroadcastScheduleCalanderView", "celltappedEvent", ex);
            }
        }



        /// <summary>
        /// Called by the toolbar items with "DayView" or "MonthView". Any other string leaves the
        /// view as it is but still rebuilds the toolbar.
        /// </summary>
        public async void Method_ChangeView(string ChangingView)
        {
            try
            {
                if (ChangingView.Equals("DayView"))
                {
                    schedule.ScheduleView = ScheduleView.DayView;
                    oldView = ScheduleView.MonthView;
                    currentView = ScheduleView.DayView;
                }
                else if (ChangingView.Equals("MonthView"))
                {
                    schedule.ScheduleView = ScheduleView.MonthView;
                    currentView = ScheduleView.MonthView;
                    oldView = ScheduleView.DayView;
                }

                RefershToolBar();
            }
            catch (Exception ex)
            {
                ProcessExceptionMessage("BroadcastScheduleCalanderView", "Method_ChangeView", ex);
            }
        }
    }
}
