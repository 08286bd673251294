// Stand-in for the agency's web API (stubs/Server): the visit - check-in/out rules and everything recorded during it.
using System.Xml;
using System.Xml.Linq;
using DraveTo.Core.Models.JSON;
using Newtonsoft.Json.Linq;
using static DraveTo.Server.State;

namespace DraveTo.Server;

public partial class Api
{
    static string Done(bool done) => done ? "Done" : "";
    static readonly string[] VitalCodes = { "", "Pulse", "Blood Pressure", "Temperature", "Blood Glucose", "Weight", "Pulse Oximetry" };

    IEnumerable<JAideTask> OpenTasks(Schedule x) => x.Tasks.Where(t => t.TaskMandatory && t.TaskStatus == 0);
    static bool Answered(Dictionary<int, Answer> a, List<Question> q) => q.All(k => a.ContainsKey(k.Id));
    bool ScreeningPassed(Schedule x) => S.CovidQuestions.All(q => x.Covid.TryGetValue(q.Id, out var a) && a.Actual == q.Expected);
    bool PocAcked(Schedule x, Client cl) => S.PocAcks.Any(a => a.ClientNo == cl.ClientNo && a.Version == cl.PocVersion && a.UserNo == x.CaregiverNo);

    static bool AllVitals(Schedule x, Client cl)
    {
        var v = x.Vitals ?? new JGetVitalResponse();
        string[] values = { "", v.PulseValue, v.BpValue, v.TemperatureValue, v.BloodGulcoseValue, v.Weightvalue, v.O2SatValue };
        return (cl.VitalSigns ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries)
            .All(k => int.TryParse(k, out var i) && i > 0 && i < values.Length && !string.IsNullOrWhiteSpace(values[i]));
    }

    // What the company config makes mandatory and the visit still lacks.
    List<string> Missing(Schedule x)
    {
        var cl = S.Client(x.ClientNo);
        var m = new List<string>();
        void Need(bool rule, bool done, string what) { if (rule && !done) m.Add(what); }
        if (Cfg.AideTaskInclude && Cfg.AideTaskMandatory && cl.PocType)
        {
            var open = OpenTasks(x).Select(t => t.TaskName).ToList();
            if (open.Count > 0) m.Add("mandatory tasks not done (" + string.Join(", ", open) + ")");
            else Need(true, x.TasksSaved, "Daily Activity");
        }
        Need(Cfg.ADLIADLInclude && Cfg.ADLIADLMandatory && cl.IncludeAdlIadl, x.Adl.Count > 0, "ADL - IADL");
        Need(Cfg.ClientSignInclude && Cfg.ClientSignMandatory, x.ClientSign != null, "Client Signature");
        Need(Cfg.CaregiverSignInclude && Cfg.CaregiverSignMandatory, x.CaregiverSign != null, "Caregiver Signature");
        Need(Cfg.CaregiverAckInclde && Cfg.CaregiverAckMandatory, x.CaregiverAck != null, "Acknowledgement");
        Need(Cfg.ShiftNoteInclude && Cfg.ShiftNoteMandatory, !string.IsNullOrWhiteSpace(x.ShiftNote), "Shift Note");
        Need(Cfg.CanEditMileage && Cfg.CanMileageMandatory, x.Mileage != null || x.MileageReimbursed, "Mileage");
        Need(Cfg.DestinationInclude && Cfg.DestinationMandatory, !string.IsNullOrWhiteSpace(x.Destination), "Destination");
        Need(Cfg.VitalInclude && Cfg.VitalsMandatory && !string.IsNullOrEmpty(cl.VitalSigns), AllVitals(x, cl), "Vitals");
        Need(Cfg.PocAckInclude && Cfg.PocAckmandatory, PocAcked(x, cl), "POC Acknowledgement");
        Need(Cfg.SurveryQuestionInclude && Cfg.SurveyQuestionMandatory && cl.SurveyEnabled, Answered(x.Survey, S.SurveyQuestions), "Survey Question");
        Need(Cfg.COVIDQuestionInclude && Cfg.COVIDQuestionMandatory, Answered(x.Covid, S.CovidQuestions), "Screening Questions");
        Need(Cfg.VoiceRecordingInclude && Cfg.VoiceRecordingMandatory, x.Voice != null, "Voice recording");
        Need(Cfg.PatientIdentificationInclude && Cfg.PatientIdentificationMandatory, x.PatientIds?.Count > 0, "Patient Identification");
        return m;
    }

