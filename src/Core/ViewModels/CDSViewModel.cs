/*
 * Backs a form that creates a new schedule for a client. It loads clients and their job types,
 * holds the chosen client, job type, dates and times, checks them locally, asks the service to
 * validate authorization, and then creates the schedule. The date and time getters supply defaults
 * when nothing is set: today's UTC date, the current local time, and a time 30 minutes later, with
 * the end date derived from the two times. ValidatingNewCDSSchedule and CreateNewCDSSchedule build
 * the same request from this state. Every service call sets IsBusy and LoadingMessage and clears
 * them on both success and failure.
 */
using DraveTo.Core.Models.DataModels;
using DraveTo.Core.Models.JSON;
using DraveTo.Core.Services;
using DraveTo.Core.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace DraveTo.Core.ViewModels
{
    public class CDSViewModel : BaseViewModel
    {


        #region Fields
        /// <summary>
        /// Null in these fields means "not chosen"; the property getters replace it with a default
        /// instead of returning null.
        /// </summary>
        private DateTime? _START_Date = null;
        private DateTime? _END_DATE = null;

        private TimeSpan? _START_Time = null;
        private TimeSpan? _End_Time = null;
        private int _ClientNo = 0;
        private string _ClientName;
        private string _JobCode = "";
        private List<string> _ClientNameList;
        private bool _enableJobType = false;
        public bool IsClientSchdlPage { get; set; } = false;

        #endregion

        private readonly ICDSService _CdsService = null;
        private readonly IDraveToService _DraveToService = null;

        public CDSViewModel(ICDSService cDSService, IDraveToService draveToService, INativeService nativeService, IConfigurationService configurationService, ILogService logServie) : base(nativeService, logServie, configurationService)
        {
            _CdsService = cDSService;
            _DraveToService = draveToService;
        }

        public List<SchedueleItem> schedueleItems { get; set; }
        /// <summary>
        /// Reads always yield a value: the stored date, or today's UTC date when unset.
        /// </summary>
        public DateTime? START_DATE
        {
            get
            {
                if (_START_Date.HasValue)
                    return _START_Date;
                else
                    return DateTime.UtcNow.Date;
            }
            set
            {
                _START_Date = value;
                OnPropertyChanged("START_DATE");
            }
        }
        public DateTime? END_DATE
        {
            get
            {
                // The end date is derived from the times, not from the stored value. When the end
                // time is not after the start time, the range is taken to cross midnight. Example:
                // start 22:00 (1320 min) and end 06:00 (360 min) give 360 <= 1320, so the end date
                // is the start date plus one day. Equal times, such as 09:00 and 09:00, also roll
                // to the next day.
                if (End_Time.Value.TotalMinutes <= Start_Time.Value.TotalMinutes)
                {
                    _END_DATE = START_DATE.Value.AddDays(1);
                    return _END_DATE;
                }
                else
                    return START_DATE;
            }
            set
            {
                _END_DATE = value;
                OnPropertyChanged("END_DATE");
            }
        }
        public TimeSpan? Start_Time
        {
            get
            {
                // A negative stored span counts as unset, and the getter falls back to the current
                // local time of day.
                if (_START_Time.HasValue && _START_Time.Value.TotalSeconds >= 0)
                    return _START_Time;
                else
                    return DateTime.Now.TimeOfDay;
            }
            set
            {
                _START_Time = value;
                OnPropertyChanged("Start_Time");
            }
        }
        public TimeSpan? End_Time
        {
            get
            {
                // The default end time is 30 minutes after now. Near midnight it wraps: at 23:45
                // it gives 00:15, which is not after the start time, so END_DATE moves to the next
                // day.
                if (_End_Time.HasValue && _End_Time.Value.TotalSeconds >= 0)
                    return _End_Time;
                else
                    return (DateTime.Now.AddMinutes(30)).TimeOfDay;
            }
            set
            {
                _End_Time = value;

                OnPropertyChanged("End_Time");
            }
        }
        public int ClientNo
        {
            get
            {
                return _ClientNo;
            }
            set
            {
                _ClientNo = value;
                OnPropertyChanged("ClientNo");
            }
        }
        public string ClientName
        {
            get
            {
                return _ClientName;
            }
            set
            {
                _ClientName = value;
                OnPropertyChanged("ClientName");
            }
        }
        public string JobCode
        {
            get
            {
                // Returns a prompt string when no code is set, so a bound label shows it. The
                // field itself stays empty.
                if (string.IsNullOrWhiteSpace(_JobCode))
                    return "Select Job type";
                else
                    return _JobCode;
            }
            set
            {
                _JobCode = value;
                OnPropertyChanged("JobCode");
            }
        }
        public int AgentNo { get; set; }

        public int JobType { get; set; }

        public List<JCDSClient> CDSClientList { get; set; }
        public List<JCDSJobType> CDSJobTypeList { get; set; }
        public List<string> ClientNameList
        {
            get
            {
                return _ClientNameList;
            }
            set
            {
                _ClientNameList = value;
                OnPropertyChanged("ClientNameList");
            }
        }

        public int NewCDSScheuduleNo { get; set; }
        public List<string> JobTypeList { get; set; }
        public List<JObTypeItem> ClientJobTypeList { get; set; }
        public IEnumerable<string> PayerList { get; set; }
        public bool EnableJObType
        {
            get
            {
                return _enableJobType;
            }
            set
            {
                _enableJobType = value;
                OnPropertyChanged("EnableJObType");
            }
        }
        /// <summary>
        /// True when no job types were loaded. ClientJobTypeList must already be set, which
        /// GetCDSJobTypeList does before it checks the response.
        /// </summary>
        public bool JobListDesc
        {
            get
            {
                if (ClientJobTypeList.Count == 0)
                    return true;
                else
                    return false;
            }

        }

        public async Task<bool> GetCDSClientList()
        {
            try
            {
                JCDSClientParam param = new JCDSClientParam();

                IsBusy = true;
                LoadingMessage = "Loading ...";

                var user = await GetUserParameters();

                param.UserParams.CompanyId = user.CompanyId;
                // In client-centric mode the user number sent is the registered client caregiver
                // id from settings instead of the user's own number. The other requests in this
                // class make the same choice.
                param.UserParams.UserNo = Settings.Current.IS_CLIENT_CENTRIC() ? Settings.Current.REG_CLIENT_CG_ID : user.UserNo;

                var Clientlist = await _DraveToService.GetCDSClientList(param);

                // An empty result leaves any earlier CDSClientList and ClientNameList as they
                // were.
                if (Clientlist.CDSClientList.Count > 0)
                {
                    CDSClientList = Clientlist.CDSClientList;
                    OnPropertyChanged("CDSClientList");

                    // Fills the backing field directly and raises one change notification after
                    // the loop instead of one per name.
                    _ClientNameList = new List<string>();
                    foreach (var item in CDSClientList)
                    {
                        _ClientNameList.Add(item.ClientName);
                    }
                    OnPropertyChanged("ClientNameList");
                }
                LoadingMessage = "";
                IsBusy = false;
                return true;
            }

            catch (Exception)
            {
                LoadingMessage = "";
                IsBusy = false;
                // Any failure clears the busy state and returns false without touching the lists.
                return false;
            }
        }

        public async Task<bool> GetCDSJobTypeList(int clientId)
        {
            try
            {
                JCDSJobTypeParam param = new JCDSJobTypeParam();

                IsBusy = true;
                LoadingMessage = "Loading ...";

                var user = await GetUserParameters();

                param.UserParams.CompanyId = user.CompanyId;
                param.UserParams.UserNo = Settings.Current.IS_CLIENT_CENTRIC() ? Settings.Current.REG_CLIENT_CG_ID : user.UserNo;
                param.ClientId = clientId;

                var response = await _DraveToService.GetCDSJobTypeList(param);

                // Reset before the response is checked, so an empty response leaves an empty list
                // and JobListDesc reads true.
                ClientJobTypeList = new List<JObTypeItem>();
                if (response.CDSJobTypeList.Count > 0)
                {
                    CDSJobTypeList = response.CDSJobTypeList;
                    OnPropertyChanged("CDSJobTypeList");

                    // Distinct payer names, as a LINQ query that runs each time PayerList is
                    // enumerated.
                    PayerList = CDSJobTypeList.Select(x => x.PayerName).Distinct();

                    JobTypeList = new List<string>();
                    ClientJobTypeList = new List<JObTypeItem>();
                    foreach (var item in CDSJobTypeList)
                    {
                        if (ClientJobTypeList == null)
                            ClientJobTypeList = new List<JObTypeItem>();

                        // found header
                        var header = ClientJobTypeList.Find(x => x.HeaderName == item.PayerName);
                        // Only header entries have HeaderName set, so this finds whether the
                        // payer's header has been added yet. A payer seen for the first time gets
                        // a header and then its job. Later jobs for the same payer are appended at
                        // the end, not beside their header. Example: payers A, B, A give [header
                        // A, A job 1, header B, B job 1, A job 2].
                        if (header != null)
                        {
                            // only add current child
                            ClientJobTypeList.Add(new JObTypeItem
                            {
                                JobCode = item.JobCode,
                                GroupType = item.PayerName,
                                IsHeader = false,
                                JobType = item.JobType
                            });
                        }
                        else
                        {
                            // not found, i have to add header also into it
                            ClientJobTypeList.Add(new JObTypeItem
                            {
                                HeaderName = item.PayerName,
                                IsHeader = true
                            });
                            ClientJobTypeList.Add(new JObTypeItem
                            {
                                JobCode = item.JobCode,
                                GroupType = item.PayerName,
                                IsHeader = false,
                                JobType = item.JobType
                            });
                        }
                    }

                    OnPropertyChanged("ClientJobTypeList");
                }

                LoadingMessage = "";
                IsBusy = false;

                return true;
            }

            catch (Exception)
            {
                LoadingMessage = "";
                IsBusy = false;
                return false;
            }
        }

        /// <summary>
        /// Returns one " - ... must be selected" line per failed check, and an empty string when
        /// every check passes. ClientNo and JobType must be positive. The date and time getters
        /// always return a value, so those three checks pass even when nothing was chosen.
        /// </summary>
        public async Task<string> Validate()
        {
            StringBuilder SaveAlertMsg = new StringBuilder();
            try
            {
                if (!(ClientNo > 0))
                {
                        string ss = String.Format(" - Client Name must be selected \n");
                        SaveAlertMsg.Append(ss);
                }

                if (!START_DATE.HasValue)
                {
                        string ss = String.Format(" - Start Date must be selected \n");
                        SaveAlertMsg.Append(ss);
                }

                if (!(JobType > 0))
                {
                        string ss = String.Format(" - Job Type must be selected \n");
                        SaveAlertMsg.Append(ss);
                }

                if (!Start_Time.HasValue)
                {
                        string ss = String.Format(" - Start Time must be selected \n");
                        SaveAlertMsg.Append(ss);
                }

                if (!End_Time.HasValue)
                {
                        string ss = String.Format(" - End Time must be selected \n");
                        SaveAlertMsg.Append(ss);
                }
            }
            catch (Exception)
            {

            }

            return SaveAlertMsg.ToString();
        }

        /// <summary>
        /// Returns an empty string on success, and otherwise the server's error message or the
        /// exception message. A created schedule's number is stored in NewCDSScheuduleNo.
        /// </summary>
        public async Task<string> CreateNewCDSSchedule()
        {
            string errorMsg = "";
            try 
            {
                JCreateCDSScheduleParam param = new JCreateCDSScheduleParam();

                IsBusy = true;
                LoadingMessage = "Creating new schedule ...";

                var user = await GetUserParameters();

                param.UserParams.CompanyId = user.CompanyId;
                param.UserParams.UserNo = Settings.Current.IS_CLIENT_CENTRIC() ? Settings.Current.REG_CLIENT_CG_ID : user.UserNo;
                param.ClientId= ClientNo;
                // Dates go out with the M/d/yyyy pattern. END_DATE may be the next day when the
                // times cross midnight.
                param.PlannedStartDate = START_DATE.ToMonthDayYearFormat("M/d/yyyy");
                param.PlannedEndDate = END_DATE.ToMonthDayYearFormat("M/d/yyyy");
                param.PlannedStartTime = Start_Time.ToStringFormat();
                param.PlannedEndTime = End_Time.ToStringFormat();
                param.JobType = JobType;
                param.AgencyNo = AgentNo;

                JCreateCDSScheduleResponse response = await _DraveToService.CreateCDSSchedule(param);

                // A non-success code returns the server message and leaves NewCDSScheuduleNo
                // unchanged. A success whose number is not positive also leaves it unchanged and
                // returns an empty string.
                if (response.Error.ResponseCode != (int)ServiceResponseCode.SUCCESS)
                {
                    errorMsg = response.Error.Message;
                }
                else if (response.CDSScheduleNo > 0)
                {
                    NewCDSScheuduleNo = response.CDSScheduleNo;
                }
            }
            catch (Exception ex)
            {
                // A thrown exception resets the stored number to 0 and returns its message. The
                // cleanup below runs on both paths because the catch does not rethrow.
                NewCDSScheuduleNo = 0;
                errorMsg = ex.Message;
            }
            LoadingMessage = "";
            IsBusy = false;
            return errorMsg;
        }
        /// <summary>
        /// Sends the same request as CreateNewCDSSchedule to the authorization check. It returns
        /// the server's message, or an empty string when the message is blank. The response code is
        /// not checked, only whether a message is present. An exception returns its message.
        /// </summary>
        public async Task<string> ValidatingNewCDSSchedule()
        {
            try
            {
                StringBuilder SaveAlertMsg = new StringBuilder();
                JCreateCDSScheduleParam param = new JCreateCDSScheduleParam();

                IsBusy = true;
                LoadingMessage = "Validating authorization ...";

                var user = await GetUserParameters();

                param.UserParams.CompanyId = user.CompanyId;
                param.UserParams.UserNo = Settings.Current.IS_CLIENT_CENTRIC() ? Settings.Current.REG_CLIENT_CG_ID : user.UserNo;
                param.ClientId = ClientNo;
                param.PlannedStartDate = START_DATE.ToMonthDayYearFormat("M/d/yyyy");
                param.PlannedEndDate = END_DATE.ToMonthDayYearFormat("M/d/yyyy");
                param.PlannedStartTime = Start_Time.ToStringFormat();
                param.PlannedEndTime = End_Time.ToStringFormat();
                param.JobType = JobType;
                param.AgencyNo = AgentNo;

                JCreateCDSScheduleResponse response = await _DraveToService.ValidateAuthCDSSchedule(param);
                if(!string.IsNullOrWhiteSpace(response.Error.Message))
                {
                    SaveAlertMsg.Append(response.Error.Message);
                }

                LoadingMessage = "";
                IsBusy = false;
                return SaveAlertMsg.ToString();
            }
            catch (Exception ex)
            {
                LoadingMessage = "";
                IsBusy = false;
                return ex.Message;
            }
        }
    }

    /// <summary>
    /// One row of the grouped job-type list. A header row has IsHeader true and HeaderName set to
    /// the payer. A job row has JobCode, JobType and GroupType, the payer it belongs under.
    /// </summary>
    public class JObTypeItem
    {
        public string GroupType { get; set; }
        public string JobCode { get; set; }
        public int JobType { get; set; }
        public bool IsHeader { get; set; }
        public string HeaderName { get; set; }
        /// <summary>
        /// Header caption. For job rows HeaderName is unset, so this gives "Job types of " with
        /// nothing after it.
        /// </summary>
        public string FormatedHeader { get { return String.Format("Job types of {0}", HeaderName); } }
    }
}
