/*
 * Loads one schedule (visit) and the company configuration through the schedule and configuration
 * services, then exposes flags and labels that decide which check-in, check-out and task rows the
 * screen shows or enables. FetchScheduleDetails sends a server request, loads CompanyConfig,
 * reloads ScheduleDetails by SCHEDULE_NO and raises change notifications. SetFormTabs builds
 * MenuItems from both objects, so it only does work after that load. Check-in and check-out run in
 * two passes: ValidateCheckInOut sends ActionType 0 and keeps any server message, then
 * UpdateCheckInOut sends ActionType 1 with coordinates and writes the returned time back.
 * ValidateGeoFencing sets CLIENT_LATITUDE and CLIENT_LONGITUDE, which GetCheckInOutInfo copies
 * into the request, so it has to run before those calls for the client coordinates to be filled.
 */
#region

using DraveTo.Core.BL.BusinessEntities;
using DraveTo.Core.Infras;
using DraveTo.Core.Models.DataModels;
using DraveTo.Core.Models.JSON;
using DraveTo.Core.Services;
using DraveTo.Core.Utility;
using DraveTo.Forms.ListCells;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

#endregion

namespace DraveTo.Core.ViewModels
{
    public class ScheduleDetailsViewModel : BaseViewModel
    {
        #region Constructors

        /// <summary>
        /// Keeps the schedule and service instances that this class calls directly and passes the
        /// native, log and configuration services to the base. An exception thrown by the
        /// assignments is logged through WriteException and does not leave the constructor.
        /// </summary>
        public ScheduleDetailsViewModel(IScheduleService ScheduleService, IDraveToService draveToService,
            INativeService nativeService, IConfigurationService configurationService, ILogService logServie)
            : base(nativeService, logServie, configurationService)
        {
            try
            {
                _scheduleService = ScheduleService;
                ACTION_TYPE = 0;
                this.draveToService = draveToService;
            }
            catch (Exception ex)
            {
                ex.WriteException();
            }
        }

        #endregion

        #region "Private Variables"

        private readonly IScheduleService _scheduleService;
        private readonly IDraveToService draveToService;
        /// <summary>
        /// Client coordinates chosen by ValidateGeoFencing, either the nearest known client
        /// location or the schedule's primary one. GetCheckInOutInfo copies them into each
        /// check-in/out request.
        /// </summary>
        private string _CLIENT_LATITUDE;
        private string _CLIENT_LONGITUDE;
        private string _url;
        private string _Ack_Msg;
        private bool _IS_Poc_Acknowledged;
        private int _Poc_Version;

        #endregion
        /// <summary>
        /// Scratch list that SetFormTabs fills. MenuItems receives a new list holding the same row
        /// objects, so a row changed through MenuItems is the same object held here.
        /// </summary>
        List<MenuItems> Menulist = null;

        #region "Public Variables"

        /// <summary>
        /// PropertyChanged is raised with a literal name, so the string must match the property
        /// name for bindings to update; the same holds for every OnPropertyChanged call in this
        /// class.
        /// </summary>
        public string CLIENT_LATITUDE
        {
            get { return _CLIENT_LATITUDE; }
            set
            {
                _CLIENT_LATITUDE = value;
                OnPropertyChanged("CLIENT_LATITUDE");
            }
        }

        public string CLIENT_LONGITUDE
        {
            get { return _CLIENT_LONGITUDE; }
            set
            {
                _CLIENT_LONGITUDE = value;
                OnPropertyChanged("CLIENT_LONGITUDE");
            }
        }

        /// <summary>
        /// Plain auto property with no notification of its own; GetScheduleDetails raises
        /// "ScheduleDetails" by hand after replacing it. Most getters below read it, and several of
        /// them return false or "" while it is null.
        /// </summary>
        public ScheduleDetails ScheduleDetails { get; set; }

        /// <summary>
        /// Stays null until SetFormTabs runs. Later updates change the Mileage text of existing
        /// rows rather than rebuilding the list.
        /// </summary>
        public IList<MenuItems> MenuItems { get; private set; }

        public CompanyConfig CompanyConfig { get; set; }

        public int ACTION_TYPE { get; set; }

        /// <summary>
        /// Filled by ValidateCheckInOut only when the server answers with a positive message code.
        /// Neither raises a change notification, so the caller reads them after awaiting that
        /// method.
        /// </summary>
        public string MESSAGE_DESC { get; set; }
        public int Message_Code { get; set; }

        public string ValidationResponseCheckout { get; set; }

        /// <summary>
        /// Falls back to 0 when no configuration is loaded: CompanyConfig?. gives null and ?? turns
        /// it into 0. The same pattern is used for the check-out grace period and the geofencing
        /// distance.
        /// </summary>
        public int CheckinGracePeriod
        {
            get { return CompanyConfig?.CHECK_IN_GRACE_PERIOD ?? 0; }
        }

        public int CheckoutGracePeriod
        {
            get { return CompanyConfig?.CHECK_OUT_GRACE_PERIOD ?? 0; }
        }

        /// <summary>
        /// This flag and the four below are false while CompanyConfig is null, because the
        /// &amp;&amp; check stops before the configuration field is read.
        /// </summary>
        public bool IsLocationRequired
        {
            get { return CompanyConfig != null && CompanyConfig.CLIENT_LOC_VALIDATION_REQUIRED; }
        }

        public bool EnforceLocationVerification
        {
            get { return CompanyConfig != null && CompanyConfig.ENFORCE_MAX_DISTANCE_VERIFICATION; }
        }

        public bool SkipLocationVerfication
        {
            get { return CompanyConfig != null && CompanyConfig.SKIP_LOCATION_VERIFICATION; }
        }

        /// <summary>
        /// Used as the allowed radius in meters by ValidateGeoFencing. A value of 0 turns
        /// enforcement off there, because that method also requires MAX_DISTANCE_RANGE &gt; 0.
        /// </summary>
        public int GeoFencingGraceDistance
        {
            get { return CompanyConfig?.MAX_DISTANCE_RANGE ?? 0; }
        }

        public bool CanCheckinCheckout
        {
            get { return CompanyConfig != null && CompanyConfig.CAN_CHECK_IN_CHECK_OUT; }
        }