    // (MessageCode, MessageDesc) of the first rule the check-in/out breaks, or null.
    (int, string)? Problem(Schedule x, bool checkIn)
    {
        if (!Cfg.CanCheckInOut) return (1, "Your agency does not allow check-in and check-out from the app.");
        if (x.Approved) return (1, "Schedule has already been approved. You are not able to make changes.");
        if (checkIn)
        {
            if (x.CheckIn != null) return (1, $"You have already checked in to this schedule at {T(x.CheckIn.Value)}.");
            if (x.Date != DateTime.Today) return (1, $"Check-in is allowed only on the day of the schedule ({D(x.Date)}).");
            var busy = S.Schedules.FirstOrDefault(o => o != x && o.CaregiverNo == x.CaregiverNo && o.Status == 1);
            if (busy != null) return (1, $"You are still checked in to the schedule of {S.Client(busy.ClientNo).Name} ({busy.Start} - {busy.End}). Check out of it first.");
            if (Cfg.COVIDQuestionInclude && Cfg.COVIDQuestionMandatory && !ScreeningPassed(x))
                return (2, "You have either not answered all the Screening questions or selected unexpected answers.");
            return null;
        }
        if (x.CheckIn == null) return (1, "You have not checked in to this schedule.");
        if (x.CheckOut != null) return (1, $"You have already checked out of this schedule at {T(x.CheckOut.Value)}.");
        var missing = Missing(x);
        return missing.Count > 0 ? (2, "Please complete before check-out: " + string.Join(", ", missing) + ".") : null;
    }

    // Distance rule of the company config, for a position the app sends with ActionType 1.
    string TooFar(Schedule x, string lat, string lon)
    {
        if (!Cfg.EnforceMaxDistanceVerification || Cfg.MaxDistanceLimit <= 0 || x.SkipLocation || Cfg.SkipLocationVerfication) return null;
        if (!double.TryParse(lat, Inv, out var la) || !double.TryParse(lon, Inv, out var lo) || la == 0 && lo == 0) return null;
        var cl = S.Client(x.ClientNo);
        var near = cl.Addresses.Select(a => (a.ClientLatitude, a.ClientLongitude)).Append((cl.Info.ClientLatitude, cl.Info.ClientLongitude))
            .Where(a => double.TryParse(a.Item1, Inv, out _) && double.TryParse(a.Item2, Inv, out _))
            .Select(a => Meters(la, lo, double.Parse(a.Item1, Inv), double.Parse(a.Item2, Inv))).DefaultIfEmpty(0).Min();
        return near > Cfg.MaxDistanceLimit
            ? $"You are {Math.Round(near)} meters away from the client's location. Allowed range is {Cfg.MaxDistanceLimit} meters as per your agency rules." : null;
    }

    static double Meters(double lat1, double lon1, double lat2, double lon2)
    {
        static double R(double d) => d * Math.PI / 180;
        double dLat = R(lat2 - lat1), dLon = R(lon2 - lon1);
        var a = Math.Pow(Math.Sin(dLat / 2), 2) + Math.Cos(R(lat1)) * Math.Cos(R(lat2)) * Math.Pow(Math.Sin(dLon / 2), 2);
        return 6371000 * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
    }

