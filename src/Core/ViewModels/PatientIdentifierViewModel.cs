/*
 * Manages the patient identifiers of one schedule, each a name with a selected flag.
 * GetPatientIdentifierListAsync fetches the list from the remote service and caches it through the
 * schedule service, while GetPatientIdentifierlist rebuilds it from that cache alone. UpdateList
 * copies a toggled selectedItem into the list and the cache, and SavePatientidentiferAsync sends
 * the names of the selected items back as one comma-joined string. All of these work on the
 * schedule in scheduleNO, so it must be set before any of them is called.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using DraveTo.Core.Models.DataModels;
using DraveTo.Core.Models.JSON;
using DraveTo.Core.Services;
using DraveTo.Core.Utility;
using Plugin.Geolocator;
using Xamarin.Forms.Internals;
namespace DraveTo.Core.ViewModels
{
    public class PatientIdentifierViewModel : BaseViewModel
    {
        #region Class Variables
        readonly IScheduleService _scheduleService;
        readonly IDraveToService _draveToService;
        ObservableCollection<PatientIdentifierItem> _patientIdentifierList;
        /// <summary>
        /// Keys both the remote requests and the cached list, so it must match the schedule shown.
        /// </summary>
        public int scheduleNO { get; set; }
        public bool IsPatientIdentfierAvailble { get; set; }
        #endregion
        #region Constructors
        public PatientIdentifierViewModel(IScheduleService scheduleService, IDraveToService draveToService, INativeService nativeService, IConfigurationService configurationService, ILogService logServie) : base(nativeService, logServie, configurationService)
        {

            _scheduleService = scheduleService;
            _draveToService = draveToService;


        }
        #endregion
        #region Class Properties
        public ObservableCollection<PatientIdentifierItem> patientIdentifierList
        {
            get
            {
                return _patientIdentifierList;
            }
            set
            {
                _patientIdentifierList = value;
                OnPropertyChanged("patientIdentifierList");
            }
        }
        public bool IsPISaveAlert
        {
            get
            {
                // Reports whether any item has an unsaved change. It reads the list, so one of the
                // load methods must have set it first.
                var IsPISaveAler = this.patientIdentifierList.Where(x => x.isDirty == true).ToList().Any();
                return IsPISaveAler;
            }
        }
        public bool SaveAlert { get; set; }
        public bool CanSaveEnable { get; set; }
        public PatientIdentifierItem selectedItem { get; set; }
        #endregion
        public string patientidentifiertext { get; set; }
        #region PatientIdentifier Functions

        /// <summary>
        /// Joins the names of selected items, each followed by a comma: A selected, B not, C
        /// selected gives "A,C,". If no item is selected, the result is the empty string.
        /// </summary>
        public string GetPatientIdentifierString()
        {
            string str = "";
            foreach (var item in this.patientIdentifierList)
            {
                if (item.status)
                    str += $"{item.Name},";
            }
            return str;
        }

        public async Task<bool> GetPatientIdentifierListAsync()
        {
            try
            {
                var param = new JPatientIdentifierParam();
                IsBusy = true;
                LoadingMessage = "Loading ...";
                var user = await this.GetUserParameters();
                param.UserParams.CompanyId = user.CompanyId;
                param.ScheduleNo = scheduleNO;
                // In client-centric mode the registered client id is sent as the user number.
                // Otherwise the signed-in user's own number is sent.
                param.UserParams.UserNo = DraveTo.Core.Utility.Settings.Current.IS_CLIENT_CENTRIC()?Settings.Current.REG_CLIENT_CG_ID:user.UserNo ;
                var resp = await _draveToService.GetPatientIdentifierList(param);

                // If the server returns no items, the current list and the cache are left as they
                // were and the method still returns true.
                if (resp.PatientIdentifierList.Count > 0)
                {
                    patientIdentifierList = new ObservableCollection<PatientIdentifierItem>();
                    foreach (var item in resp.PatientIdentifierList)
                    {
                        patientIdentifierList.Add(new PatientIdentifierItem() { Name = item.PatientidentifierName, status = item.Status,isDirty=false });
                    }
                    // The cache receives the fresh list with every isDirty cleared, so later reads
                    // of the cache start with no pending changes.
                    _scheduleService.SavePatientIdentifierList(patientIdentifierList, scheduleNO);
                    OnPropertyChanged("patientIdentifierList");
                }
                LoadingMessage = "";
                IsBusy=false;
                return true;

            }
            catch (Exception)
            {
                LoadingMessage = "";
                IsBusy = false;
                return false;
            }
        }

        public async Task<bool> GetPatientIdentifierlist()
        {
            patientIdentifierList = new ObservableCollection<PatientIdentifierItem>();
            // Reads only the copy cached for this schedule and makes no network call.
            var list = await this._scheduleService.GetPatientIdentifierList(scheduleNO);
            patientIdentifierList = new ObservableCollection<PatientIdentifierItem>(list);
            OnPropertyChanged("patientIdentifierList");
            return true;
        }
        #endregion

        public async Task<bool> UpdateList()
        {
            try
            {
                // Finds the first item whose Name equals the selected item's Name. Only status and
                // isDirty are copied, and the change is then saved to the cache.
                var index = this.patientIdentifierList.IndexOf(f => f.Name == selectedItem.Name);
                if (index >= 0)
                {
                    this.patientIdentifierList[index].status = selectedItem.status;
                    this.patientIdentifierList[index].isDirty = selectedItem.isDirty;
                    await this._scheduleService.UpdatePatientIdentifierList(selectedItem, scheduleNO);
                    return true;
                }
                else
                {
                    // A name that is not in the list is treated as success, and nothing is stored.
                    return true;
                }
            }
            catch (Exception)
            {
                return false;
            }
        }

        public async Task<bool> SavePatientidentiferAsync()
        {
            var param = new JUpdatepatientIdentifierParam();
            IsBusy = true;
            LoadingMessage = "Loading ...";
            var user = await this.GetUserParameters();
            param.UserParams.CompanyId = user.CompanyId;
            param.UserParams.UserNo = DraveTo.Core.Utility.Settings.Current.IS_CLIENT_CENTRIC()?Settings.Current.REG_CLIENT_CG_ID:user.UserNo ;
            param.ScheduleId = scheduleNO;
            // The server receives only the names of selected items, in the format built by
            // GetPatientIdentifierString.
            param.PatientIdentifier = GetPatientIdentifierString();
            var resp = await _draveToService.UpdatePatientIdentifierList(param);
            LoadingMessage = "";
            IsBusy = false;
            // The busy state is cleared before this check, and only the SUCCESS response code
            // counts as saved. With no try block, an exception from the call reaches the caller.
            if (resp.Error.ResponseCode == (int)ServiceResponseCode.SUCCESS)
            {
                return true;

            }
            else
            {
                return false;
            }
        }
    }

    /// <summary>
    /// StatusString and StatusImage come from status alone, so a view bound to them follows each
    /// change to that flag.
    /// </summary>
    public class PatientIdentifierItem
    {
        public int id { get; set; }
        public string Name { get; set; }
        public bool status { get; set; }
        public bool isDirty { get; set; }
        public string StatusString { get { return $"{(this.status == true ? "Selected" : "")}"; } }
        public string StatusImage { get { return this.status == true ? "_ic_task_done.png" : ""; } }
        public string Reason { get; set; }
    }

    /// <summary>
    /// A help entry pairing a display name with a navigation target.
    /// </summary>
    public class HelpPageItem : BaseModel
    {
        public string Name { get; set; }
        public string NavigateTO { get; set; }
    }
}