        /// <summary>
        /// All three of the schedule's CAN_CHECKIN, the company's CAN_CHECK_IN_CHECK_OUT and the
        /// payer flag must be true. For example, CAN_CHECKIN true with the payer flag false gives
        /// false.
        /// </summary>
        public bool EnableCheckIn
        {
            get
            {
                if (ScheduleDetails == null || CompanyConfig == null) return false;

                if (ScheduleDetails.CAN_CHECKIN && CompanyConfig.CAN_CHECK_IN_CHECK_OUT && ScheduleDetails.CAN_CHECKIN_OUT_PAYER_FLAG) return true;
                return false;
            }
        }
        /// <summary>
        /// True only once a check-out time is stored. VisibleCheckOut below uses the same test.
        /// </summary>
        public bool EnableActivity
        {
            get
            {
                if (ScheduleDetails == null) return false;

                if (!string.IsNullOrEmpty(ScheduleDetails.CHECKOUT_TIME))
                    return true;

                return false;
            }
        }
        public bool VisibleCheckOut
        {
            get
            {
                if (ScheduleDetails == null) return false;

                if (!string.IsNullOrEmpty(ScheduleDetails.CHECKOUT_TIME)) return true;

                return false;
            }
        }
        /// <summary>
        /// Turns true as soon as CHECKIN_TIME has any text, which UpdateCheckInOut sets from the
        /// server's TaskPerformedTime.
        /// </summary>
        public bool VisibleCheckIn
        {
            get
            {
                if (ScheduleDetails == null) return false;

                if (!string.IsNullOrEmpty(ScheduleDetails.CHECKIN_TIME)) return true;

                return false;
            }
        }
        /// <summary>
        /// Needs a stored check-in time, SCHEDULE_STATUS 1 (the value UpdateCheckInOut writes after
        /// a check-in), the payer flag and the company flag. After check-out the status is reloaded
        /// from the schedule service, so this can change at that point.
        /// </summary>
        public bool EnableCheckOut
        {
            get
            {
                if (ScheduleDetails == null) return false;

                if (!string.IsNullOrEmpty(ScheduleDetails.CHECKIN_TIME) && ScheduleDetails.SCHEDULE_STATUS == 1 && ScheduleDetails.CAN_CHECKIN_OUT_PAYER_FLAG && CompanyConfig.CAN_CHECK_IN_CHECK_OUT) return true;

                return false;
            }
        }

        /// <summary>
        /// Returns "" before check-in, the on icon when both check-in coordinates were stored, and
        /// the off icon otherwise. For example, CHECK_IN_LAT "12.3" with an empty CHECK_IN_LONG
        /// gives the off icon.
        /// </summary>
        public string CheckinLocationIcon
        {
            get
            {
                if (ScheduleDetails == null || string.IsNullOrEmpty(ScheduleDetails.CHECKIN_TIME)) return "";

                // Past the guard above CHECKIN_TIME is non-empty, so only the two coordinate tests
                // decide which icon is returned.
                if (!string.IsNullOrEmpty(ScheduleDetails.CHECKIN_TIME) && (!string.IsNullOrEmpty(ScheduleDetails.CHECK_IN_LAT) && !string.IsNullOrEmpty(ScheduleDetails.CHECK_IN_LONG)))
                    return "_ic_location_on.png";

                return "_ic_location_off.png";
            }
        }

        public string CheckoutLocationIcon
        {
            get
            {
                if (ScheduleDetails == null || string.IsNullOrEmpty(ScheduleDetails.CHECKOUT_TIME)) return "";

                if (!string.IsNullOrEmpty(ScheduleDetails.CHECKOUT_TIME) && (!string.IsNullOrEmpty(ScheduleDetails.CHECK_OUT_LAT) && !string.IsNullOrEmpty(ScheduleDetails.CHECK_OUT_LONG)))
                    return "_ic_location_on.png";

                return "_ic_location_off.png";
            }
        }

        /// <summary>
        /// Before check-in this returns the button label. Afterwards it returns the stored time in
        /// invariant "h:mm tt" form, so "14:05" becomes "2:05 PM". Convert.ToDateTime parses with
        /// the current culture and throws FormatException from this getter if the text is not a
        /// date.
        /// </summary>
        public string CheckInText
        {
            get
            {
                if (ScheduleDetails == null) return "";
                else if (string.IsNullOrEmpty(ScheduleDetails.CHECKIN_TIME))
                {
                    return "CHECK-IN";
                }
                else
                {
                    return Convert.ToDateTime(ScheduleDetails.CHECKIN_TIME).ToString("h:mm tt", System.Globalization.CultureInfo.InvariantCulture);
                }
            }
        }

        /// <summary>
        /// Same rule as CheckInText, applied to the check-out time and label.
        /// </summary>
        public string CheckOutText
        {
            get
            {
                if (ScheduleDetails == null) return "";
                else if (string.IsNullOrEmpty(ScheduleDetails.CHECKOUT_TIME)) return "CHECK-OUT";
                else
                {
                    return Convert.ToDateTime(ScheduleDetails.CHECKOUT_TIME).ToString("h:mm tt", System.Globalization.CultureInfo.InvariantCulture);
                }
            }
        }

        /// <summary>
        /// Key for every service call in this class; it must be set before FetchScheduleDetails or
        /// any other request runs.
        /// </summary>
        public int SCHEDULE_NO { get; set; }
        public bool IsFutureSchedule
        {
            get
            {
                // Compares whole dates, so a schedule dated today gives false and only a later
                // date gives true.
                if (ScheduleDetails.SCHEDULE_DATE.ToDateFormat() > DateTime.Now.Date) return true; else return false;
            }
        }

        public bool Can_Save_Task
        {
            get
            {
                if (CompanyConfig == null) return false;
                // True once either time is stored, meaning the visit has started; false before any
                // configuration is loaded.
                if (!string.IsNullOrEmpty(ScheduleDetails.CHECKIN_TIME) || !string.IsNullOrEmpty(ScheduleDetails.CHECKOUT_TIME)) return true; else return false;
            }
        }

        public bool Can_Edit_Break_Time
        {
            get
            {
                // Break time stays editable until a check-out time exists. UpdateCheckInOut raises
                // this property's notification right after check-out.
                return string.IsNullOrEmpty(ScheduleDetails.CHECKOUT_TIME);
            }
        }


        public bool IS_NOTES_VISIBLE
        {
            get
            {
                if (CompanyConfig == null) return false;

                // Needs both the company's note setting and a non-empty SCHEDULE_NOTE. Either one
                // missing hides the notes.
                return CompanyConfig.SCHEDULE_NOTE_INCLUDE ? (string.IsNullOrEmpty(ScheduleDetails.SCHEDULE_NOTE) ? false : true) : false;
            }
        }