    // ActionType 0 only validates; ActionType 1 validates again and records the time and position.
    JSchedulesUpdateResponse CheckInOut(JScheduleUpdateParams p, bool checkIn)
    {
        var x = Visit(p, p.ScheduleId);
        var r = new JSchedulesUpdateResponse { ScheduleId = x.ScheduleNo };
        var problem = Problem(x, checkIn);
        if (problem == null && p.ActionType == 1 && TooFar(x, p.Latitude, p.Longitude) is string far) problem = (3, far);
        if (problem is (int code, string desc))
        {
            (r.MessageCode, r.MessageDesc, r.Error.ResponseCode, r.Error.Message) = (code, desc, 110, desc);
            return r;
        }
        if (p.ActionType != 1) return r;
        var now = DateTime.Now;
        now = now.AddTicks(-(now.Ticks % TimeSpan.TicksPerMinute));
        if (checkIn) (x.CheckIn, x.InLat, x.InLong, x.Status) = (now, p.Latitude, p.Longitude, 1);
        else (x.CheckOut, x.OutLat, x.OutLong, x.Status) = (now, p.Latitude, p.Longitude, 2);
        r.TaskPerformedTime = Stamp(now);
        return r;
    }

    public JSchedulesUpdateResponse UpdateCheckInAsync(JScheduleUpdateParams p) => CheckInOut(p, true);
    public JSchedulesUpdateResponse UpdateCheckOutAsync(JScheduleUpdateParams p) => CheckInOut(p, false);

    public JAideTaskResponse GetAideTaskAsync(JAideTaskParam p)
    {
        var x = Visit(p, p.ScheduleId);
        return new JAideTaskResponse { AideTask = x.Tasks.OrderBy(t => t.TaskSortOrder).ToList(), IsTaskDone = x.Tasks.All(t => t.TaskStatus != 0) };
    }

    public JBaseResponse UpdateAideTaskAsync(JSaveAideTaskParam p)
    {
        var x = Visit(p, p.ScheduleNo, true);
        foreach (var t in p.AideTaskList ?? new())
        {
            var mine = x.Tasks.FirstOrDefault(k => k.TaskNo == t.TaskNo) ?? throw new ApiError(108, $"Task {t.TaskName} is not part of this schedule.");
            if (t.TaskStatus < 0 || t.TaskStatus > 2) throw new ApiError(109, $"Unknown status for task {mine.TaskName}.");
            var reason = Cfg.TaskDeclinedReasonMandatory && t.TaskStatus == 2 || Cfg.TaskNotDoneMandatory && t.TaskStatus == 0 && p.IsTaskCompleted;
            if (reason && string.IsNullOrWhiteSpace(t.TaskDeclineReason ?? p.TaskDeclinedReason))
                throw new ApiError(109, $"Enter the reason for task {mine.TaskName}.");
        }
        foreach (var t in p.AideTaskList ?? new())
        {
            var mine = x.Tasks.First(k => k.TaskNo == t.TaskNo);
            (mine.TaskStatus, mine.IsTaskDone, mine.TaskDeclineReason) = (t.TaskStatus, t.TaskStatus == 1, t.TaskDeclineReason);
        }
        x.TasksSaved = true;
        x.TaskReason = p.TaskDeclinedReason ?? x.Tasks.Select(t => t.TaskDeclineReason).FirstOrDefault(r => !string.IsNullOrWhiteSpace(r));
        return new JBaseResponse();
    }

    public JBaseResponse UpdateMileageDestination(JSaveMileageDestinationParam p)
    {
        var x = Visit(p, p.ScheduleNo, true);
        if (p.Mileage < 0) throw new ApiError(109, "Mileage cannot be negative.");
        (x.Mileage, x.Destination, x.MileageReimbursed) = (p.Mileage, p.DestinationDesc, p.IsMileageReimbursed);
        return new JBaseResponse();
    }

    public JSignatureResponse GetSignatureAsync(JSignatureParam p)
    {
        var x = Visit(p, p.ScheduleNo);
        var s = p.IsClientSign ? x.ClientSign : x.CaregiverSign;
        return new JSignatureResponse { Signature = s?.Image, SignatureDateTime = Stamp(s?.At), IsCaregiverAck = x.CaregiverAck ?? false };
    }

