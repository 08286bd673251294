// Stand-in for the agency's web API (stubs/Server): schedule list and details, open shifts, CDS schedules.
using System.Globalization;
using DraveTo.Core.Models.JSON;
using static DraveTo.Server.State;

namespace DraveTo.Server;

public partial class Api
{
    // A schedule of the caller; change = the call edits the visit.
    Schedule Visit(JBaseParams p, int scheduleNo, bool change = false)
    {
        Check(p.UserParams);
        var x = S.Schedules.FirstOrDefault(s => s.ScheduleNo == scheduleNo) ?? throw new ApiError(108, "Schedule not found.");
        if (p.UserParams.UserNo > 0 && p.UserParams.UserNo != x.CaregiverNo) throw new ApiError(108, "This schedule is not assigned to you.");
        if (change && x.Approved) throw new ApiError(111, "Schedule has already been approved. You are not able to make changes.");
        return x;
    }

    List<JClientAddress> Addresses(IEnumerable<int> clientNos) => clientNos.Distinct().SelectMany(n => S.Client(n).Addresses).ToList();

    public JClientsSchedulesResponse GetScheduleListInfo(JClientsSchedulesParams p)
    {
        var c = Me(p.UserParams, p.UserNo);
        var list = S.Schedules.Where(x => x.CaregiverNo == c.UserNo && (p.ClientNo == 0 || x.ClientNo == p.ClientNo) && x.Date >= S.FirstDay && x.Date <= S.LastDay)
            .OrderBy(x => x.PlannedStart).ToList();
        return new JClientsSchedulesResponse
        {
            Schedules = list.Select(x => new JScheduleInfo
            {
                CaregiverId = x.CaregiverNo, ScheduleID = x.ScheduleNo, Client_No = x.ClientNo, JobType = x.JobType, PlannedStartTime = x.Start,
                PlannedEndTime = x.End, ScheduleDate = D(x.Date), Status = x.Status, ActualStartTime = Stamp(x.CheckIn), ActualEndTime = Stamp(x.CheckOut),
                FirstName = S.Client(x.ClientNo).Info.FirstName, LastName = S.Client(x.ClientNo).Info.LastName
            }).ToList(),
            ClientAddress = Addresses(list.Select(x => x.ClientNo))
        };
    }

    public JScheduleDetailsResponse GetScheduleDetailsInfoAsync(JscheduleDetailsInfoParam p)
    {
        var x = Visit(p, p.ScheduleId);
        var cl = S.Client(x.ClientNo);
        return new JScheduleDetailsResponse
        {
            CaregiverId = S.Caregiver(x.CaregiverNo).LoginId, ScheduleNo = x.ScheduleNo, Client_No = x.ClientNo, ClientName = cl.Name,
            JobType = x.JobType, PlannedStartTime = x.Start, PlannedEndTime = x.End, ScheduleDate = D(x.Date), Status = x.Status,
            ActualStartTime = Stamp(x.CheckIn), ActualEndTime = Stamp(x.CheckOut), CheckInTime = Stamp(x.CheckIn), CheckOutTime = Stamp(x.CheckOut),
            CheckInLatitude = x.InLat, CheckInLongitude = x.InLong, CheckOutLatitude = x.OutLat, CheckOutLongitude = x.OutLong,
            ClientLatitude = cl.Info.ClientLatitude, ClientLongitude = cl.Info.ClientLongitude, Mileage = x.Mileage ?? 0, Destination = x.Destination,
            IsMileageReimbursed = x.MileageReimbursed, ScheduleNote = x.Note, ShiftNote = x.ShiftNote, CanCheckInPayer = true, CaregiverAck = x.CaregiverAck,
            CanCheckIn = x.Status == 0 && x.Date == DateTime.Today && !x.Approved && Cfg.CanCheckInOut, CanCheckOut = x.Status == 1 && Cfg.CanCheckInOut,
            IsAideTaskDone = Done(x.TasksSaved && !OpenTasks(x).Any()), IsMandatoryTaskDone = OpenTasks(x).Any(), // true while mandatory tasks are open: the app then marks the row (MenuItems)
            AideTaskReason = x.TaskReason, IsAIDLTaskDone = Done(x.Adl.Count > 0), IsClientSignDone = Done(x.ClientSign != null),
            IsCaregiverSignDone = Done(x.CaregiverSign != null), IsShiftNoteDone = Done(!string.IsNullOrWhiteSpace(x.ShiftNote)),
            IsBreakTimeDone = Done(x.BreakEnd != null), IsApproved = x.Approved ? 1 : 0, ClientPocType = cl.PocType, IncludeADLIADL = cl.IncludeAdlIadl,
            SkipLocationVerification = x.SkipLocation || Cfg.SkipLocationVerfication, IsBreakTimeEnable = Cfg.BreakTimeInclude,
            IsClientPhotoDone = Done(S.Photos.Any(f => f.ScheduleNo == x.ScheduleNo)), AllowEmptoUploadShiftPic = Cfg.IsClientPhotoIncluded,
            ClientVitalSign = cl.VitalSigns, IsAllVitalsAdded = Done(AllVitals(x, cl)), IsPocAcknowledged = PocAcked(x, cl),
            IsEnableDMAS90 = cl.SurveyEnabled, IsDMAS90Answered = Answered(x.Survey, S.SurveyQuestions), IsCOVID19Answered = Answered(x.Covid, S.CovidQuestions),
            IsVoiceRecorded = x.Voice != null, IsPatientiIdentiferSlected = x.PatientIds?.Count > 0
        };
    }