        public int ClientNo { get; set; }

        #endregion "Public Variables"

        /// <summary>
        /// Returns the server result unchanged to the caller, while the screen state comes from the
        /// separate GetScheduleDetails read that follows it. On failure it clears LoadingMessage,
        /// logs the exception and rethrows it, so callers must handle errors themselves.
        /// </summary>
        public async Task<TResult> FetchScheduleDetails()
        {
            try
            {
                LoadingMessage = "Loading Schedules...";
                var user = await GetUserParameters();
                var par = new JscheduleDetailsInfoParam();
                // With no user the parameter object is still sent, just without schedule or user
                // values filled in.
                if (user != null)
                {
                    par.ScheduleId = SCHEDULE_NO;
                    // In client-centric mode the registered caregiver id replaces the signed-in
                    // user's number. The same choice is repeated in every request that carries a
                    // UserNo.
                    par.UserParams.UserNo = Settings.Current.IS_CLIENT_CENTRIC() ? Settings.Current.REG_CLIENT_CG_ID : user.UserNo;
                    par.UserParams.CompanyId = user.CompanyId;
                }

                var result = await _scheduleService.GetScheduleDetailsInfoAsync(par);
                // Every configuration-based flag and SetFormTabs depend on this value, so it is
                // loaded before the details reload and before the notifications.
                CompanyConfig = await configurationService.GetCompanyConfig();
                await GetScheduleDetails();
                // Raised only after both CompanyConfig and ScheduleDetails are replaced, so
                // bindings re-read the derived flags against the new data.
                NotifyScheduleStateChanged();
                // The loading text stays up for 500 ms more after the data arrives, before it is
                // cleared.
                await Task.Delay(500);
                LoadingMessage = string.Empty;
                return result;
            }
            catch (Exception ex)
            {
                LoadingMessage = string.Empty;
                ex.WriteException();

                throw;
            }
        }

        /// <summary>
        /// Replaces ScheduleDetails with the record the schedule service returns for SCHEDULE_NO.
        /// Errors are logged and swallowed, so ScheduleDetails keeps its previous value and the
        /// caller is not told.
        /// </summary>
        public async Task GetScheduleDetails()
        {
            try
            {
                ScheduleDetails = await _scheduleService.GetScheduleDetailsInfo(SCHEDULE_NO);
                OnPropertyChanged("ScheduleDetails");
            }
            catch (Exception ex)
            {
                ex.WriteException();
            }
        }

        #region checkinoutvalidations

        /// <summary>
        /// Second pass of check-in/out: sends ActionType 1 with the device coordinates, which
        /// default to 0 when not passed. It returns false, after logging, on any exception,
        /// including one from the service calls, and true otherwise.
        /// </summary>
        public async Task<bool> UpdateCheckInOut(bool Ischeckin = false, double Lat = 0, double Long = 0)
        {
            try
            {
                // GetCheckInOutInfo builds the same parameters for check-in and check-out; the
                // direction is chosen below by which service method is called.
                var CheckInOutParams = await GetCheckInOutInfo(true);

                await Task.Delay(1000);
                CheckInOutParams.ActionType = 1;
                // Convert.ToString(double) uses the current culture, so in a culture with a comma
                // decimal separator 12.5 becomes "12,5".
                CheckInOutParams.Latitude = Convert.ToString(Lat);
                CheckInOutParams.Longitude = Convert.ToString(Long);
                if (Ischeckin)
                {
                    // Coordinates are written into the local record before the request, so
                    // CheckinLocationIcon can show the on icon once CHECKIN_TIME is set.
                    ScheduleDetails.CHECK_IN_LAT = Convert.ToString(Lat);
                    ScheduleDetails.CHECK_IN_LONG = Convert.ToString(Long);
                    var checkinret = await _scheduleService.UpdateCheckInAsync(CheckInOutParams);
                    ScheduleDetails.CHECKIN_TIME = checkinret.TaskPerformedTime;
                    // Status 1 is the value EnableCheckOut requires, so check-out becomes possible
                    // without waiting for a reload.
                    ScheduleDetails.SCHEDULE_STATUS = 1;

                    OnPropertyChanged("VisibleCheckIn");
                    OnPropertyChanged("EnableCheckOut");
                    OnPropertyChanged("CheckinLocationIcon");
                    // The local status update and the reload happen only when the server returned
                    // a time. With an empty TaskPerformedTime the record keeps the fields set
                    // above and is not reloaded.
                    if (!string.IsNullOrEmpty(ScheduleDetails.CHECKIN_TIME))
                    {
                        await _scheduleService.UpdateCheckInStatusAsync(SCHEDULE_NO, 1, ScheduleDetails.CHECKIN_TIME);
                        // The reload replaces the whole ScheduleDetails object, so the values set
                        // above are replaced by whatever the schedule service now stores.
                        await GetScheduleDetails();
                    }
                }
                else
                {
                    ScheduleDetails.CHECK_OUT_LAT = Convert.ToString(Lat);
                    ScheduleDetails.CHECK_OUT_LONG = Convert.ToString(Long);
                    var checkoutret = await _scheduleService.UpdateCheckOutAsync(CheckInOutParams);
                    ScheduleDetails.CHECKOUT_TIME = checkoutret.TaskPerformedTime;
                    OnPropertyChanged("VisibleCheckOut");
                    OnPropertyChanged("CheckoutLocationIcon");
                    // Once check-out is recorded, break time is no longer editable, so this
                    // binding is refreshed here.
                    OnPropertyChanged("Can_Edit_Break_Time");
                    if (!string.IsNullOrEmpty(ScheduleDetails.CHECKOUT_TIME))
                    {
                        // Check-out writes status 2 to the local store, where check-in wrote
                        // status 1.
                        await _scheduleService.UpdateCheckOutStatusAsync(SCHEDULE_NO, 2, ScheduleDetails.CHECKOUT_TIME);
                        await GetScheduleDetails();
                    }
                }

                // Clears the text that ValidateCheckInOut set before this second pass.
                LoadingMessage = string.Empty;
                return true;
            }
            catch (Exception ex)
            {
                LoadingMessage = string.Empty;
                ex.WriteException();
                return false;
            }
        }