    public JBaseResponse SaveSignatureAsync(JSignatureParam p)
    {
        var x = Visit(p, p.ScheduleNo, true);
        if (string.IsNullOrWhiteSpace(p.Signature)) throw new ApiError(109, "The signature is empty.");
        var s = new Sig { Image = p.Signature, Lat = p.SignatureLatitude, Long = p.SignatureLongitude, At = DateTime.Now };
        if (p.IsClientSign) x.ClientSign = s; else x.CaregiverSign = s;
        return new JBaseResponse();
    }

    public JBaseResponse SaveCaregiverAcknowledgement(JCaregiverAckParam p)
    {
        Visit(p, p.ScheduleNo, true).CaregiverAck = p.IsCaregiverSignACK;
        return new JBaseResponse();
    }

    public JShiftNoteResponse GetShiftNote(JscheduleDetailsInfoParam p) => new() { ShiftNote = Visit(p, p.ScheduleId).ShiftNote };

    public JBaseResponse UpdateShiftNoteAsync(JSaveShiftNoteParam p)
    {
        var x = Visit(p, p.ScheduleNo, true);
        if (string.IsNullOrWhiteSpace(p.ShiftNote)) throw new ApiError(109, "The shift note is empty.");
        x.ShiftNote = p.ShiftNote;
        return new JBaseResponse();
    }

    public JBreakTimeResponse GetBreakTime(JGetBreakTimeParam p)
    {
        var x = Visit(p, p.ScheduleNo);
        return new JBreakTimeResponse
        {
            IsScheduleApproved = (byte)(x.Approved ? 1 : 0),
            ListBreakTime = x.BreakStart == null ? new() : new() { new JBreakTime { ScheduleNo = x.ScheduleNo, BreakStartTime = x.BreakStart, BreakEndTime = x.BreakEnd } }
        };
    }

    // BreakTimeType 1 starts the break now, 2 ends it now, 3 sets both times.
    public JBaseResponse UpdateBreakTime(JSaveBreakTimeParam p)
    {
        var x = Visit(p, p.ScheduleNo, true);
        if (!Cfg.BreakTimeInclude) throw new ApiError(109, "Break time is not enabled for your agency.");
        if (x.CheckIn == null) throw new ApiError(109, "Check in before recording break time.");
        if (p.BreakTimeType is 1 or 2 && x.CheckOut != null) throw new ApiError(109, "You have already checked out of this schedule.");
        var now = T(DateTime.Now);
        switch (p.BreakTimeType)
        {
            case 1 when x.BreakStart != null: throw new ApiError(109, "The break has already started.");
            case 1: x.BreakStart = now; x.BreakEnd = null; break;
            case 2 when x.BreakStart == null || x.BreakEnd != null: throw new ApiError(109, "Start a break first.");
            case 2: x.BreakEnd = now; break;
            case 3:
                if (Time(p.BreakStartTime) is not TimeSpan s || Time(p.BreakEndTime) is not TimeSpan e) throw new ApiError(109, "Enter valid break times.");
                if (e < s) throw new ApiError(109, "Break end time must be greater than start time.");
                (x.BreakStart, x.BreakEnd) = (T(DateTime.Today + s), T(DateTime.Today + e));
                break;
            default: throw new ApiError(109, "Unknown break time type.");
        }
        return new JBaseResponse();
    }

    public JBaseResponse DeleteBreakTime(JGetBreakTimeParam p)
    {
        var x = Visit(p, p.ScheduleNo, true);
        if (x.BreakStart == null) throw new ApiError(108, "No break time is recorded for this schedule.");
        (x.BreakStart, x.BreakEnd) = (null, null);
        return new JBaseResponse();
    }

    public JADLIADLResponse GetAdlIadlsDetails(JGetADLIADLParam p)
    {
        var x = Visit(p, p.ScheduleNo);
        return new JADLIADLResponse
        {
            AdlIadlList = S.AdlIadl.Select(q =>
            {
                var a = x.Adl.FirstOrDefault(k => k.AdlIadlIndexId == q.AdlIadlIndexId);
                return new JAdlIadl
                {
                    SectionID = q.SectionID, SectionName = q.SectionName, AdlIadlIndexId = q.AdlIadlIndexId, QuestionDesc = q.QuestionDesc,
                    IsDescriptionRequired = q.IsDescriptionRequired, Score = q.Score, AdlIadlValue = a?.AdlIadlValue ?? 0, Comments = a?.Comments
                };
            }).ToList()
        };
    }

