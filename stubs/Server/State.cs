// Stand-in for the agency's web API (stubs/Server): the seed model (seed.json) and everything the app posts, kept in memory.
using System.Globalization;
using DraveTo.Core.Models.JSON;
using Newtonsoft.Json;

namespace DraveTo.Server;

public class ApiError(int code, string message) : Exception(message)
{
    public int Code { get; } = code;
}

public class Agency
{
    public int CompanyId;
    public string Name, Logo, Phone, Address1, Address2, City, State, Zip, CustomText, BadgeFields;
    public JCompanyConfig Config;
}

public class Caregiver
{
    public int UserNo;
    public string LoginId, Password, FirstName, LastName, Phone, Classification, Photo, BadgeIssuedOn, BadgeValidTill, CustomText;
    public bool ShowOnlyLastName, HomeWatch;
    public string FullName => $"{FirstName} {LastName}";
}

public class TaskDef { public string Id, Name; public bool Mandatory; }

public class Client
{
    public JClientInfo Info;
    public int PocVersion;
    public string Password, Photo, PocText, VitalSigns;
    public bool PocType, IncludeAdlIadl, SurveyEnabled, Cds, PocPdf; // PocPdf: the older kind, a PDF snapshot instead of the POC page
    public List<JClientAddress> Addresses = new();
    public List<TaskDef> Tasks = new();
    public List<JCDSJobType> JobTypes = new();
    public int ClientNo => Info.ClientNo;
    public string Name => $"{Info.LastName}, {Info.FirstName}";
}

public class Question { public int Id; public string Text; public bool Expected; }
public class Answer { public bool Actual; public string Text, Reason; }
public class Sig { public string Image, Lat, Long; public DateTime At; }

public class Schedule
{
    // seed
    public int ScheduleNo, CaregiverNo, ClientNo, DayOffset, Status;
    public string Start, End, JobType, Note, ActualStart, ActualEnd, ShiftNote;
    public bool Approved, SkipLocation;
    // visit
    public DateTime Date;
    public DateTime? CheckIn, CheckOut;
    public string InLat, InLong, OutLat, OutLong, TaskReason, Destination, BreakStart, BreakEnd;
    public List<JAideTask> Tasks;
    public bool TasksSaved, MileageReimbursed;
    public Sig ClientSign, CaregiverSign;
    public bool? CaregiverAck;
    public float? Mileage;
    public List<JAdlIadl> Adl = new();
    public Dictionary<int, Answer> Covid = new(), Survey = new();
    public List<string> PatientIds;
    public byte[] Voice;
    public JGetVitalResponse Vitals;

    public DateTime PlannedStart => State.At(Date, Start);
    public DateTime PlannedEnd { get { var e = State.At(Date, End); return e <= PlannedStart ? e.AddDays(1) : e; } }
}

public class OpenShift { public int ScheduleId, ClientNo, DayOffset; public string Start, End, JobType; }

public class Message
{
    public int Index, MessageId, UserNo, Type = 1, DayOffset;
    public string Title, Content, From, Time;
    public bool Read;
    public DateTime At;
}

public class AppUpdate { public string LatestVersion, Message; public bool Mandatory; public int WarningCounter; }

public class Device { public Guid Token; public int UserNo, ClientNo; public bool Superseded; }
public class Access { public int UserNo, ClientNo; }

public class State
{
    public const string DateFmt = "MM/dd/yyyy", TimeFmt = "hh:mm tt", StampFmt = "MM/dd/yyyy hh:mm tt";
    public static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

    // seed
    public Agency Agency;
    public List<Caregiver> Caregivers = new();
    public List<Client> Clients = new();
    public List<Schedule> Schedules = new();
    public List<JAdlIadl> AdlIadl = new();
    public List<Question> CovidQuestions = new(), SurveyQuestions = new();
    public List<string> PatientIdentifiers = new();
    public List<Message> Messages = new();
    public List<OpenShift> OpenShifts = new();
    public AppUpdate AppUpdate;

    // posted
    public List<Device> Devices = new();
    public Dictionary<string, Access> AccessTokens = new();
    public Dictionary<int, string> NotificationTokens = new();
    public HashSet<(int UserNo, int ScheduleId)> Interested = new();
    public List<(int ClientNo, int Version, int UserNo, int ScheduleNo, string Signature, DateTime At)> PocAcks = new();
    public List<(int ScheduleNo, JClientPhoto Photo)> Photos = new();
    public List<JErrorReport> ErrorLogs = new();
    public List<(string UserID, int CompanyId, DateTime At)> LogoutAudits = new();

    public static State Load(string path)
    {
        var s = JsonConvert.DeserializeObject<State>(File.ReadAllText(path));
        var today = DateTime.Today;
        foreach (var m in s.Messages) m.At = At(today.AddDays(m.DayOffset), m.Time ?? "09:00 AM");
        foreach (var x in s.Schedules)
        {
            x.Date = today.AddDays(x.DayOffset);
            if (x.ActualStart != null) x.CheckIn = At(x.Date, x.ActualStart);
            if (x.ActualEnd != null) x.CheckOut = At(x.Date, x.ActualEnd);
            x.Start = T(At(today, x.Start));
            x.End = T(At(today, x.End));
            s.NewTasks(x, x.Status == 2 ? 1 : 0);
            x.TasksSaved = x.Status == 2;
        }
        foreach (var c in s.Clients)
        {
            c.Info.ClientPoc = (byte)(c.PocType ? 1 : 0);
            c.Addresses.ForEach(a => a.ClientNo = c.ClientNo);
        }
        s.Agency.Config.CompanyId = s.Agency.CompanyId;
        s.Agency.Config.CompanyName = s.Agency.Name;
        s.Agency.Config.PatientIdentifier = string.Join(",", s.PatientIdentifiers);
        return s;
    }

    public JCompanyConfig Config => Agency.Config;
    public void NewTasks(Schedule x, int status = 0) => x.Tasks ??= Client(x.ClientNo).Tasks.Select((t, i) => new JAideTask
    {
        TaskNo = x.ScheduleNo * 100 + i + 1, TaskId = t.Id, TaskName = t.Name, TaskMandatory = t.Mandatory,
        TaskSortOrder = i + 1, TaskStatus = status, IsTaskDone = status == 1
    }).ToList();
    public static DateTime At(DateTime day, string time) => day.Date + DateTime.Parse(time, Inv).TimeOfDay;
    public static string D(DateTime d) => d.ToString(DateFmt, Inv);
    public static string T(DateTime d) => d.ToString(TimeFmt, Inv);
    public static string Stamp(DateTime? d) => d?.ToString(StampFmt, Inv);
    public static TimeSpan? Time(string s) => DateTime.TryParse(s, Inv, DateTimeStyles.NoCurrentDateDefault, out var d) ? d.TimeOfDay : null;
    public DateTime FirstDay => DateTime.Today.AddDays(-Config.PastDaySchedule);
    public DateTime LastDay => DateTime.Today.AddDays(Config.FutureDaySchedule);

    public Caregiver Caregiver(int userNo) => Caregivers.FirstOrDefault(c => c.UserNo == userNo) ?? throw new ApiError(108, "Caregiver not found.");
    public Client Client(int clientNo) => Clients.FirstOrDefault(c => c.ClientNo == clientNo) ?? throw new ApiError(108, "Client not found.");
    public IEnumerable<Client> ClientsOf(int userNo) =>
        Clients.Where(c => Schedules.Any(x => x.ClientNo == c.ClientNo && x.CaregiverNo == userNo));
}