        /// <summary>
        /// Builds the shared request for validation and update. The user-based fields, client
        /// coordinates and the client-app flag are filled only when a user is available. DeviceTime
        /// is always sent as an empty string. Exceptions are logged and rethrown.
        /// </summary>
        public async Task<JScheduleUpdateParams> GetCheckInOutInfo(bool IsCheckIn)
        {
            try
            {
                var user = await GetUserParameters();
                var parms = new JScheduleUpdateParams();

                if (parms != null && user != null)
                {
                    parms.ScheduleId = SCHEDULE_NO;
                    parms.UserParams.CompanyId = user.CompanyId;
                    parms.UserParams.UserNo = Settings.Current.IS_CLIENT_CENTRIC() ? Settings.Current.REG_CLIENT_CG_ID : user.UserNo;
                    // These are the values ValidateGeoFencing last stored; before it runs they are
                    // null.
                    parms.ClientLatitude = CLIENT_LATITUDE;
                    parms.ClientLongitude = CLIENT_LONGITUDE;
                    parms.IsClientAppCheckInOut = Settings.Current.IS_CLIENT_CENTRIC() ? true : false;
                    parms.DeviceTime = "";
                }

                return parms;
            }
            catch (Exception ex)
            {
                ex.WriteException();
                throw ex;
            }
        }

        /// <summary>
        /// Saves mileage and destination on the server and, on success, in the local store, then
        /// refetches the schedule and updates the mileage row's text. Convert.ToInt32 throws on
        /// non-numeric text, and this method catches nothing, so such errors reach the caller.
        /// </summary>
        public async Task<TResult> UpdateMileageDestination(string MileageValue, string DestinationVal = "", bool IsMileageReimburse = false)
        {
            var user = await GetUserParameters();
            var param = new JSaveMileageDestinationParam();
            // With no user the parameter is still sent, without company, schedule or mileage
            // values.
            if (user != null)
            {
                param.UserParams.CompanyId = user.CompanyId;
                param.ScheduleNo = SCHEDULE_NO;
                param.Mileage = Convert.ToInt32(MileageValue);
                param.DestinationDesc = DestinationVal;
                param.IsMileageReimbursed = IsMileageReimburse;
            }
            var result = await _scheduleService.UpdateMileageDestination(param);
            if (result.Code == (int)ServiceResponseCode.SUCCESS)
            {
                await _scheduleService.UpdateMileageAsync(SCHEDULE_NO, Convert.ToInt32(MileageValue), DestinationVal);
                await FetchScheduleDetails();
                // The row text uses the same expression as SetFormTabs: empty when there is
                // nothing to show, "No" when reimbursed, otherwise MILEAGE_DESC and DESTINATION
                // joined directly. Keep the two in step when changing it.
                if (MenuItems.Where(x => x.schedulemenuitems == ScheduleMenuItem.MILEAGE).FirstOrDefault() != null)
                    MenuItems.Where(x => x.schedulemenuitems == ScheduleMenuItem.MILEAGE).First().Mileage = string.IsNullOrEmpty(ScheduleDetails.MILEAGE.ToString()) && string.IsNullOrEmpty(ScheduleDetails.DESTINATION) && !ScheduleDetails.IS_MILEAGE_REIMBURSED ? "" : ScheduleDetails.IS_MILEAGE_REIMBURSED ? "No" : ScheduleDetails.MILEAGE_DESC + ScheduleDetails.DESTINATION;
            }
            return result;
        }

        /// <summary>
        /// Returns an empty string when the location is accepted or not checked, otherwise a
        /// message for the user. It also sets CLIENT_LATITUDE and CLIENT_LONGITUDE to the location
        /// used and fills distance through out.
        /// </summary>
        public string ValidateGeoFencing(bool isCheckin, double lat, double lon , out double distance)
        {
            var message = string.Empty;
            var tlat = string.Empty;
            var tlon = string.Empty;
            var distanceval = 0.0;
            StringBuilder sbDistance = new StringBuilder();
            var sbAllLocation = new StringBuilder();
            distance = 0;
            try
            {
                // EnforceLocationVerification is false while CompanyConfig is null, so the &&
                // stops before MAX_DISTANCE_RANGE is read. A schedule with CAN_SKIP_LOC always
                // takes the else branch.
                if (EnforceLocationVerification && CompanyConfig.MAX_DISTANCE_RANGE > 0 && !ScheduleDetails.CAN_SKIP_LOC)
                {
                    // With no primary client coordinates the method returns "" here, leaving
                    // CLIENT_LATITUDE and CLIENT_LONGITUDE unchanged.
                    if (string.IsNullOrEmpty(ScheduleDetails.CLIENT_LATITUDE) || string.IsNullOrEmpty(ScheduleDetails.CLIENT_LONGITUDE))
                    {
                        return "";
                    }
                    else
                    {
                        distanceval = Utils.GetDistanceFromLatLonInMts(lat, lon, Convert.ToDouble(ScheduleDetails.CLIENT_LATITUDE), Convert.ToDouble(ScheduleDetails.CLIENT_LONGITUDE));
                        // Distances are rounded to whole meters with Math.Round, which rounds
                        // halves to even, so 150.5 becomes 150 and 151.5 becomes 152.
                        sbDistance.Append(Math.Round(distanceval).ToString()).Append(",");
                        // The coordinate list is appended in step with the distance list, so the
                        // same position in both refers to the same location.
                        sbAllLocation.Append(ScheduleDetails.CLIENT_LATITUDE + "|" + ScheduleDetails.CLIENT_LONGITUDE).Append(",");

                        if (ScheduleDetails.ClientAddress != null && ScheduleDetails.ClientAddress.Count > 0)
                        {
                            foreach (ClientAdditionalAdddres ServiceAdd in ScheduleDetails.ClientAddress)
                            {
                                // Addresses missing either coordinate add nothing to either list,
                                // so the two lists stay aligned.
                                if (!string.IsNullOrEmpty(ServiceAdd.CLIENT_LATITUDE) && !string.IsNullOrEmpty(ServiceAdd.CLIENT_LONGITUDE))
                                {
                                    distanceval = Utils.GetDistanceFromLatLonInMts(lat, lon, Convert.ToDouble(ServiceAdd.CLIENT_LATITUDE), Convert.ToDouble(ServiceAdd.CLIENT_LONGITUDE));
                                    distanceval = Math.Round(distanceval);
                                    // distance takes each additional address's rounded value in
                                    // turn, so after the loop it holds the last one; it stays 0
                                    // when there are none.
                                    distance = distanceval;
                                    sbDistance.Append(distance.ToString()).Append(",");
                                    sbAllLocation.Append(ServiceAdd.CLIENT_LATITUDE + "|" + ServiceAdd.CLIENT_LONGITUDE).Append(",");
                                }
                            }
                        }


                        // Each entry was appended with a trailing comma, and RemoveLastChar is
                        // applied to both lists before they are handed on. The helper returns the
                        // smallest distance and the coordinates of that location through tlat and
                        // tlon.
                        double minimumdistance = Utils.GetMiniminumDistance(sbDistance.ToString().RemoveLastChar(), sbAllLocation.ToString().RemoveLastChar(), out tlat, out tlon);
                        CLIENT_LATITUDE = tlat;
                        CLIENT_LONGITUDE = tlon;

                        // The test is strictly greater, so a distance exactly equal to the grace
                        // distance is accepted. For example, 150 m and 40 m against 100 m gives a
                        // minimum of 40, which passes, and the 40 m location's coordinates are
                        // kept.
                        if (minimumdistance > GeoFencingGraceDistance)
                        {

                            // The message reports the overshoot, not the raw distance: a minimum
                            // of 180 m with a 100 m range gives "80 meters away".
                            message = string.Format("Check-{0} cannot be performed if you are not at Client’s location." +
                                "Your current location is {1} meters away from allowed range." +
                                " Allowed range is {2} meters as per your agency rules.", isCheckin ? "In" : "Out", minimumdistance - GeoFencingGraceDistance, GeoFencingGraceDistance);
                        }

                    }


                }
                else
                {
                    // When enforcement is off, the schedule's primary coordinates are used as they
                    // are.
                    CLIENT_LATITUDE = ScheduleDetails.CLIENT_LATITUDE;
                    CLIENT_LONGITUDE = ScheduleDetails.CLIENT_LONGITUDE;
                }
            }
            catch (Exception ex)
            {
                ex.WriteException();
            }
            return message;
        }