    // Values: 1 yes, 2 no, 3 not applicable; the post holds every answered item.
    public JBaseResponse SaveAdlIadlsItems(JSaveADLIADLParam p)
    {
        var x = Visit(p, p.ScheduleNo, true);
        var list = p.Adl_iadl_list ?? new();
        foreach (var a in list)
        {
            if (!S.AdlIadl.Any(q => q.AdlIadlIndexId == a.AdlIadlIndexId)) throw new ApiError(108, $"Unknown ADL/IADL item {a.AdlIadlIndexId}.");
            if (a.AdlIadlValue is < 1 or > 3) throw new ApiError(109, $"Choose Yes, No or NA for {a.QuestionDesc}.");
        }
        x.Adl = list;
        return new JBaseResponse();
    }

    static Dictionary<int, Answer> Answers(string xml)
    {
        try
        {
            return XDocument.Parse(xml ?? "").Descendants().Where(e => Leaf(e, "QusetionID", "QuestionID") != null).ToDictionary(
                e => int.Parse(Leaf(e, "QusetionID", "QuestionID")),
                e =>
                {
                    var actual = bool.TryParse(Leaf(e, "ActualInput", "ActualAnswer"), out var b) && b;
                    return new Answer { Actual = actual, Text = Leaf(e, "AnswerText", "ANswer", "Answer") ?? (actual ? "Yes" : "No"), Reason = Leaf(e, "Reason") };
                });
        }
        catch (Exception e) when (e is XmlException or FormatException or ArgumentException) { throw new ApiError(109, "The answers could not be read."); }
    }

    static string Leaf(XElement e, params string[] names) =>
        e.Elements().FirstOrDefault(c => !c.HasElements && names.Contains(c.Name.LocalName, StringComparer.OrdinalIgnoreCase))?.Value;

    void Store(Dictionary<int, Answer> into, List<Question> questions, string xml)
    {
        var posted = Answers(xml);
        if (posted.Count == 0) throw new ApiError(109, "No answers were posted.");
        var bad = posted.Keys.Where(k => questions.All(q => q.Id != k)).ToList();
        if (bad.Count > 0) throw new ApiError(108, $"Unknown question {bad[0]}.");
        foreach (var (k, v) in posted) into[k] = v;
    }

    static List<T> Questions<T>(List<Question> q, Dictionary<int, Answer> a, int scheduleNo) => q.Select((k, i) =>
    {
        a.TryGetValue(k.Id, out var ans);
        return JObject.FromObject(new
        {
            QuestionID = k.Id, Question = k.Text, QuestionOrder = i + 1, ExpectedAnswer = k.Expected, ScheduleNo = scheduleNo,
            ANswer = ans?.Text, ActualAnswer = ans?.Actual ?? false, ans?.Reason
        }).ToObject<T>();
    }).ToList();

    public JCOVIDQuestionResponse GetCOVIDQuestion(JCOVIDQuestionParam p)
    {
        var x = Visit(p, p.ScheduleNo);
        return new JCOVIDQuestionResponse { COVIDQuestionList = Questions<JCOVIDQuestion>(S.CovidQuestions, x.Covid, x.ScheduleNo) };
    }

    public JUpdateCOVIDQuestionResponse UpdateCOIVDQuestion(JUpdateCOVIDQuestionParam p)
    {
        var x = Visit(p, p.ScheduleNo, true);
        Store(x.Covid, S.CovidQuestions, p.FormData?.XML_DATA);
        var failed = S.CovidQuestions.Any(q => x.Covid.TryGetValue(q.Id, out var a) && a.Actual != q.Expected);
        return new JUpdateCOVIDQuestionResponse { MessageCode = failed ? 1 : 0, MessageDesc = failed ? Cfg.COVIDScreeningMSG : null };
    }