    public JBroadcastScheduleResponse GetBroadcastScheduleList(JUserParams p)
    {
        var c = Me(p);
        return new JBroadcastScheduleResponse
        {
            BroadcastScheduleList = S.OpenShifts.Where(o => o.DayOffset >= 0 && o.DayOffset <= Cfg.FutureDaySchedule).OrderBy(o => o.DayOffset).Select(o =>
            {
                var cl = S.Client(o.ClientNo);
                return new JBroadcastSchedule
                {
                    ScheduleID = o.ScheduleId, ScheduleDate = D(DateTime.Today.AddDays(o.DayOffset)), StartTime = o.Start, EndTime = o.End,
                    ClientName = cl.Name, ClientCity = cl.Info.City, JobTypeName = o.JobType, IsInterested = S.Interested.Contains((c.UserNo, o.ScheduleId))
                };
            }).ToList()
        };
    }

    public JBaseResponse AcknowledgeBroadcastSchedule(JAcknowledgeBroadcastscheduleParam p)
    {
        var c = Me(p.UserParams);
        var o = S.OpenShifts.FirstOrDefault(x => x.ScheduleId == p.ScheduleID) ?? throw new ApiError(108, "Open shift not found.");
        if (At(DateTime.Today.AddDays(o.DayOffset), o.Start) < DateTime.Now) throw new ApiError(109, "This open shift has already started.");
        if (p.IsInterested) S.Interested.Add((c.UserNo, o.ScheduleId)); else S.Interested.Remove((c.UserNo, o.ScheduleId));
        return new JBaseResponse();
    }

    public JCDSClientResponse GetCDSClientList(JCDSClientParam p) => new()
    {
        CDSClientList = S.ClientsOf(Me(p.UserParams).UserNo).Where(c => c.Cds).Select(c => new JCDSClient
        {
            ClientNo = c.ClientNo, ClientID = int.TryParse(c.Info.ClientId, out var id) ? id : 0, ClientName = c.Name
        }).ToList()
    };

    public JCDSJobTypeResponse GetCDSJobTypeList(JCDSJobTypeParam p)
    {
        Me(p.UserParams);
        var cl = S.Client(p.ClientId);
        return new JCDSJobTypeResponse { CDSJobTypeList = cl.Cds ? cl.JobTypes : new() };
    }

    public JCreateCDSScheduleResponse ValidateAuthCDSSchedule(JCreateCDSScheduleParam p)
    {
        NewCds(p);
        return new JCreateCDSScheduleResponse();
    }

    public JCreateCDSScheduleResponse CreateCDSSchedule(JCreateCDSScheduleParam p)
    {
        var x = NewCds(p);
        S.Schedules.Add(x);
        return new JCreateCDSScheduleResponse { CDSScheduleNo = x.ScheduleNo, CDSShiftNo = x.ScheduleNo };
    }

    // The CDS schedule the caregiver asks for, after the authorization, window and overlap rules.
    Schedule NewCds(JCreateCDSScheduleParam p)
    {
        var c = Me(p.UserParams);
        if (!Cfg.CanCreateCDSSchedule) throw new ApiError(109, "Your agency does not allow creating CDS schedules.");
        var cl = S.Client(p.ClientId);
        if (!cl.Cds || !S.ClientsOf(c.UserNo).Contains(cl)) throw new ApiError(109, $"{cl.Name} is not one of your CDS clients.");
        var job = cl.JobTypes.FirstOrDefault(j => j.JobType == p.JobType && (p.AgencyNo == 0 || j.AgentNo == p.AgencyNo))
            ?? throw new ApiError(109, "Select a job type authorized for this client.");
        string[] days = { "M/d/yyyy", "MM/dd/yyyy" };
        if (!DateTime.TryParseExact(p.PlannedStartDate, days, Inv, DateTimeStyles.None, out var day) || Time(p.PlannedStartTime) is not TimeSpan st || Time(p.PlannedEndTime) is not TimeSpan et)
            throw new ApiError(109, "Enter a valid date, start time and end time.");
        var endDay = DateTime.TryParseExact(p.PlannedEndDate, days, Inv, DateTimeStyles.None, out var e) ? e : day;
        DateTime start = day + st, end = endDay + et;
        if (end <= start) throw new ApiError(109, "The end time must be after the start time.");
        if ((end - start).TotalHours > 24) throw new ApiError(109, "A schedule cannot be longer than 24 hours.");
        if (day < S.FirstDay || day > S.LastDay) throw new ApiError(109, $"The schedule date must be between {D(S.FirstDay)} and {D(S.LastDay)}.");
        var clash = S.Schedules.FirstOrDefault(x => x.CaregiverNo == c.UserNo && x.PlannedStart < end && start < x.PlannedEnd);
        if (clash != null)
            throw new ApiError(109, $"The schedule overlaps your schedule with {S.Client(clash.ClientNo).Name} on {D(clash.Date)} ({clash.Start} - {clash.End}).");
        var x = new Schedule
        {
            ScheduleNo = S.Schedules.Max(s => s.ScheduleNo) + 1, CaregiverNo = c.UserNo, ClientNo = cl.ClientNo, Date = day,
            DayOffset = (day - DateTime.Today).Days, Start = T(start), End = T(end), JobType = job.JobCode
        };
        S.NewTasks(x);
        return x;
    }
}