        /// <summary>
        /// Refreshes the bindings that depend on CompanyConfig or ScheduleDetails after
        /// FetchScheduleDetails reloads them. Getters not named here, such as CheckInText,
        /// CheckOutText and EnableActivity, are not re-read through this call.
        /// </summary>
        private void NotifyScheduleStateChanged()
        {
            OnPropertyChanged("EnableCheckIn");
            OnPropertyChanged("EnableCheckOut");
            OnPropertyChanged("CheckoutLocationIcon");
            OnPropertyChanged("CheckinLocationIcon");
            OnPropertyChanged("CanCheckinCheckout");
            OnPropertyChanged("GeoFencingGraceDistance");
            OnPropertyChanged("SkipLocationVerfication");
            OnPropertyChanged("EnforceLocationVerification");
            OnPropertyChanged("VisibleCheckIn");
            OnPropertyChanged("VisibleCheckOut");
            OnPropertyChanged("Can_Save_Task");
            OnPropertyChanged("IS_NOTES_VISIBLE");
        }

        /// <summary>
        /// First pass of check-in/out: sends ActionType 0 and treats a positive MessageCode in the
        /// response as a refusal, keeping its text and code for the caller. An exception also
        /// returns false but leaves MESSAGE_DESC and Message_Code from any earlier call.
        /// </summary>
        public async Task<bool> ValidateCheckInOut(bool Ischeckin)
        {
            try
            {
                LoadingMessage = Ischeckin ? "Checking-in..." : "Checking-out...";
                var CheckInOutParams = await GetCheckInOutInfo(true);
                CheckInOutParams.ActionType = 0;
                var response = Ischeckin ? await _scheduleService.UpdateCheckInAsync(CheckInOutParams) : await _scheduleService.UpdateCheckOutAsync(CheckInOutParams);

                // The one-second wait happens before the response is examined, which keeps the
                // "Checking-in..." text on screen at least that long.
                await Task.Delay(1000);
                // A MessageCode of 0 or below counts as accepted.
                if (response.MessageCode > 0)
                {
                    MESSAGE_DESC = response.MessageDesc;
                    Message_Code = response.MessageCode;
                    LoadingMessage = string.Empty;
                    return false;
                }

                LoadingMessage = string.Empty;
                return true;
            }
            catch (Exception ex)
            {
                LoadingMessage = string.Empty;
                ex.WriteException();
                return false;
            }
        }
        #endregion checkinoutvalidations