    public JSurveyQuestionResponse GetSurveyQuestion(JSurveyQuestionParam p)
    {
        var x = Visit(p, p.ScheduleNo);
        var on = S.Client(x.ClientNo).SurveyEnabled;
        return new JSurveyQuestionResponse { SurveyQuestionList = on ? Questions<JSurveyQuestion>(S.SurveyQuestions, x.Survey, x.ScheduleNo) : new() };
    }

    public JUpdateSurevyQuestionResponse UpdateSurveyQuestion(JUpdateSurevyQuestionParam p)
    {
        var x = Visit(p, p.ScheduleNo, true);
        if (!S.Client(x.ClientNo).SurveyEnabled) throw new ApiError(109, "Survey questions are not enabled for this client.");
        Store(x.Survey, S.SurveyQuestions, p.FormData?.XML_DATA);
        return new JUpdateSurevyQuestionResponse();
    }

    public JPatientIdentifierResponse GetPatientIdentifierList(JPatientIdentifierParam p)
    {
        var x = Visit(p, p.ScheduleNo);
        return new JPatientIdentifierResponse
        {
            PatientIdentifierList = S.PatientIdentifiers.Select(n => new PatientIdentifier { PatientidentifierName = n, Status = x.PatientIds?.Contains(n) == true }).ToList()
        };
    }

    // PatientIdentifier: the selected names, comma separated.
    public JUpdatepatientIdentifierresponse UpdatePatientIdentifierList(JUpdatepatientIdentifierParam p)
    {
        var x = Visit(p, p.ScheduleId, true);
        var names = (p.PatientIdentifier ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).Distinct().ToList();
        if (names.FirstOrDefault(n => !S.PatientIdentifiers.Contains(n)) is string bad) throw new ApiError(108, $"Unknown patient identifier {bad}.");
        if (names.Count == 0 && Cfg.PatientIdentificationMandatory) throw new ApiError(109, "Select at least one patient identifier.");
        x.PatientIds = names;
        return new JUpdatepatientIdentifierresponse();
    }

    public JUpdateVoiceRecordingresponse SaveVoiceRecording(JUpdateVoiceRecordingParam p)
    {
        var x = Visit(p, p.ScheduleId, true);
        try { x.Voice = Convert.FromBase64String(p.AudioFile ?? ""); }
        catch (FormatException) { throw new ApiError(109, "The recording could not be read."); }
        if (x.Voice.Length == 0) { x.Voice = null; throw new ApiError(109, "The recording is empty."); }
        return new JUpdateVoiceRecordingresponse();
    }

    public JVoiceRecordingResponse GetRecordedVoice(JVoiceRecodingParam p) => new() { AudioFile = Visit(p, p.ScheduleNO).Voice };

    public JGetVitalResponse GetVitalSign(JGetVitalParam p)
    {
        var x = Visit(p, p.ScheduleNo);
        var v = x.Vitals ?? new JGetVitalResponse();
        return new JGetVitalResponse
        {
            ScheduleNo = x.ScheduleNo, ClientNo = x.ClientNo, TemperatureValue = v.TemperatureValue, BpValue = v.BpValue, PulseValue = v.PulseValue,
            O2SatValue = v.O2SatValue, Weightvalue = v.Weightvalue, BloodGulcoseValue = v.BloodGulcoseValue, AddedOn = v.AddedOn
        };
    }

