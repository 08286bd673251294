/*
 * Handles device setup and account state for the app by talking to a remote service and storing
 * the results in local SQLite tables. Remote calls go through the injected service. Most calls
 * turn a null reply into a BrareMexException and copy the reply's error code and message into a
 * TResult. User and company rows are written to the per-user database (_db), while UserAccount
 * rows go to the master database (_Masterdb). Some methods also mirror values into the
 * process-wide Settings.Current. Registration can run as one call (RegisterDeviceAsync) or in two
 * steps: RegisterDeviceOnServerAsync returns the raw reply, and UpdateUserDetails or
 * UpdateClientDetails then saves it.
 */
using DraveTo.Core.BL.BusinessEntities;
using DraveTo.Core.DL;
using DraveTo.Core.Infras;
using DraveTo.Core.Models.DataModels;
using DraveTo.Core.Models.JSON;
using DraveTo.Core.SL;
using DraveTo.Core.Utility;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace DraveTo.Core.Services
{
    /// <summary>
    /// Inherits its database handles (_db, _Masterdb and Database) from SqliteService, so every
    /// local read and write here goes through the base class's connections.
    /// </summary>
    public class SetupService : SqliteService, ISetupService
    {

        #region //--------------------- Member Variables ------------------------//

        /// <summary>
        /// Source of every remote call in this class; each public method except the migration,
        /// status and unregister ones delegates to it.
        /// </summary>
        private readonly IDraveToService _draveToService = null;
        private readonly ILogService _logService;

        #endregion


        #region //--------------------- Constructor ------------------------//

        public SetupService(IDraveToService draveToService, ILogService logService)
        {
            _draveToService = draveToService;
            _logService = logService;
        }

        #endregion

        #region //--------------------- Public Methods ------------------------//

        /// <summary>
        /// Converts a legacy USER row into the newer UserConfig and CompanyConfig rows, then
        /// reports the device status. Only the first legacy row is migrated. After migration the
        /// USER and APPLICATION tables are emptied, so a second call finds nothing to migrate and
        /// only runs the status check. The cancellation token reaches only GetConnection, not the
        /// inserts or deletes.
        /// </summary>
        public async Task<DeviceStatus> MigrateOldUserAndGetDeviceStatusAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
           
            // Default result when no UserConfig row exists, or the row has no APP_TOKEN.
            DeviceStatus deviceStatus = DeviceStatus.NOT_REGISTERED;

            var oldUsers = await Database.GetConnection(cancellationToken).Table<USER>().ToListAsync();
            // An empty or null legacy table skips migration entirely and goes straight to the
            // status check below.
            if (oldUsers != null && oldUsers.Count > 0)
            {
                var olduser = oldUsers[0];
                //migrate to new user
                var newUser = new UserConfig();
                newUser.ID = olduser.USER_NO;
                newUser.COMPANY_ID = olduser.COMPANY_ID;
                // Guid.Parse throws FormatException if the stored activation key is not a valid
                // GUID, so a malformed key aborts the migration before anything is inserted or
                // deleted.
                newUser.APP_TOKEN = Guid.Parse(olduser.USER_ACTIVATIONKEY);
                newUser.FULL_NAME = olduser.FULL_NAME;
                newUser.USER_ID = olduser.USER_ID;
                // The legacy full name is also pushed into global settings, so it is visible
                // without reading the new table.
                Core.Utility.Settings.Current.USER_FULL_NAME = olduser.FULL_NAME;
                //migrate to new company user
                var newcompany = new CompanyConfig();
                newcompany.ID = olduser.COMPANY_ID;
                newcompany.COMPANY_NAME = olduser.COMPANY_NAME;

                // The new rows are inserted before the legacy tables are cleared. If an insert
                // throws, the legacy data is still there to retry from.
                await _db.InsertAsync(newUser);
                await _db.InsertAsync(newcompany);

                await _db.ExecuteAsync(string.Format("Delete from USER"));
                await _db.ExecuteAsync(string.Format("Delete from APPLICATION"));
            }

            // Reads whichever UserConfig row comes first. This row is either the one just migrated
            // or one that already existed.
            var user = await Database.GetConnection(cancellationToken).Table<UserConfig>().FirstOrDefaultAsync();
            if (user != null)
            {
                // A user with a stored token counts as registered but not signed in (LOGGED_OUT).
                // Without a token the device stays NOT_REGISTERED.
                if (user.APP_TOKEN.HasValue)
                {
                    deviceStatus = DeviceStatus.LOGGED_OUT;
                }
            }

            return deviceStatus;
        }

        /// <summary>
        /// Decides registration state without touching the per-user tables. In client-centric mode
        /// the device always reports LOGGED_OUT. Otherwise it reports LOGGED_OUT when the master
        /// database holds at least one UserAccount, and NOT_REGISTERED when it holds none.
        /// </summary>
        public async Task<DeviceStatus> GetDeviceStatusAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            DeviceStatus deviceStatus = DeviceStatus.NOT_REGISTERED;
            if (Settings.Current.IS_CLIENT_CENTRIC())
            {
                deviceStatus = DeviceStatus.LOGGED_OUT;
            }
            else
            {
                // Loads every UserAccount row only to count them, so one account is enough to
                // count as registered.
                var userExist = await _Masterdb.Table<UserAccount>().ToListAsync();
                if (userExist != null && userExist.Count >= 1)
                {
                    deviceStatus = DeviceStatus.LOGGED_OUT;
                }
            }
            return deviceStatus;
        }

        /// <summary>
        /// Registers the device remotely and, on success, upserts the caregiver's UserAccount in
        /// the master database and the UserConfig and CompanyConfig rows in the user database. A
        /// non-success response code returns a TResult with IsSucess left at its default and
        /// nothing saved. A null reply or any failure is logged and rethrown. The persistence steps
        /// are the same as UpdateUserDetails.
        /// </summary>
        public async Task<TResult> RegisterDeviceAsync(JDeviceRegistrationRequestParams Params)
        {
            try
            {
                var res = new TResult();
                var response = await _draveToService.RegisterDeviceAsync(Params);

                // A null reply is treated as an error; the exception carries the default
                // ErrorCodes value.
                if (response == null) { throw new BrareMexException(default(ErrorCodes)); }

                res.Code = response.Error.ResponseCode;
                res.Message = response.Error.Message;

                // The reply's code and message are already copied into res here, so a failed
                // registration returns them to the caller unchanged.
                if (response.Error.ResponseCode != (int)BrareMexResonseCode.SUCCESS) return res;

                bool isNew = false;
                // The server's UserID is turned into an int and paired with CompanyId as the
                // lookup key. The master database keeps one account per caregiver and company
                // pair.
                var careGiverid = Convert.ToInt32(response.UserID);
                var referenceId = response.CompanyId;

                var usermaster = await _Masterdb.Table<UserAccount>().Where(x => (x.CaregiveId == careGiverid && x.ReferenceId == referenceId)).FirstOrDefaultAsync();
                if (usermaster == null)
                {
                    isNew = true;
                    // New accounts get their own database file name built from both keys: company
                    // 12 and caregiver 34 give "Braremex_12_34.sqlite". RegisteredOn is set only
                    // at creation, so later logins do not change it.
                    usermaster = new UserAccount { CaregiveId = careGiverid, ReferenceId = referenceId, ReferenceDb = $"Braremex_{referenceId}_{careGiverid}.sqlite", RegisteredOn = DateTime.UtcNow };
                }

                // Name, company and home-watch flag are refreshed on every registration, for
                // existing accounts too.
                usermaster.UserName = response.FullName;
                usermaster.CompanyName = response.CompanyName;
                usermaster.IsHomeWatchUser = response.IsHomeWatchUser;

                // The master row is saved before the transaction below and outside it, so it stays
                // saved even if the user-database transaction fails.
                if (isNew) await _Masterdb.InsertAsync(usermaster);
                else await _Masterdb.UpdateAsync(usermaster);


                // The user and company upserts share one transaction on _db, so if either one
                // throws, neither is committed.
                await _db.RunInTransactionAsync((trans) =>
                {
                    try
                    {
                        // The isNew flag is reused from the master upsert, so it must be reset
                        // before each lookup. Otherwise a new master account would force an Insert
                        // of an existing UserConfig.
                        isNew = false;

                        // UserConfig is matched by the server's UserNo, not by UserID; UserID is
                        // stored separately in USER_ID.
                        var userdb = trans.Table<UserConfig>().Where(x => x.ID == response.UserNo).FirstOrDefault();

                        var companydb = trans.Table<CompanyConfig>().Where(x => x.ID == response.CompanyId).FirstOrDefault();

                        if (userdb == null)
                        {
                            isNew = true;
                            userdb = new UserConfig();
                        }

                        userdb.ID = response.UserNo;
                        userdb.USER_ID = response.UserID;
                        userdb.COMPANY_ID = response.CompanyId;
                        // The token saved here is what MigrateOldUserAndGetDeviceStatusAsync
                        // checks later to report LOGGED_OUT.
                        userdb.APP_TOKEN = response.TokenNo;
                        userdb.FIRST_NAME = response.FirstName;
                        userdb.LAST_NAME = response.LastName;
                        userdb.IS_HOMEWATCH_USER = response.IsHomeWatchUser;
                        userdb.FULL_NAME = response.FullName;

                        if (isNew) trans.Insert(userdb);
                        else trans.Update(userdb);

                        // Reset again so the company upsert makes its own insert-or-update choice,
                        // independent of the user row's result.
                        isNew = false;

                        if (companydb == null)
                        {
                            isNew = true;
                            companydb = new CompanyConfig();
                        }


                        companydb.ID = response.CompanyId;
                        companydb.COMPANY_NAME = response.CompanyName;

                        if (isNew) trans.Insert(companydb);
                        else trans.Update(companydb);
                    }
                    catch (Exception ex)
                    {
                        Utils.WriteException(ex);
                        // Rethrowing inside the lambda makes RunInTransactionAsync fail and roll
                        // back, which the outer catch then logs a second time.
                        throw ex;
                    }
                });

                res.IsSucess = true;
                return res;
            }
            catch (Exception ex)
            {
                Utils.WriteException(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Authenticates remotely and returns the service's reply object itself, not a TResult.
        /// Callers must check Error.ResponseCode themselves. The early return on failure and the
        /// normal return give back the same object, and nothing is stored locally.
        /// </summary>
        public async Task<JAuthenticateRespose> AuthenticateAsync(JAuthenticateParams par)
        {
            try
            {
                var res = new TResult();
                var response = await _draveToService.AuthenticateAsync(par);

                if (response == null) { throw new BrareMexException(default(ErrorCodes)); }

                res.Code = response.Error.ResponseCode;
                res.Message = response.Error.Message;

                if (response.Error.ResponseCode != (int)BrareMexResonseCode.SUCCESS) return response;
                res.IsSucess = true;
                return response;
            }
            catch (Exception ex)
            {
                Utils.WriteException(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Downloads the company configuration for the current user and saves it into the single
        /// local CompanyConfig row. Several flags are also copied into Settings.Current for direct
        /// use elsewhere. A non-success code is written to the log and returned without changing
        /// anything.
        /// </summary>
        public async Task<TResult> GetUserInfo(JUserInfoParams par)
        {
            try
            {
                var res = new TResult();
                var response = await _draveToService.GetUserInfo(par);

                if (response == null) { throw new BrareMexException(default(ErrorCodes)); }

                res.Code = response.Error.ResponseCode;
                res.Message = response.Error.Message;

                if (response.Error.ResponseCode != (int)BrareMexResonseCode.SUCCESS)
                {
                    Utils.WriteLog("SetupService", "GetUserInfo", string.Format("something wrong, Response Code: {0}", response.Error.ResponseCode));

                    return res;
                }

                // Takes the first CompanyConfig row without filtering by id, so this works as a
                // one-company table. When a row exists, its ID is overwritten with the server's
                // CompanyId below.
                var company = await _db.Table<CompanyConfig>().FirstOrDefaultAsync();

                bool isNew = false;

                if (company == null)
                {
                    isNew = true;
                    company = new CompanyConfig();
                }

                company.ID = response.CompanyConfig.CompanyId;
                company.COMPANY_NAME = response.CompanyConfig.CompanyName;
                company.PAST_DAY_SCHEDULES = response.CompanyConfig.PastDaySchedule;
                company.FUTURE_DAY_SCHEDULES = response.CompanyConfig.FutureDaySchedule;
                company.SESSION_TIMEOUT_LIMIT = response.CompanyConfig.SessionTimeOutLimit;
                company.MAX_DISTANCE_RANGE = response.CompanyConfig.MaxDistanceLimit;
                company.CLIENT_LOC_VALIDATION_REQUIRED = response.CompanyConfig.ClientLocValidationRequired;
                company.CAN_CHECK_IN_CHECK_OUT = response.CompanyConfig.CanCheckInOut;
                company.ENFORCE_MAX_DISTANCE_VERIFICATION = response.CompanyConfig.EnforceMaxDistanceVerification;
                company.USE_FINAL_CHECKOUT_TIME = response.CompanyConfig.UseFinalCheckOutTime;
                company.AIDE_TASKS_INCLUDE = response.CompanyConfig.AideTaskInclude;
                company.AIDE_TASKS_MANDATORY = response.CompanyConfig.AideTaskMandatory;
                company.ADL_IADL_INCLUDE = response.CompanyConfig.ADLIADLInclude;
                company.ADL_IADL_MANDATORY = response.CompanyConfig.ADLIADLMandatory;
                company.CLIENT_SIGN_INCLUDE = response.CompanyConfig.ClientSignInclude;
                company.CLIENT_SIGN_MANDATORY = response.CompanyConfig.ClientSignMandatory;
                company.CAREGIVER_SIGN_INCLUDE = response.CompanyConfig.CaregiverSignInclude;
                company.CAREGIVER_SIGN_MANDATORY = response.CompanyConfig.CaregiverSignMandatory;
                company.SHIFT_NOTES_INCLUDE = response.CompanyConfig.ShiftNoteInclude;
                company.SHIFT_NOTES_MANDATORY = response.CompanyConfig.ShiftNoteMandatory;
                company.BREAK_TIME_INCLUDE = response.CompanyConfig.BreakTimeInclude;
                company.MILEAGE_INCLUDE = response.CompanyConfig.CanEditMileage;
                company.MILEAGE_MANDATORY = response.CompanyConfig.CanMileageMandatory;
                company.DESTINATION_INCLUDE = response.CompanyConfig.DestinationInclude;
                company.DESTINATION_MANDATORY = response.CompanyConfig.DestinationMandatory;
                company.CAREGIVER_ACK_INCLUDE = response.CompanyConfig.CaregiverAckInclde;
                company.CAREGIVER_ACK_MANDATORY = response.CompanyConfig.CaregiverAckMandatory;
                company.SCHEDULE_NOTE_INCLUDE = response.CompanyConfig.ScheduleNoteInclude;
                company.IS_BREAK_TIME_AUTO = response.CompanyConfig.IsBreakTimeAuto;
                // The unread message count goes only to Settings, not to the company row.
                Settings.Current.UNREAD_MESSAGE_COUNT = response.CompanyConfig.MessageCount;

                company.POC_TYPE_INCLUDE = response.CompanyConfig.PocTypeIncluded;
                company.CLIENT_PHOTO_INCLUDE = response.CompanyConfig.IsClientPhotoIncluded;
                company.SHOW_CLIENT_PHOTO = response.CompanyConfig.ShowClientPhoto;
                company.SHOW_CLIENT_SHIFT_NOTES = response.CompanyConfig.ShowClientShiftNotes;
                // These Settings assignments copy the same server value that was just written to
                // the company row. The two must be kept in step when a field is added or renamed.
                Settings.Current.IS_SHOW_CLIENT_SHIFTNOTES = response.CompanyConfig.ShowClientShiftNotes;

                company.VITALS_INCLUDE = response.CompanyConfig.VitalInclude;
                company.VITALS_MANDATORY = response.CompanyConfig.VitalsMandatory;
                company.VITAL_SIGN = response.CompanyConfig.VITAL_SIGN;
                company.TaskNotDoneInclude = response.CompanyConfig.TaskNotDoneInclude;
                company.TaskNotDoneMandatory = response.CompanyConfig.TaskNotDoneMandatory;
                Settings.Current.IS_TASK_NOTDONE_INCLUDE_REASON = response.CompanyConfig.TaskNotDoneInclude;
                Settings.Current.IS_TASK_NOTDONE_MANDATORY_REASON = response.CompanyConfig.TaskNotDoneMandatory;
                company.PocAckInclude = response.CompanyConfig.PocAckInclude;
                company.PocAckMandatory = response.CompanyConfig.PocAckmandatory;
                Settings.Current.POC_ACK_URL = response.CompanyConfig.PocAckUrl;
                company.SurveryQuestionInclude = response.CompanyConfig.SurveryQuestionInclude;
                company.SurveyQuestionMandatory = response.CompanyConfig.SurveyQuestionMandatory;
                company.TaskDeclinedInclude = response.CompanyConfig.TaskDeclinedReasonInclude;
                company.TaskDeclinedMandatory = response.CompanyConfig.TaskDeclinedReasonMandatory;
                Settings.Current.IS_TASK_DECLINED_INCLUDE_REASON = response.CompanyConfig.TaskDeclinedReasonInclude;
                Settings.Current.IS_TASK_DECLINED_MANDATORY_REASON = response.CompanyConfig.TaskDeclinedReasonMandatory;
                company.CanCreateCDSSchedule = response.CompanyConfig.CanCreateCDSSchedule;
                Settings.Current.CAN_CREATE_CDS_SCHEDULE = response.CompanyConfig.CanCreateCDSSchedule;


                company.COVID19Include = response.CompanyConfig.COVIDQuestionInclude;
                company.COVID19Mandatory = response.CompanyConfig.COVIDQuestionMandatory;
                // The screening message is stored only in Settings; the company row gets just the
                // include and mandatory flags.
                Settings.Current.COIVD19ScreeningMSg = response.CompanyConfig.COVIDScreeningMSG;
                Settings.Current.COVID19_SCREENING_MANDATORY = response.CompanyConfig.COVIDQuestionMandatory;

                company.VoiceRecordingInclude = response.CompanyConfig.VoiceRecordingInclude;
                company.VoiceRecordingMandatory = response.CompanyConfig.VoiceRecordingMandatory;

                company.PatientIdentificationInclude = response.CompanyConfig.PatientIdentificationInclude;
                company.PatientIdentificationMandatory = response.CompanyConfig.PatientIdentificationMandatory;
                Settings.Current.PATIENT_Identifier_MANDATORY = response.CompanyConfig.PatientIdentificationMandatory;
                company.patientIdentifier = response.CompanyConfig.PatientIdentifier;


                company.HideClientDetails = response.CompanyConfig.HideClientDetails;
                Settings.Current.HideClientDetail = response.CompanyConfig.HideClientDetails;



                company.IsCgbadgeEnabled = response.CompanyConfig.IsClientBadgeVisible;
                Settings.Current.Is_CG_Badge_Enabled = response.CompanyConfig.IsClientBadgeVisible;

                #region AbleToAnswer

                company.AbleToAnswerSurveyAndAideTAsk = response.CompanyConfig.AbleToAnswerSurveyAndAideTAsk;
              
                Settings.Current.IsAbleToAnswerSurveyAndAideTAsk = response.CompanyConfig.AbleToAnswerSurveyAndAideTAsk;
                #endregion
                // Insert or update based on whether a row was found above. Settings have already
                // been changed at this point, so a database failure here leaves Settings updated
                // while the table is not.
                if (isNew) await _db.InsertAsync(company);
                else await _db.UpdateAsync(company);

                res.IsSucess = true;
                return res;
            }
            catch (Exception ex)
            {
                Utils.WriteException(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Wipes the signed-in user's local data and ends the session. Eight tables are emptied
        /// with separate DELETE statements that are not in a transaction. The remaining tables are
        /// cleared in one transaction through Database.ClearTableData. Any exception stops the
        /// sequence, leaving earlier tables already empty and the session still active.
        /// </summary>
        public async Task<bool> UnregisterUser(CancellationToken cancellationToken = default(CancellationToken))
        {
            await _db.ExecuteAsync(string.Format("Delete from AppConfig"));
            await _db.ExecuteAsync(string.Format("Delete from UserConfig"));
            await _db.ExecuteAsync(string.Format("Delete from CompanyConfig"));
            await _db.ExecuteAsync(string.Format("Delete from ClientsInfo"));
            await _db.ExecuteAsync(string.Format("Delete from ScheduleInfo"));
            await _db.ExecuteAsync(string.Format("Delete from ScheduleAideTask"));
            await _db.ExecuteAsync(string.Format("Delete from MessageInfo"));
            await _db.ExecuteAsync(string.Format("Delete from BreakTimeInfo"));


            // These tables are cleared by type rather than by table name, and inside one
            // transaction, so either all of them are cleared or none are.
            await _db.RunInTransactionAsync((trans) =>
            {
             
                Database.ClearTableData(trans, typeof(VitalBloodGulcose));
                Database.ClearTableData(trans, typeof(VitalBP));
                Database.ClearTableData(trans, typeof(VitalO2Sat));
                Database.ClearTableData(trans, typeof(VitalPulse));
                Database.ClearTableData(trans, typeof(VitalTemp));
                Database.ClearTableData(trans, typeof(VitalWeight));
                Database.ClearTableData(trans, typeof(DraftMessage1));
                Database.ClearTableData(trans, typeof(DmasSurveyQuestion));
                Database.ClearTableData(trans, typeof(PatientIdentifier1));

                Database.ClearTableData(trans, typeof(AudioRecording));
                Database.ClearTableData(trans, typeof(COVIDScreeningQuestion));
                
            });
            // Runs only after every delete has succeeded, and is the last step before returning
            // true.
            Settings.Current.KillUserSession();
            return true;
        }

        /// <summary>
        /// Sends the logout audit and returns true whatever the reply contains. Only an exception
        /// from the remote call stops the true result.
        /// </summary>
        public async Task<bool> UpdateLogoutAudit(JBaseParams Params)
        {
            await _draveToService.UpdateLogoutAudit(Params);
            return true;
        }

        /// <summary>
        /// Fetches app-update information and, on success, stores the version, mandatory flag,
        /// message, warning counter and availability flag in Settings. Unlike most methods here
        /// there is no catch, so exceptions reach the caller without being logged. A null reply
        /// still throws BrareMexException.
        /// </summary>
        public async Task<TResult> GetAppUpdate(JAppUpdateParam Params)
        {
            var res = new TResult();
            var response = await _draveToService.GetAppUpdate(Params);

            if (response == null) { throw new BrareMexException(default(ErrorCodes)); }

            res.Code = response.Error.ResponseCode;
            res.Message = response.Error.Message;

            if (response.Error.ResponseCode != (int)BrareMexResonseCode.SUCCESS) return res;

            Settings.Current.NEW_APP_VERSION = response.NewAppVersion;
            Settings.Current.IS_APP_UPDATE_MANDATORY = response.IsAppUpdateMandatory;
            Settings.Current.APP_UPDATE_MESSAGE = response.AppUpdateMessage;
            Settings.Current.UPDATE_WARNING_COUNTER = response.UpdateWarningCounter;
            Settings.Current.IS_NEW_VERSION_AVAILABLE = response.IsNewVersonAvailable;
            res.IsSucess = true;
            return res;
        }

        /// <summary>
        /// Sends the push-notification token to the server. IS_TOKEN_UPDATEDTOSERVER is set to true
        /// only for a SUCCESS code; it is never set back to false here.
        /// </summary>
        public async Task<TResult> UpdateNotificationTokenToServer(JUpdateTokenParams par)
        {
            try
            {
                var res = new TResult();
                var response = await _draveToService.UpdateNotificationTokenToServer(par);

                if (response == null) { throw new BrareMexException(default(ErrorCodes)); }

                res.Code = response.Error.ResponseCode;
                res.Message = response.Error.Message;

                if (response.Error.ResponseCode != (int)BrareMexResonseCode.SUCCESS) return res;
                res.IsSucess = true;

                if (response.Error.ResponseCode == (int)BrareMexResonseCode.SUCCESS)
                {
                    Core.Utility.Settings.Current.IS_TOKEN_UPDATEDTOSERVER = true;
                }
                return res;
            }
            catch (Exception ex)
            {
                Utils.WriteException(ex);
                throw ex;
            }
        }

        /// <summary>
        /// First half of two-step registration: calls the same remote registration as
        /// RegisterDeviceAsync but saves nothing and returns the reply whatever its code. The
        /// caller should check the code before passing the reply to UpdateUserDetails.
        /// </summary>
        public async Task<JDeviceRegisterResponse> RegisterDeviceOnServerAsync(JDeviceRegistrationRequestParams Params)
        {
            try
            {
                var res = new TResult();
                var response = await _draveToService.RegisterDeviceAsync(Params);

                if (response == null) { throw new BrareMexException(default(ErrorCodes)); }

                res.Code = response.Error.ResponseCode;
                res.Message = response.Error.Message;

                res.IsSucess = true;
                return response;
            }
            catch (Exception ex)
            {
                Utils.WriteException(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Second half of two-step registration: saves a registration reply exactly as the success
        /// path of RegisterDeviceAsync does, into the master UserAccount row and then the user and
        /// company rows in one _db transaction. It does not check the reply's code or null-ness, so
        /// the caller must.
        /// </summary>
        public async Task<TResult> UpdateUserDetails(JDeviceRegisterResponse response)
        {
            try
            {
                var res = new TResult();

                bool isNew = false;
                var careGiverid = Convert.ToInt32(response.UserID);
                var referenceId = response.CompanyId;

                var usermaster = await _Masterdb.Table<UserAccount>().Where(x => (x.CaregiveId == careGiverid && x.ReferenceId == referenceId)).FirstOrDefaultAsync();
                if (usermaster == null)
                {
                    isNew = true;
                    usermaster = new UserAccount { CaregiveId = careGiverid, ReferenceId = referenceId, ReferenceDb = $"Braremex_{referenceId}_{careGiverid}.sqlite", RegisteredOn = DateTime.UtcNow };
                }

                usermaster.UserName = response.FullName;
                usermaster.CompanyName = response.CompanyName;
                usermaster.IsHomeWatchUser = response.IsHomeWatchUser;

                if (isNew) await _Masterdb.InsertAsync(usermaster);
                else await _Masterdb.UpdateAsync(usermaster);


                await _db.RunInTransactionAsync((trans) =>
                {
                    try
                    {
                        // Reset before each lookup because the flag still holds the master
                        // upsert's result.
                        isNew = false;

                        var userdb = trans.Table<UserConfig>().Where(x => x.ID == response.UserNo).FirstOrDefault();

                        var companydb = trans.Table<CompanyConfig>().Where(x => x.ID == response.CompanyId).FirstOrDefault();

                        if (userdb == null)
                        {
                            isNew = true;
                            userdb = new UserConfig();
                        }

                        userdb.ID = response.UserNo;
                        userdb.USER_ID = response.UserID;
                        userdb.COMPANY_ID = response.CompanyId;
                        userdb.APP_TOKEN = response.TokenNo;
                        userdb.FIRST_NAME = response.FirstName;
                        userdb.LAST_NAME = response.LastName;
                        userdb.IS_HOMEWATCH_USER = response.IsHomeWatchUser;
                        userdb.FULL_NAME = response.FullName;

                        if (isNew) trans.Insert(userdb);
                        else trans.Update(userdb);

                        isNew = false;

                        if (companydb == null)
                        {
                            isNew = true;
                            companydb = new CompanyConfig();
                        }


                        companydb.ID = response.CompanyId;
                        companydb.COMPANY_NAME = response.CompanyName;

                        if (isNew) trans.Insert(companydb);
                        else trans.Update(companydb);
                    }
                    catch (Exception ex)
                    {
                        Utils.WriteException(ex);
                        throw ex;
                    }
                });

                res.IsSucess = true;
                return res;
            }
            catch (Exception ex)
            {
                Utils.WriteException(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Registers a client device remotely and returns the raw reply whatever its code, throwing
        /// only when the reply is null. Saving happens separately in UpdateClientDetails.
        /// </summary>
        public async Task<JDeviceRegisterForClientResponse> RegisterDeviceForClient(JDeviceRegistrationForClientParams Params)
        {
            try
            {
                var res = new TResult();
                var response = await _draveToService.RegisterDeviceForClient(Params);

                if (response == null) { throw new BrareMexException(default(ErrorCodes)); }

                res.Code = response.Error.ResponseCode;
                res.Message = response.Error.Message;

                res.IsSucess = true;

                return response;
            }
            catch (Exception ex)
            {
                Utils.WriteException(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Saves a client registration reply into UserConfig and CompanyConfig in one transaction.
        /// Unlike UpdateUserDetails, it does not create or update any UserAccount in the master
        /// database. There is no check of the reply's code or null-ness.
        /// </summary>
        public async Task<TResult> UpdateClientDetails(JDeviceRegisterForClientResponse response)
        {
            try
            {
                var res = new TResult();
                // Starts false so the first lookup inside the transaction decides the user row's
                // insert or update, then is reset for the company row.
                bool isNew = false;

                await _db.RunInTransactionAsync((trans) =>
                {
                    try
                    {
                        var userdb = trans.Table<UserConfig>().Where(x => x.ID == response.UserNo).FirstOrDefault();

                        var companydb = trans.Table<CompanyConfig>().Where(x => x.ID == response.CompanyId).FirstOrDefault();

                        if (userdb == null)
                        {
                            isNew = true;
                            userdb = new UserConfig();
                        }

                        userdb.ID = response.UserNo;
                        userdb.USER_ID = response.UserID;
                        userdb.COMPANY_ID = response.CompanyId;
                        userdb.APP_TOKEN = response.TokenNo;
                        userdb.FIRST_NAME = response.FirstName;
                        userdb.LAST_NAME = response.LastName;
                        userdb.IS_HOMEWATCH_USER = response.IsHomeWatchUser;
                        userdb.FULL_NAME = response.FullName;

                        if (isNew) trans.Insert(userdb);
                        else trans.Update(userdb);

                        isNew = false;

                        if (companydb == null)
                        {
                            isNew = true;
                            companydb = new CompanyConfig();
                        }


                        companydb.ID = response.CompanyId;
                        companydb.COMPANY_NAME = response.CompanyName;

                        if (isNew) trans.Insert(companydb);
                        else trans.Update(companydb);
                    }
                    catch (Exception ex)
                    {
                        Utils.WriteException(ex);
                        throw ex;
                    }
                });

                res.IsSucess = true;
                return res;
            }
            catch (Exception ex)
            {
                Utils.WriteException(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Authenticates a caregiver against a client-registered device and returns the raw reply.
        /// On SUCCESS only, the caregiver's full name, user number and login id (CG_ID as a string)
        /// are stored in Settings. On failure, Settings are left as they were.
        /// </summary>
        public async Task<JAuthenticateRespose> AuthenticateCGLoginForClient(JAuthenticateCGParams par)
        {
            try
            {
                var res = new TResult();
                var response = await _draveToService.AuthenticateCGForClient(par);

                if (response == null) { throw new BrareMexException(default(ErrorCodes)); }

                res.Code = response.Error.ResponseCode;
                res.Message = response.Error.Message;

                if (response.Error.ResponseCode != (int)BrareMexResonseCode.SUCCESS) return response;
                Settings.Current.USER_FULL_NAME = response.CG_FULL_NAME;
                Settings.Current.REG_CLIENT_CG_ID = response.UserNo;
                Settings.Current.REG_CLIENT_CG_LOGINID = response.CG_ID.ToString();
                res.IsSucess = true;
                return response;
            }
            catch (Exception ex)
            {
                Utils.WriteException(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Checks a caregiver's access for a client device and returns the raw reply. Unlike
        /// AuthenticateCGLoginForClient, it writes nothing to Settings or the database, so it can
        /// be called repeatedly without side effects here.
        /// </summary>
        public async Task<JAuthenticateRespose> CheckAccessForClient(JAuthenticateCGParams par)
        {
            try
            {
                var res = new TResult();
                var response = await _draveToService.CheckAccessForClient(par);

                if (response == null) { throw new BrareMexException(default(ErrorCodes)); }

                res.Code = response.Error.ResponseCode;
                res.Message = response.Error.Message;

                if (response.Error.ResponseCode != (int)BrareMexResonseCode.SUCCESS) return response;
             
                res.IsSucess = true;
                return response;
            }
            catch (Exception ex)
            {
                Utils.WriteException(ex);
                throw ex;
            }
        }

        #endregion

    }
}