        /// <summary>
        /// Rebuilds the task rows in a fixed order. Each row is added only when its company include
        /// flag is on, and some rows also need a schedule flag. The Mileage property carries each
        /// row's status text (often "Done" or ""), not only mileage. If CompanyConfig or
        /// ScheduleDetails is null it returns with MenuItems unchanged.
        /// </summary>
        public void SetFormTabs()
        {
            try
            {
                if (CompanyConfig == null || ScheduleDetails == null) return;

                Menulist = new List<MenuItems>();
                #region COVID question
                if (CompanyConfig.COVID19Include)
                    Menulist.Add(new MenuItems()
                    {
                        Name = "Screening Questions",
                        IsMandatory = CompanyConfig.COVID19Mandatory,
                        schedulemenuitems = ScheduleMenuItem.COVID_QUESTION,
                        Mileage = ScheduleDetails.IsCOVID19Answerd ? "Done" : ""
                    }
                    );
                #endregion
                #region Voice Recording

                if (CompanyConfig.VoiceRecordingInclude)
                    Menulist.Add(new MenuItems()
                    {
                        Name = "Voice recording",
                        IsMandatory = CompanyConfig.VoiceRecordingMandatory,
                        schedulemenuitems = ScheduleMenuItem.VOICE_RECORDING,
                        Mileage = ScheduleDetails.IsVoiceRecorded ? "Done" : ""
                    });

                #endregion
                #region Aide Task 
                // Daily Activity also needs the schedule's CLIENT_POC_TYPE, and it is the only row
                // that carries IsMandatoryTaskDone.
                if (CompanyConfig.AIDE_TASKS_INCLUDE && ScheduleDetails.CLIENT_POC_TYPE)
                    Menulist.Add(new MenuItems()
                    {
                        Name = "Daily Activity",
                        IsMandatory = CompanyConfig.AIDE_TASKS_MANDATORY,
                        schedulemenuitems = ScheduleMenuItem.AIDE_TASK,
                        Mileage = ScheduleDetails.DAILY_TASK_DONE
                        , IsMandatoryTaskDone = ScheduleDetails.IS_MANDATORY_TASK_DONE
                    });
                #endregion Task
                #region Poc Acknowledge 
                if (CompanyConfig.PocAckInclude)
                    Menulist.Add(new MenuItems()
                    {
                        Name = "POC Acknowledgement",
                        IsMandatory = CompanyConfig.PocAckMandatory,
                        schedulemenuitems = ScheduleMenuItem.ACK_POC,
                        Mileage = ScheduleDetails.IsPocAcknowledged ? "Done" : ""
                    });
                #endregion
                #region ADL - IADL
                if (CompanyConfig.ADL_IADL_INCLUDE && ScheduleDetails.INCLUDE_ADLIADL)
                    Menulist.Add(new MenuItems()
                    {
                        Name = "ADL - IADL",
                        IsMandatory = CompanyConfig.ADL_IADL_MANDATORY,
                        schedulemenuitems = ScheduleMenuItem.ADL_IADL,
                        Mileage = ScheduleDetails.ADL_IADL_DONE
                    });
                #endregion ADL - IADL
                #region CLIENT_SIGN
                if (CompanyConfig.CLIENT_SIGN_INCLUDE)
                    Menulist.Add(new MenuItems()
                    {
                        Name = "Client Signature",
                        IsMandatory = CompanyConfig.CLIENT_SIGN_MANDATORY,
                        schedulemenuitems = ScheduleMenuItem.CLIENT_SIGN,
                        Mileage = ScheduleDetails.CLIENT_SIGN_DONE
                    });
                #endregion CLIENT_SIGN

                #region CAREGIVER_SIGN 
                if (CompanyConfig.CAREGIVER_SIGN_INCLUDE)
                    Menulist.Add(new MenuItems()
                    {
                        Name = "Caregiver Signature",
                        IsMandatory = CompanyConfig.CAREGIVER_SIGN_MANDATORY,
                        schedulemenuitems = ScheduleMenuItem.CAREGIVER_SIGN,
                        Mileage = ScheduleDetails.CG_SIGN_DONE
                    });
                #endregion CAREGIVER_SIGN
                #region SHIFT_NOTE
                if (CompanyConfig.SHIFT_NOTES_INCLUDE)
                    Menulist.Add(new MenuItems()
                    {
                        Name = "Shift Note",
                        IsMandatory = CompanyConfig.SHIFT_NOTES_MANDATORY,
                        schedulemenuitems = ScheduleMenuItem.SHIFT_NOTE,
                        Mileage = ScheduleDetails.SHIFT_NOTE_DONE
                    });
                #endregion SHIFT_NOTE
                #region MILEAGE_INCLUDE
                if (CompanyConfig.MILEAGE_INCLUDE)
                    Menulist.Add(new MenuItems()
                    {
                        Name = "Mileage & Destination",
                        IsMandatory = CompanyConfig.MILEAGE_MANDATORY || CompanyConfig.DESTINATION_MANDATORY,
                        schedulemenuitems = ScheduleMenuItem.MILEAGE,
                        Mileage = string.IsNullOrEmpty(ScheduleDetails.MILEAGE.ToString()) && string.IsNullOrEmpty(ScheduleDetails.DESTINATION) && !ScheduleDetails.IS_MILEAGE_REIMBURSED ? "" : ScheduleDetails.IS_MILEAGE_REIMBURSED ? "No" : ScheduleDetails.MILEAGE_DESC + ScheduleDetails.DESTINATION
                    });
                #endregion MILEAGE_INCLUDE

                #region BREAK_TIME
                // Break Time and the client photo row below set no IsMandatory, so it keeps its
                // default.
                if (CompanyConfig.BREAK_TIME_INCLUDE && ScheduleDetails.IS_BREAK_TIME_ENABLED)
                    Menulist.Add(new MenuItems()
                    {
                        Name = "Break Time",
                        schedulemenuitems = ScheduleMenuItem.BREAK_TIME,
                        Mileage = ScheduleDetails.BREAK_TIME_DONE
                    });
                #endregion BREAK_TIME
                #region "Caregiver Ack

                if (CompanyConfig.CAREGIVER_ACK_INCLUDE)
                    Menulist.Add(new MenuItems()
                    {
                        Name = "Acknowledgement",
                        schedulemenuitems = ScheduleMenuItem.ACK,
                        IsMandatory = CompanyConfig.CAREGIVER_ACK_MANDATORY,
                        Mileage = ScheduleDetails.CAREGIVER_SIGN_ACK
                    });

                #endregion

                #region "Survey Question
                if (CompanyConfig.SurveryQuestionInclude && ScheduleDetails.IsEnableDmas90)
                    Menulist.Add(new MenuItems()
                    {
                        Name = "Survey Question",
                        schedulemenuitems = ScheduleMenuItem.SURVEY_QUESTION,
                        IsMandatory = CompanyConfig.SurveyQuestionMandatory,
                        Mileage = ScheduleDetails.IsDmas90QuestionAnswered ? "Done" : ""
                    });
                #endregion  "Survey Question
                #region Task Related to Client PHOTO

                if (CompanyConfig.CLIENT_PHOTO_INCLUDE && ScheduleDetails.AllowEmptoUploadShiftPic)
                    Menulist.Add(new MenuItems()
                    {
                        Name = "Capture Client picture",
                        schedulemenuitems = ScheduleMenuItem.CLIENT_PHOTO,
                        Mileage = ScheduleDetails.IS_PHOTO_CAPTURED
                    });
                #endregion
                #region Vitals
                // Vitals appear only when the schedule carries some vital-sign text; whitespace
                // alone hides the row.
                if (CompanyConfig.VITALS_INCLUDE && !string.IsNullOrWhiteSpace(ScheduleDetails.ClientVitalSign))
                    Menulist.Add(new MenuItems()
                    {
                        Name = "Vitals",
                        schedulemenuitems = ScheduleMenuItem.VITALS,
                        IsMandatory = CompanyConfig.VITALS_MANDATORY,
                        Mileage = ScheduleDetails.IsAllVitalsAdded
                    });
                #endregion
                #region Patient Identifier

                if (CompanyConfig.PatientIdentificationInclude)
                    Menulist.Add(new MenuItems()
                    {
                        Name = "Patient Identification",
                        IsMandatory = CompanyConfig.PatientIdentificationMandatory,
                        schedulemenuitems = ScheduleMenuItem.PATIENT_IDENTIFICATION,
                        Mileage = ScheduleDetails.IsPatientIdentifierSelected ? "Done" : ""
                    });

                #endregion



                // MenuItems is given a new list and notified, so bindings pick up both added and
                // removed rows.
                MenuItems = Menulist.ToList();
                OnPropertyChanged("MenuItems");

            }
            catch (Exception ex)
            {
                ex.WriteException();
            }
        }
        /// <summary>
        /// Returns true whenever no exception is thrown, whatever result.Code holds; only a success
        /// code triggers the refetch and the row update.
        /// </summary>
        public async Task<bool> SaveCaregiverAck(bool IsAck = false)
        {
            //we can't view caregiver ACk on schedule Details, so we need to fetch again 
            //once we get resposne we need to reset the caregiver menu items values
            try
            {
                var user = await GetUserParameters();
                var param = new JCaregiverAckParam();
                if (user != null && param != null)
                {
                    param.ScheduleNo = SCHEDULE_NO;
                    param.UserParams.CompanyId = user.CompanyId;
                    param.IsCaregiverSignACK = IsAck;
                    // The local flag changes before the request. If the request fails, the change
                    // stays, and on success FetchScheduleDetails replaces the whole record anyway.
                    ScheduleDetails.IS_CAREGIVER_SIGN_ACK = IsAck;
                }
                var result = await _scheduleService.SaveCaregiverAcknowledgement(param);
                if (result.Code == (int)ServiceResponseCode.SUCCESS)
                {
                    await FetchScheduleDetails();
                    if (MenuItems.Where(x => x.schedulemenuitems == ScheduleMenuItem.ACK).FirstOrDefault() != null)
                        MenuItems.Where(x => x.schedulemenuitems == ScheduleMenuItem.ACK).First().Mileage = ScheduleDetails.CAREGIVER_SIGN_ACK;
                }
                return true;
            }
            catch (Exception ex)
            {
                ex.WriteException();
                return false;
            }
        }