    // FormData.XML_DATA: any root with leaf elements ScheduleNo and the JGetVitalResponse value names
    // (or Temperature, Pulse, BloodPressureSYS + BloodPressureDIA, O2Sat, Weight, Gulcose); only the values given are replaced.
    public JVitalResponse SaveVitals(JVitalsParam p)
    {
        Dictionary<string, string> f;
        try
        {
            f = XDocument.Parse(p.FormData?.XML_DATA ?? "").Descendants().Where(e => !e.HasElements && !string.IsNullOrWhiteSpace(e.Value))
                .GroupBy(e => e.Name.LocalName.ToLowerInvariant()).ToDictionary(g => g.Key, g => g.Last().Value.Trim());
        }
        catch (XmlException) { throw new ApiError(109, "The vitals could not be read."); }
        string Get(params string[] k) => k.Select(n => f.GetValueOrDefault(n.ToLowerInvariant())).FirstOrDefault(v => v != null);
        var x = Visit(p, int.TryParse(Get("ScheduleNo", "ScheduleId", "SCHEDULE_ID"), out var no) ? no : 0, true);
        var bp = Get("BpValue") ?? (Get("BloodPressureSYS") is string sys && Get("BloodPressureDIA") is string dia ? $"{sys}/{dia}" : null);
        string[] values = { Get("TemperatureValue", "Temperature"), bp, Get("PulseValue", "Pulse"), Get("O2SatValue", "O2Sat"), Get("Weightvalue", "Weight"), Get("BloodGulcoseValue", "Gulcose", "Glucose") };
        if (values.All(v => v == null)) throw new ApiError(109, "No vital values were posted.");
        var v = x.Vitals ??= new JGetVitalResponse();
        v.TemperatureValue = values[0] ?? v.TemperatureValue; v.BpValue = values[1] ?? v.BpValue; v.PulseValue = values[2] ?? v.PulseValue;
        v.O2SatValue = values[3] ?? v.O2SatValue; v.Weightvalue = values[4] ?? v.Weightvalue; v.BloodGulcoseValue = values[5] ?? v.BloodGulcoseValue;
        v.AddedOn = DateTime.Now;
        return new JVitalResponse();
    }

    public JPocAckResponse GetPocAckDetailsAsync(JPocAckParam p)
    {
        Check(p.UserParams);
        var x = p.ScheduleNo > 0 ? Visit(p, p.ScheduleNo) : null;
        var cl = S.Client(p.ClientNo > 0 ? p.ClientNo : x?.ClientNo ?? 0);
        var user = p.UserParams.UserNo > 0 ? p.UserParams.UserNo : x?.CaregiverNo ?? 0;
        var ack = S.PocAcks.LastOrDefault(a => a.ClientNo == cl.ClientNo && a.Version == cl.PocVersion && a.UserNo == user);
        return new JPocAckResponse
        {
            ClientNo = cl.ClientNo, PocVersion = cl.PocVersion, IsNewStack = !cl.PocPdf, IsPocAcknowledged = ack.UserNo > 0, Signature = ack.Signature,
            Acknowledge_On = ack.UserNo > 0 ? Stamp(ack.At) : null,
            PocAckMessage = $"I have read the Plan of Care (version {cl.PocVersion}) of {cl.Info.FirstName} {cl.Info.LastName} and will follow it."
        };
    }

    public JBaseResponse SavePocAckDetailsAsync(JPocAckParam p)
    {
        Check(p.UserParams);
        var x = p.ScheduleNo > 0 ? Visit(p, p.ScheduleNo, true) : null;
        var cl = S.Client(p.ClientNo > 0 ? p.ClientNo : x?.ClientNo ?? 0);
        var user = S.Caregiver(p.UserParams.UserNo > 0 ? p.UserParams.UserNo : x?.CaregiverNo ?? 0).UserNo;
        var version = p.PocVersion > 0 ? p.PocVersion : cl.PocVersion;
        if (version != cl.PocVersion) throw new ApiError(109, $"The plan of care has changed; please read version {cl.PocVersion}.");
        var sig = !string.IsNullOrWhiteSpace(p.Signature) ? p.Signature : p.SignatureByteArray?.Length > 0 ? Convert.ToBase64String(p.SignatureByteArray) : null;
        if (sig == null) throw new ApiError(109, "The signature is empty.");
        S.PocAcks.Add((cl.ClientNo, version, user, p.ScheduleNo, sig, DateTime.Now));
        return new JBaseResponse();
    }
}