        /// <summary>
        /// Copies status text from the current ScheduleDetails into the existing rows without
        /// reloading anything, so the caller must reload ScheduleDetails first for new values to
        /// show. Rows missing from the list are skipped. The mileage and acknowledgement rows are
        /// not touched here; their own save methods update them.
        /// </summary>
        public void OnTaskDoneRefresh()
        {
            try
            {
                // Past this check MenuItems is queried directly, so SetFormTabs must have built
                // it; an exception from a null list is logged and swallowed.
                if (CompanyConfig == null) return;

                if (MenuItems.Where(x => x.schedulemenuitems == ScheduleMenuItem.COVID_QUESTION).FirstOrDefault() != null) MenuItems.Where(x => x.schedulemenuitems == ScheduleMenuItem.COVID_QUESTION).First().Mileage = ScheduleDetails.IsCOVID19Answerd ? "Done" : "";
                if (MenuItems.Where(x => x.schedulemenuitems == ScheduleMenuItem.AIDE_TASK).FirstOrDefault() != null)
                {
                    MenuItems.Where(x => x.schedulemenuitems == ScheduleMenuItem.AIDE_TASK).First().Mileage = ScheduleDetails.DAILY_TASK_DONE;
                    MenuItems.Where(x => x.schedulemenuitems == ScheduleMenuItem.AIDE_TASK).First().IsMandatoryTaskDone = ScheduleDetails.IS_MANDATORY_TASK_DONE;
                }

                if (MenuItems.Where(x => x.schedulemenuitems == ScheduleMenuItem.ADL_IADL).FirstOrDefault() != null)
                {
                    MenuItems.Where(x => x.schedulemenuitems == ScheduleMenuItem.ADL_IADL).First().Mileage = ScheduleDetails.ADL_IADL_DONE;
                }

                if (MenuItems.Where(x => x.schedulemenuitems == ScheduleMenuItem.CLIENT_SIGN).FirstOrDefault() != null)
                {
                    MenuItems.Where(x => x.schedulemenuitems == ScheduleMenuItem.CLIENT_SIGN).First().Mileage = ScheduleDetails.CLIENT_SIGN_DONE;
                }
                if (MenuItems.Where(x => x.schedulemenuitems == ScheduleMenuItem.CAREGIVER_SIGN).FirstOrDefault() != null)
                {
                    MenuItems.Where(x => x.schedulemenuitems == ScheduleMenuItem.CAREGIVER_SIGN).First().Mileage = ScheduleDetails.CG_SIGN_DONE;
                }

                if (MenuItems.Where(x => x.schedulemenuitems == ScheduleMenuItem.SHIFT_NOTE).FirstOrDefault() != null)
                {
                    MenuItems.Where(x => x.schedulemenuitems == ScheduleMenuItem.SHIFT_NOTE).First().Mileage = ScheduleDetails.SHIFT_NOTE_DONE;
                }

                if (MenuItems.Where(x => x.schedulemenuitems == ScheduleMenuItem.BREAK_TIME).FirstOrDefault() != null)
                    MenuItems.Where(x => x.schedulemenuitems == ScheduleMenuItem.BREAK_TIME).First().Mileage = ScheduleDetails.BREAK_TIME_DONE;

                if (MenuItems.Where(x => x.schedulemenuitems == ScheduleMenuItem.CLIENT_PHOTO).FirstOrDefault() != null)
                    MenuItems.Where(x => x.schedulemenuitems == ScheduleMenuItem.CLIENT_PHOTO).First().Mileage = ScheduleDetails.IS_PHOTO_CAPTURED;

                if (MenuItems.Where(x => x.schedulemenuitems == ScheduleMenuItem.ACK_POC).FirstOrDefault() != null)
                    MenuItems.Where(x => x.schedulemenuitems == ScheduleMenuItem.ACK_POC).First().Mileage = ScheduleDetails.IsPocAcknowledged ? "Done" : "";

                if (MenuItems.Where(x => x.schedulemenuitems == ScheduleMenuItem.VITALS).FirstOrDefault() != null) MenuItems.Where(x => x.schedulemenuitems == ScheduleMenuItem.VITALS).First().Mileage = ScheduleDetails.IsAllVitalsAdded;
                if (MenuItems.Where(x => x.schedulemenuitems == ScheduleMenuItem.SURVEY_QUESTION).FirstOrDefault() != null) MenuItems.Where(x => x.schedulemenuitems == ScheduleMenuItem.SURVEY_QUESTION).First().Mileage = ScheduleDetails.IsDmas90QuestionAnswered ? "Done" : "";

                if (MenuItems.Where(x => x.schedulemenuitems == ScheduleMenuItem.VOICE_RECORDING).FirstOrDefault() != null)
                    MenuItems.Where(x => x.schedulemenuitems == ScheduleMenuItem.VOICE_RECORDING).First().Mileage = ScheduleDetails.IsVoiceRecorded ? "Done" : "";

                if (MenuItems.Where(x => x.schedulemenuitems == ScheduleMenuItem.PATIENT_IDENTIFICATION).FirstOrDefault() != null)
                    MenuItems.Where(x => x.schedulemenuitems == ScheduleMenuItem.PATIENT_IDENTIFICATION).First().Mileage = ScheduleDetails.IsPatientIdentifierSelected ? "Done" : "";
                OnPropertyChanged("MenuItems");
            }
            catch (Exception ex)
            {
                ex.WriteException();

            }
        }
        /// <summary>
        /// The ClientNo parameter hides the ClientNo property, so the value passed in, 0 by
        /// default, is what is sent. Errors are rethrown without logging.
        /// </summary>
        public async Task<JPocTypeResponse> GetPocTypePdf(int ClientNo = 0)
        {
            try
            {
                var user = await GetUserParameters();
                var param = new JPocTypeParam();
                param.UserParams.CompanyId = user.CompanyId;
                param.ClientNo = ClientNo;

                var res = await draveToService.GetPocTypePdf(param);
                return res;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        public string Url
        {
            get { return _url; }
            set
            {
                SetProperty(ref _url, value);
            }
        }

        public async Task GetPocTypeHTML(int ClientNo, int PocVersionNo)
        {
            try
            {
                LoadingMessage = "Loading POC...";
                var user = await GetUserParameters();
                var UserNo = Settings.Current.IS_CLIENT_CENTRIC() ? Settings.Current.REG_CLIENT_CG_ID : user.UserNo;
                // When POC_ACK_URL is empty, Url keeps its previous value, but the notification
                // below is still raised. The path segments are company, client, POC version and
                // user, in that order.
                if (!string.IsNullOrWhiteSpace(Settings.Current.POC_ACK_URL))
                {
                    Url = Settings.Current.POC_ACK_URL +
                          $"{user.CompanyId}/{ClientNo}/{PocVersionNo}/{UserNo}?AccessToken={Settings.Current.BrareMexAPIAccessToken}" +
                          ".html";
                }
                OnPropertyChanged("Url");
                await Task.Delay(200);
                LoadingMessage = string.Empty;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }



        #region POC ACK Property

        public string Ack_Msg
        {
            get { return _Ack_Msg; }
            set { SetProperty(ref _Ack_Msg, value); }
        }

        public bool IS_Poc_Acknowledged
        {
            get { return _IS_Poc_Acknowledged; }
            set { SetProperty(ref _IS_Poc_Acknowledged, value); }
        }

        public bool IsNewStack { get; set; }

        /// <summary>
        /// The acknowledgement check box is shown only on the new stack and only while the POC is
        /// not yet acknowledged. It raises no notification of its own, so bindings re-read it only
        /// when something else refreshes them.
        /// </summary>
        public bool Isvisiblechk
        {
            get
            {
                if (IsNewStack)
                    return !IS_Poc_Acknowledged;
                else
                    return false;
            }
        }

        public int Poc_Version
        {
            get { return _Poc_Version; }
            set { SetProperty(ref _Poc_Version, value); }
        }
        public bool IsPocAckChecked
        {
            get; set;
        }

        /// <summary>
        /// Loads the acknowledgement text and state for a client into the properties above.
        /// IsPocAckChecked starts equal to the server's acknowledged flag. IsNewStack and
        /// IsPocAckChecked raise no change notification. Errors reset the busy state and are
        /// rethrown.
        /// </summary>
        public async Task<bool> GetPocAckDetails(int clientNo)
        {
            try
            {
                IsBusy = true;
                LoadingMessage = "Loading ...";

                var user = await GetUserParameters();
                var param = new JPocAckParam();
                param.UserParams.CompanyId = user.CompanyId;
                param.ClientNo = clientNo;
                param.UserParams.UserNo = Settings.Current.IS_CLIENT_CENTRIC() ? Settings.Current.REG_CLIENT_CG_ID : user.UserNo;
                param.ScheduleNo = SCHEDULE_NO;

                var ackDetails = await draveToService.GetPocAckDetailsAsync(param);
                Ack_Msg = ackDetails.PocAckMessage;
                IS_Poc_Acknowledged = ackDetails.IsPocAcknowledged;
                IsNewStack = ackDetails.IsNewStack;
                Poc_Version = ackDetails.PocVersion;
                IsPocAckChecked = ackDetails.IsPocAcknowledged;
                OnPropertyChanged("Ack_Msg");
                OnPropertyChanged("IS_Poc_Acknowledged");

                LoadingMessage = "";
                IsBusy = false;
                return true;
            }
            catch (Exception ex)
            {
                LoadingMessage = "";
                IsBusy = false;
                throw ex;
            }
        }
        #endregion

        #region Screening questions

        /// <summary>
        /// Cached copy of the last IsAllScreeningQuestionNotAnswered result; nothing else in this
        /// class sets it.
        /// </summary>
        public bool isAllScreeningQuestionNotAnswred { get; set; }
        public async Task<bool> IsAllScreeningQuestionNotAnswered()
        {
            var res = await _scheduleService.IsAllQuestionNotANswered(SCHEDULE_NO);

            isAllScreeningQuestionNotAnswred = res;
            return res;
        }

        /// <summary>
        /// Asks the schedule service to fetch the screening questions for this schedule. Whatever
        /// the call returns is not kept here, and the method returns true after it completes or
        /// false, after logging, on any exception.
        /// </summary>
        public async Task<bool> GetScreeningQuestionsAsync()
        {
            try
            {
                IsBusy = true;
                LoadingMessage = "Loading ...";

                var user = await GetUserParameters();
                var param = new JCOVIDQuestionParam();
                param.UserParams.CompanyId = user.CompanyId;
                param.UserParams.UserNo = Settings.Current.IS_CLIENT_CENTRIC() ? Settings.Current.REG_CLIENT_CG_ID : user.UserNo;
                param.ScheduleNo = SCHEDULE_NO;


                await _scheduleService.GetCOVIDQuestionAsync(param);

                LoadingMessage = "";
                IsBusy = false;
                return true;
            }
            catch (Exception ex)
            {
                ex.WriteException();
                LoadingMessage = "";
                IsBusy = false;
                return false;
            }
        }

        #endregion
    }
}
