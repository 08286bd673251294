/*
 * Keeps a local SQLite copy of schedules, aide tasks, break times, survey and screening questions,
 * patient identifiers and audio records in step with a remote service, and turns the stored rows
 * into view items. Most remote methods call _draveToService, throw BrareMexException on a null
 * reply and copy the reply's code and message into a TResult. The ones that cache then empty and
 * refill the matching table. Read methods only query _db and project rows, so they see data only
 * after the matching fetch has run. Most failures are logged with WriteException and rethrown; the
 * question, identifier and audio methods return false or null instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Threading;
using DraveTo.Core.BL.BusinessEntities;
using DraveTo.Core.Models.DataModels;
using DraveTo.Core.Models.JSON;
using DraveTo.Core.SL;
using DraveTo.Core.Utility;
using DraveTo.Core.ViewModels;
using SQLite;

namespace DraveTo.Core.Services
{
    /// <summary>
    /// Every local read and write goes through _db, which this class uses without declaring and so
    /// takes from SqliteService; every server call goes through _draveToService.
    /// </summary>
    public class ScheduleService : SqliteService, IScheduleService
    {
        /// <summary>
        /// Set only by the constructor and read by every method that talks to the server. The null
        /// initializer is always overwritten, and nothing here checks the injected value, so a null
        /// service shows up only when a remote method first dereferences it.
        /// </summary>
        private readonly IDraveToService _draveToService = null;
        #region Constructor
        public ScheduleService(IDraveToService draveToService)
        {
            _draveToService = draveToService;
        }
        #endregion

        #region IScheduleService - Get schedule List Async  
        /// <summary>
        /// Pulls the schedule list and client addresses from the server and rebuilds the
        /// ScheduleInfo and ClientAddress tables from them. ScheduleInfo is emptied on every
        /// non-null reply, whatever its code, and then refilled from any schedules the reply
        /// carries. ClientAddress is emptied only on a SUCCESS reply or when addresses arrive, so a
        /// failing reply with no addresses leaves the old address rows in place.
        /// </summary>
        public async Task<Models.DataModels.TResult> GetScheduleListAsync(JClientsSchedulesParams Params)
        {
            try
            {
                var res = new TResult();

                // The request goes to the server first; the local tables are touched only after a
                // non-null reply arrives.
                var response = await _draveToService.GetScheduleListInfo(Params);

                // A null reply becomes BrareMexException, which the catch below logs and rethrows;
                // no table has been changed at that point, so the cache keeps its previous
                // contents.
                if (response == null)
                    throw new BrareMexException(ApplicationExceptionTypes.UnKnownException);

                // Code and Message are copied for every reply, success or not, so callers get the
                // server's error text even though IsSucess still ends up true at the end of the
                // method.
                res.Code = response.Error.ResponseCode;
                res.Message = response.Error.Message;
                // The two halves of this test differ only in the null check, so together they hold
                // for any reply whose code is SUCCESS. The block therefore empties ScheduleInfo on
                // every successful reply, including one with no schedules, so schedules dropped on
                // the server also disappear locally.
                if ((response.Error.ResponseCode == (int)BrareMexResonseCode.SUCCESS && response.Schedules != null) ||
                    (response.Error.ResponseCode == (int)BrareMexResonseCode.SUCCESS && response.Schedules == null))
                {
                    // Reading one row first means the DELETE runs only when the table has data; on
                    // an empty table the statement is skipped.
                    var schedules = await _db.Table<BL.BusinessEntities.ScheduleInfo>().FirstOrDefaultAsync();
                    if (schedules != null)
                    {
                        await _db.ExecuteAsync(string.Format("Delete from ScheduleInfo"));

                    }
                }
                // Same SUCCESS-only test as above, applied to ClientAddress: a successful reply
                // always empties that table before any new addresses are written.
                if ((response.Error.ResponseCode == (int)BrareMexResonseCode.SUCCESS && response.ClientAddress != null) ||
                    (response.Error.ResponseCode == (int)BrareMexResonseCode.SUCCESS && response.ClientAddress == null))
                {
                    var ClientAddress = await _db.Table<BL.BusinessEntities.ClientAddress>().FirstOrDefaultAsync();
                    if (ClientAddress != null)
                    {
                        await _db.ExecuteAsync(string.Format("Delete from ClientAddress"));

                    }
                }

                if (response.Schedules != null && response.Schedules.Count > 0)
                {
                    // This clear runs even when the reply code is not SUCCESS, so a failing reply
                    // that still carries schedules replaces the table with them.
                    var schedules = await _db.Table<BL.BusinessEntities.ScheduleInfo>().FirstOrDefaultAsync();
                    if (schedules != null)
                    {
                        await _db.ExecuteAsync(string.Format("Delete from ScheduleInfo"));
                    }

                    foreach (JScheduleInfo item in response.Schedules)
                    {
                        // The table was emptied just above, so this lookup on CLIENT_NO and ID
                        // finds a row only when an earlier item in this same reply had the same
                        // pair. That row is then overwritten by the later item instead of being
                        // duplicated.
                        schedules = await _db.Table<BL.BusinessEntities.ScheduleInfo>().Where(x => x.CLIENT_NO ==
                        item.Client_No && x.ID == item.ScheduleID).FirstOrDefaultAsync();
                        if (schedules == null)
                        {
                            schedules = new Core.BL.BusinessEntities.ScheduleInfo();
                            schedules.CLIENT_NO = item.Client_No;
                            schedules.JOBTYPE = item.JobType;
                            schedules.SCHEDULE_DATE = item.ScheduleDate;
                            schedules.ID = item.ScheduleID;
                            schedules.PLANNED_START_TIME = item.PlannedStartTime;
                            schedules.PLANNED_END_TIME = item.PlannedEndTime;
                            schedules.CHECKIN_TIME = item.ActualStartTime;
                            schedules.CHECKOUT_TIME = item.ActualEndTime;
                            schedules.STATUS = item.Status;
                            // The stored name is the last name, a comma and a space, then the
                            // first name, each passed through ToCamelLetter: a last name X and
                            // first name Y give ToCamelLetter(X) + ", " + ToCamelLetter(Y).
                            // GetScheduleDetailsInfoAsync later writes response.ClientName into
                            // the same column without this formatting.
                            schedules.CLIENT_NAME = item.LastName.ToCamelLetter() + ", " + item.FirstName.ToCamelLetter();

                            await _db.InsertAsync(schedules);
                        }
                        else
                        {
                            // The update branch copies the same fields as the insert branch. A
                            // change to one branch has to be made in the other too, or rows
                            // written by the two paths will differ.
                            schedules.CLIENT_NO = item.Client_No;
                            schedules.JOBTYPE = item.JobType;
                            schedules.SCHEDULE_DATE = item.ScheduleDate;
                            schedules.ID = item.ScheduleID;
                            schedules.PLANNED_START_TIME = item.PlannedStartTime;
                            schedules.PLANNED_END_TIME = item.PlannedEndTime;
                            schedules.CHECKIN_TIME = item.ActualStartTime;
                            schedules.CHECKOUT_TIME = item.ActualEndTime;
                            schedules.STATUS = item.Status;
                            schedules.CLIENT_NAME = item.LastName.ToCamelLetter() + ", " + item.FirstName.ToCamelLetter();

                            await _db.UpdateAsync(schedules);
                        }
                    }
                }
                else
                {
                    // No schedules in the reply, success or not: the table is emptied, so the list
                    // screens show nothing instead of stale rows.
                    var schedules = await _db.Table<BL.BusinessEntities.ScheduleInfo>().FirstOrDefaultAsync();
                    if (schedules != null)
                    {
                        await _db.ExecuteAsync(string.Format("Delete from ScheduleInfo"));
                    }
                }

                // Addresses are rewritten only when the reply has at least one. An empty or null
                // list does not clear the table here; that happened above, and only for a
                // successful reply.
                if (response.ClientAddress != null && response.ClientAddress.Count > 0)
                {
                    var ClientAddress = await _db.Table<BL.BusinessEntities.ClientAddress>().FirstOrDefaultAsync();
                    if (ClientAddress != null)
                    {
                        await _db.ExecuteAsync(string.Format("Delete from ClientAddress"));
                    }
                    foreach (JClientAddress item in response.ClientAddress)
                    {
                        ClientAddress = await _db.Table<BL.BusinessEntities.ClientAddress>().Where(x =>
                       x.ID == item.ClientNo).FirstOrDefaultAsync();

                        // Each reply item becomes a fresh entity filled from the response. The
                        // client link is CLIENT_NO, which GetScheduleDetailsInfo later uses to
                        // collect a schedule's addresses.
                        ClientAddress = new Core.BL.BusinessEntities.ClientAddress();
                        ClientAddress.CLIENT_NO = item.ClientNo;
                        ClientAddress.CLIENT_FULL_ADDRESS = item.ClientFullAddress;
                        ClientAddress.CLIENT_LATUTUDE = item.ClientLatitude;
                        ClientAddress.CLIENT_LONGITUDE = item.ClientLongitude;
                        ClientAddress.ADDRESS_TYPE = item.AddressType;
                        ClientAddress.PHONE = item.Phone;
                        ClientAddress.NOTES = item.Notes;

                        if (ClientAddress.ID == 0)
                        {
                            await _db.InsertAsync(ClientAddress);
                        }
                        else
                        {
                            await _db.UpdateAsync(ClientAddress);
                        }
                    }
                }

                // Reached for any non-null reply, so IsSucess means the local tables were
                // processed, not that the server reported SUCCESS. Callers that care about the
                // server outcome must inspect Code.
                res.IsSucess = true;
                return res;
            }
            catch (Exception ex)
            {
                // WriteException records the error, and the same exception object is thrown again
                // so callers still see the failure; this log-then-rethrow shape repeats in most
                // methods below.
                ex.WriteException();
                throw ex;
            }
        }
        #endregion IScheduleService - Get schedule List Async

        #region IScheduleService - Get Schedule Info - Async
        /// <summary>
        /// Fetches one schedule's full details and upserts its ScheduleInfo row keyed by
        /// ScheduleNo, which is the row GetScheduleDetailsInfo reads back. Every column is
        /// rewritten from this reply, so these values replace what the list fetch stored until the
        /// next list refresh empties the table.
        /// </summary>
        public async Task<Models.DataModels.TResult> GetScheduleDetailsInfoAsync(JscheduleDetailsInfoParam Params)
        {
            try
            {
                var res = new TResult();

                var response = await _draveToService.GetScheduleDetailsInfoAsync(Params);
                if (response == null)
                    throw new BrareMexException(ApplicationExceptionTypes.UnKnownException);

                // A failing reply stops here with IsSucess false and no database work, so the
                // previously cached row, if any, stays as it was.
                if (response.Error.ResponseCode != (int)BrareMexResonseCode.SUCCESS)
                    return new TResult { Code = response.Error.ResponseCode, Message = response.Error.Message };

                res.Code = response.Error.ResponseCode;
                res.Message = response.Error.Message;

                bool IsNew = false;
                // The row is matched on ID alone, unlike the list fetch, which also matches
                // CLIENT_NO. IsNew records whether InsertAsync or UpdateAsync is needed at the
                // end.
                var Schedule = await _db.Table<BL.BusinessEntities.ScheduleInfo>().Where(x => x.ID == response.ScheduleNo).FirstOrDefaultAsync();
                if (Schedule == null)
                {
                    IsNew = true;
                    Schedule = new BL.BusinessEntities.ScheduleInfo();
                }
                Schedule.ID = response.ScheduleNo;
                Schedule.CLIENT_NO = response.Client_No;
                Schedule.JOBTYPE = response.JobType;
                Schedule.PLANNED_START_TIME = response.PlannedStartTime;
                Schedule.PLANNED_END_TIME = response.PlannedEndTime;
                Schedule.SCHEDULE_DATE = response.ScheduleDate;
                // CLIENT_NAME takes response.ClientName as given, without the "last, first"
                // formatting the list fetch applies.
                Schedule.CLIENT_NAME = response.ClientName;
                Schedule.STATUS = response.Status;
                Schedule.CHECKIN_LATITUDE = response.CheckInLatitude;
                Schedule.CHECKIN_LONGITUDE = response.CheckInLongitude;
                Schedule.CHECKOUT_LATITUDE = response.CheckOutLatitude;
                Schedule.CHECKOUT_LONGITUDE = response.CheckOutLongitude;
                Schedule.CLIENT_LATITUDE = response.ClientLatitude;
                Schedule.CLIENT_LONGITUDE = response.ClientLongitude;
                Schedule.MILEAGE = response.Mileage;
                Schedule.SHIFT_NOTES = response.ShiftNote;
                Schedule.CAN_CHECK_IN_PAYER_FLAG = response.CanCheckInPayer;
                Schedule.CAREGIVER_ACK = response.CaregiverAck;
                Schedule.CAN_CHECK_IN = response.CanCheckIn;
                Schedule.CAN_CHECK_OUT = response.CanCheckOut;
                Schedule.IS_AIDE_TASK_DONE = response.IsAideTaskDone;
                Schedule.IS_ADL_IADLS_DONE = response.IsAIDLTaskDone;
                Schedule.IS_CLIENT_SIGN_DONE = response.IsClientSignDone;
                Schedule.IS_CAREGIVER_SIGN_DONE = response.IsCaregiverSignDone;
                Schedule.IS_BREAK_TIME_DONE = response.IsBreakTimeDone;
                Schedule.IS_SHIFT_NOTE_DONE = response.IsShiftNoteDone;
                Schedule.CHECKIN_TIME = response.CheckInTime;
                Schedule.CHECKOUT_TIME = response.CheckOutTime;
                Schedule.AIDE_TASK_REASON = response.AideTaskReason;
                Schedule.SCHEDULE_NOTES = response.ScheduleNote;
                Schedule.DESTINATION = response.Destination;
                Schedule.CLIENT_POC_TYPE = response.ClientPocType;
                Schedule.INCLUDE_ADLIADL = response.IncludeADLIADL;
                // IsApproved is not stored on the row. It goes to the app-wide
                // Settings.Current.IS_READ, so that setting reflects whichever schedule's details
                // were fetched last. If given a string other than true or false, Convert.ToBoolean
                // throws FormatException, and the catch logs and rethrows before the row is saved.
                Settings.Current.IS_READ = Convert.ToBoolean(response.IsApproved);
                Schedule.IS_BREAKTIME_ENABLE = response.IsBreakTimeEnable;
                Schedule.IS_MILEAGE_REIMBURSE = response.IsMileageReimbursed;
                Schedule.SKIP_LOCATION_VERIFICATION = response.SkipLocationVerification;
                Schedule.IS_MANDATORY_TASK_DONE = response.IsMandatoryTaskDone;
                Schedule.IS_PHOTO_CAPTURED = response.IsClientPhotoDone;
                Schedule.ALLOW_EMP_PHOTO_UPLOAD = response.AllowEmptoUploadShiftPic;
                Schedule.ClientVitalSign = response.ClientVitalSign;
                Schedule.IsAllVitalSignAdded = response.IsAllVitalsAdded;
                Schedule.IsPocAcknowledged = response.IsPocAcknowledged;
                Schedule.IsEnableDmas90 = response.IsEnableDMAS90;
                Schedule.IsDmas90QuestionAnswered = response.IsDMAS90Answered;
                Schedule.IsCOVID19Answered = response.IsCOVID19Answered;
                Schedule.IsVoiceRecorded = response.IsVoiceRecorded;
                Schedule.IsPatientIdentifierSelected = response.IsPatientiIdentiferSlected;

                // Insert for a schedule not yet cached, otherwise update; both paths save the same
                // entity filled above.
                if (IsNew)
                    await _db.InsertAsync(Schedule);
                else
                    await _db.UpdateAsync(Schedule);
                res.IsSucess = true;
                return res;
            }
            catch (Exception ex)
            {
                ex.WriteException();
                throw ex;
            }
        }

        /// <summary>
        /// Builds the detail view from the cached ScheduleInfo row plus the client's stored
        /// addresses; nothing here calls the server. The row must already exist, normally written
        /// by GetScheduleDetailsInfoAsync or the list fetch. When it is missing, s is null, the
        /// first property read throws NullReferenceException, and the catch logs and rethrows it.
        /// </summary>
        public async Task<ScheduleDetails> GetScheduleDetailsInfo(int scheduleNo, CancellationToken cancellationToken = default)
        {
            try
            {
                var s = await _db.Table<BL.BusinessEntities.ScheduleInfo>().Where(x => x.ID == scheduleNo).FirstOrDefaultAsync();
                // PLANNED_TIME joins start and end with " - ", so a start of 9:00 and an end of
                // 11:00 show as "9:00 - 11:00". MILEAGE becomes null only when three things hold:
                // mileage is 0, the schedule is not reimbursed, and there is no destination.
                // Mileage 0 with IS_MILEAGE_REIMBURSE true, or with any destination text, is shown
                // as 0.
                var schedule = new ScheduleDetails
                {
                    PLANNED_TIME = s.PLANNED_START_TIME + " - " + s.PLANNED_END_TIME,
                    SCHEDULE_DATE = s.SCHEDULE_DATE,
                    JOB_TYPE = s.JOBTYPE,
                    SCHEDULE_STATUS = s.STATUS,
                    CLIENT_NO = s.CLIENT_NO,
                    CLIENT_NAME = s.CLIENT_NAME,
                    CHECKIN_TIME = s.CHECKIN_TIME,
                    CHECKOUT_TIME = s.CHECKOUT_TIME,
                    MILEAGE = s.MILEAGE == 0 && !s.IS_MILEAGE_REIMBURSE && string.IsNullOrEmpty(s.DESTINATION) ? (float?)null : s.MILEAGE,
                    CAN_CHECKIN = s.CAN_CHECK_IN,
                    CLIENT_LATITUDE = s.CLIENT_LATITUDE,
                    CLIENT_LONGITUDE = s.CLIENT_LONGITUDE,
                    CAN_CHECKIN_OUT_PAYER_FLAG = s.CAN_CHECK_IN_PAYER_FLAG,
                    SCHEDULE_NOTE = s.SCHEDULE_NOTES,
                    DESTINATION = s.DESTINATION,
                    CLIENT_POC_TYPE = s.CLIENT_POC_TYPE,
                    INCLUDE_ADLIADL = s.INCLUDE_ADLIADL,
                    CHECK_IN_LAT = s.CHECKIN_LATITUDE,
                    CHECK_IN_LONG = s.CHECKIN_LONGITUDE,
                    CHECK_OUT_LAT = s.CHECKOUT_LATITUDE,
                    CHECK_OUT_LONG = s.CHECKOUT_LONGITUDE,
                    IS_CAREGIVER_SIGN_ACK = s.CAREGIVER_ACK,
                    CLIENT_SIGN_DONE = s.IS_CLIENT_SIGN_DONE,
                    CG_SIGN_DONE = s.IS_CAREGIVER_SIGN_DONE,
                    DAILY_TASK_DONE = s.IS_AIDE_TASK_DONE,
                    ADL_IADL_DONE = s.IS_ADL_IADLS_DONE,
                    SHIFT_NOTE_DONE = s.IS_SHIFT_NOTE_DONE,
                    BREAK_TIME_DONE = s.IS_BREAK_TIME_DONE,
                    IS_BREAK_TIME_ENABLED = s.IS_BREAKTIME_ENABLE,
                    IS_MILEAGE_REIMBURSED = s.IS_MILEAGE_REIMBURSE,
                    CAN_SKIP_LOC = s.SKIP_LOCATION_VERIFICATION,
                    IS_MANDATORY_TASK_DONE = s.IS_MANDATORY_TASK_DONE,
                    IS_PHOTO_CAPTURED = s.IS_PHOTO_CAPTURED,
                    AllowEmptoUploadShiftPic = s.ALLOW_EMP_PHOTO_UPLOAD,
                    ClientVitalSign = s.ClientVitalSign,
                    IsAllVitalsAdded = s.IsAllVitalSignAdded,
                    IsPocAcknowledged = s.IsPocAcknowledged,
                    IsEnableDmas90 = s.IsEnableDmas90,
                    IsDmas90QuestionAnswered = s.IsDmas90QuestionAnswered,
                    IsCOVID19Answerd = s.IsCOVID19Answered,
                    IsVoiceRecorded = s.IsVoiceRecorded,
                    IsPatientIdentifierSelected = s.IsPatientIdentifierSelected
                };
                // All address rows sharing the schedule's CLIENT_NO are attached, each reduced to
                // its coordinates and client number; a client with no stored addresses gets an
                // empty list.
                var ClientAdres = await _db.Table<BL.BusinessEntities.ClientAddress>().Where(x => x.CLIENT_NO == s.CLIENT_NO).ToListAsync();
                if (ClientAdres != null)
                {
                    var additionalAddresses = ClientAdres.Select(t => new ClientAdditionalAdddres()
                    {
                        CLIENT_LATITUDE = t.CLIENT_LATUTUDE,
                        CLIENT_LONGITUDE = t.CLIENT_LONGITUDE,
                        CLIENT_NO = t.CLIENT_NO
                    }).ToList();
                    schedule.ClientAddress = additionalAddresses;
                }
                return schedule;
            }
            catch (Exception ex)
            {
                ex.WriteException();
                throw ex;
            }
        }


        /// <summary>
        /// Maps every cached schedule, from any date, to a list item, newest date first by
        /// ConvertDate on the stored SCHEDULE_DATE. The query is not awaited; the mapping runs in a
        /// continuation. Reading t.Result there rethrows a failed query as AggregateException,
        /// which then faults the returned task.
        /// </summary>
        public Task<List<SchedueleItem>> GetScheduleList(CancellationToken cancellationToken = default)
        {

            List<SchedueleItem> schedules = null;
            var Response = _db.Table<BL.BusinessEntities.ScheduleInfo>().ToListAsync();

            return
               Response.ContinueWith(t =>
               {
                   // A null result leaves schedules null, so callers can receive null instead of
                   // an empty list.
                   if (t.Result != null)
                   {
                       schedules = t.Result.Select(s => new SchedueleItem()
                       {
                           ScheduleNo = s.ID,

                           Date = s.SCHEDULE_DATE,
                           TimeSpan = s.PLANNED_START_TIME + " - " + s.PLANNED_END_TIME,
                           JobType = s.JOBTYPE,
                           status = s.STATUS,
                           ClientName = s.CLIENT_NAME
                       }).OrderByDescending(i => i.Date.ConvertDate()).ToList();
                   }
                   return schedules;
               });
        }

        /// <summary>
        /// Returns cached schedules whose date, after ConvertDate, falls on today's local date,
        /// earliest planned start first.
        /// </summary>
        public async Task<List<SchedueleItem>> GetTodaysScheduleAsync(CancellationToken cancellationToken = default)
        {
            var DBSchedules = await _db.Table<ScheduleInfo>().ToListAsync();
            // TimeSpanOrderBy parses PLANNED_START_TIME with DateTime.Parse in the current
            // culture. A time-only value such as 08:30 gets today's date, which is enough to order
            // times within a day. The projection runs for every row before the date filter, so one
            // unparseable start time on any date throws FormatException and, with no catch here,
            // fails the whole call.
            var schedules = DBSchedules.Select(s => new SchedueleItem()
            {
                ScheduleNo = s.ID,
                Date = s.SCHEDULE_DATE,
                TimeSpan = s.PLANNED_START_TIME + " - " + s.PLANNED_END_TIME,
                JobType = s.JOBTYPE,
                status = s.STATUS,
                ClientName = s.CLIENT_NAME,
                TimeSpanOrderBy = DateTime.Parse(s.PLANNED_START_TIME)
            }).Where(i => (i.Date.ConvertDate()).Date.Equals(DateTime.Now.Date))
              .OrderBy(i => i.TimeSpanOrderBy).ToList();

            return schedules;
        }

        /// <summary>
        /// Schedules dated strictly before today, most recent day first and earliest start first
        /// within a day. For rows at yesterday 14:00, yesterday 08:00 and two days ago 10:00, the
        /// order is yesterday 08:00, yesterday 14:00, two days ago 10:00. Today's rows belong to
        /// GetTodaysScheduleAsync and later ones to GetUpcomingScheduleAsync, so the three lists
        /// split the table by date. The same Parse rule as the today list applies to every row.
        /// </summary>
        public async Task<List<SchedueleItem>> GetPreviousScheduleAsync(CancellationToken cancellationToken = default)
        {
            var DBSchedules = await _db.Table<ScheduleInfo>().ToListAsync();

            var schedules = DBSchedules.Select(s => new SchedueleItem()
            {
                ScheduleNo = s.ID,
                Date = s.SCHEDULE_DATE,
                TimeSpan = s.PLANNED_START_TIME + " - " + s.PLANNED_END_TIME,
                JobType = s.JOBTYPE,
                status = s.STATUS,
                TimeSpanOrderBy = DateTime.Parse(s.PLANNED_START_TIME),
                ClientName = s.CLIENT_NAME
            }).Where(i => (i.Date.ConvertDate()).Date.CompareTo(DateTime.Now.Date) < 0)
              .OrderByDescending(i => i.Date.ConvertDate()).ThenBy(i => i.TimeSpanOrderBy).ToList();

            return schedules;
        }

        /// <summary>
        /// Schedules dated strictly after today, soonest day first and earliest start first within
        /// each day. Every row is parsed as in the today list, so one bad start time fails this
        /// list too.
        /// </summary>
        public async Task<List<SchedueleItem>> GetUpcomingScheduleAsync(CancellationToken cancellationToken = default)
        {
            var DBSchedules = await _db.Table<ScheduleInfo>().ToListAsync();
            var schedules = DBSchedules.Select(s => new SchedueleItem()
            {
                ScheduleNo = s.ID,
                Date = s.SCHEDULE_DATE,
                TimeSpan = s.PLANNED_START_TIME + " - " + s.PLANNED_END_TIME,
                JobType = s.JOBTYPE,
                status = s.STATUS,
                TimeSpanOrderBy = DateTime.Parse(s.PLANNED_START_TIME),
                ClientName = s.CLIENT_NAME

            }).Where(i => (i.Date.ConvertDate()).Date.CompareTo(DateTime.Now.Date) > 0)
              .OrderBy(i => i.Date.ConvertDate()).ThenBy(i => i.TimeSpanOrderBy).ToList();

            return schedules;
        }
        #endregion IScheduleService - Get Schedule Info - Async


        #region IScheduleService - Post Update Schedule
        /// <summary>
        /// Sends the check-in to the server and returns its reply unchanged, error block included.
        /// The cached ScheduleInfo row is not touched here; UpdateCheckInStatusAsync is what writes
        /// STATUS and CHECKIN_TIME locally.
        /// </summary>
        public async Task<JSchedulesUpdateResponse> UpdateCheckInAsync(JScheduleUpdateParams Params)
        {
            try
            {
                var response = await _draveToService.UpdateCheckInAsync(Params);

                if (response == null)
                    throw new BrareMexException(ApplicationExceptionTypes.UnKnownException);

                return response;
            }
            catch (Exception ex)
            {
                ex.WriteException();
                throw ex;
            }
        }

        /// <summary>
        /// Check-out counterpart of UpdateCheckInAsync: it calls only the server, returns the reply
        /// as is and turns a null reply into BrareMexException. UpdateCheckOutStatusAsync writes
        /// the local row.
        /// </summary>
        public async Task<JSchedulesUpdateResponse> UpdateCheckOutAsync(JScheduleUpdateParams Params)
        {
            try
            {
                var response = await _draveToService.UpdateCheckOutAsync(Params);

                if (response == null)
                    throw new BrareMexException(ApplicationExceptionTypes.UnKnownException);

                return response;
            }
            catch (Exception ex)
            {
                ex.WriteException();
                throw ex;
            }
        }
        #endregion IScheduleService - Post Update Schedule



        #region IScheduleService - Get Aide Task Async  
        /// <summary>
        /// Fetches a schedule's aide tasks and replaces the whole ScheduleAideTask table with them,
        /// tagging each row with Params.ScheduleId, so the table holds one schedule's tasks at a
        /// time. Only a SUCCESS reply with at least one task fills the table, copies the code and
        /// message and sets IsSucess. A failing reply or a null or empty task list clears the table
        /// and returns a TResult left at its defaults.
        /// </summary>
        public async Task<Models.DataModels.TResult> GetAideTaskAsync(JAideTaskParam Params)
        {
            try
            {
                var result = new Models.DataModels.TResult();
                var response = await _draveToService.GetAideTaskAsync(Params);

                if (response == null)
                    throw new BrareMexException(ApplicationExceptionTypes.UnKnownException);

                // The null check together with Count != 0 means an empty task list is handled like
                // a failure and falls to the else branch, which clears the table.
                if (response.Error.ResponseCode == (int)BrareMexResonseCode.SUCCESS && response.AideTask != null && response.AideTask.Count != 0)
                {
                    result.Code = response.Error.ResponseCode;
                    result.Message = response.Error.Message;
                    if (response.AideTask.Count > 0)
                    {
                        BL.BusinessEntities.ScheduleAideTask DailyTaskDb = await _db.Table<BL.BusinessEntities.ScheduleAideTask>().FirstOrDefaultAsync();
                        if (DailyTaskDb != null)
                        {
                            await _db.ExecuteAsync(string.Format("Delete from ScheduleAideTask"));
                        }

                        foreach (JAideTask item in response.AideTask)
                        {
                            // The table was emptied just above, so this lookup by TaskNo finds a
                            // row only when the same TaskNo appeared earlier in this reply.
                            // Repeats collapse into one row holding the later item's values.
                            var task = await _db.Table<Core.BL.BusinessEntities.ScheduleAideTask>().Where(x => x.ID == item.TaskNo).FirstOrDefaultAsync();
                            if (task == null)
                            {
                                task = new Core.BL.BusinessEntities.ScheduleAideTask();
                                task.ID = item.TaskNo;
                                task.AIDE_TASK_ID = item.TaskId;
                                task.TASK_STATUS = item.TaskStatus;
                                task.AIDE_TASK_DESC = item.TaskName;
                                task.IS_TASK_MANDATORY = item.TaskMandatory;
                                task.DAILY_TASK_DECLINE_REASON = item.TaskDeclineReason;
                                // SCHEDULE_ID comes from the request, not the reply, and it is
                                // what GetAideTaskList filters on. Tasks fetched for one schedule
                                // are found only under that schedule number.
                                task.SCHEDULE_ID = Params.ScheduleId;
                                task.DAILY_TASK_SORT_ORDER = item.TaskSortOrder;
                                await _db.InsertAsync(task);
                            }
                            else
                            {
                                task.ID = item.TaskNo;
                                task.AIDE_TASK_ID = item.TaskId;
                                task.TASK_STATUS = item.TaskStatus;
                                task.AIDE_TASK_DESC = item.TaskName;
                                task.IS_TASK_MANDATORY = item.TaskMandatory;
                                task.DAILY_TASK_DECLINE_REASON = item.TaskDeclineReason;
                                task.SCHEDULE_ID = Params.ScheduleId;
                                task.DAILY_TASK_SORT_ORDER = item.TaskSortOrder;

                                await _db.UpdateAsync(task);
                            }
                        }
                    }
                    result.IsSucess = true;

                }
                else
                {
                    // Any reply other than a non-empty success lands here. Emptying the table
                    // keeps GetAideTaskList from showing tasks left over from a different
                    // schedule.
                    BL.BusinessEntities.ScheduleAideTask DailyTaskDb = await _db.Table<BL.BusinessEntities.ScheduleAideTask>().FirstOrDefaultAsync();
                    if (DailyTaskDb != null)
                    {
                        await _db.ExecuteAsync(string.Format("Delete from ScheduleAideTask"));
                    }
                }
                return result;
            }
            catch (Exception ex)
            {
                ex.WriteException();
                throw ex;
            }
        }

        /// <summary>
        /// Reads one schedule's cached tasks sorted by TASK_SORT_ORDER and stamps each with the
        /// four not-done and declined reason flags from Settings.Current as they are at call time.
        /// TASK_INDEX carries the row ID, which UpdateAideTaskAsync uses to find the row again.
        /// </summary>
        public async Task<List<AideTaskItem>> GetAideTaskList(int ScheduleNo, CancellationToken cancellationToken = default)
        {
            try
            {
                List<AideTaskItem> AideTasklst = null;
                var DBAidetask = await _db.Table<ScheduleAideTask>().Where(x =>
                x.SCHEDULE_ID == ScheduleNo).ToListAsync();

                if (DBAidetask != null)
                    AideTasklst = DBAidetask.Select(s => new AideTaskItem()
                    {
                        TASK_INDEX = s.ID,
                        TASK_ID = s.AIDE_TASK_ID,
                        TASK_STATUS = s.TASK_STATUS,
                        TASK_NAME_DESC = s.AIDE_TASK_DESC,
                        IS_TASK_MANDATORY = s.IS_TASK_MANDATORY,
                        TASK_DECLINE_REASON = s.DAILY_TASK_DECLINE_REASON,
                        TASK_SORT_ORDER = s.DAILY_TASK_SORT_ORDER,
                        IS_NOTDONE_REASON_INCLUDE = Settings.Current.IS_TASK_NOTDONE_INCLUDE_REASON,
                        IS_NOTDONE_REASON_MANDATORY = Settings.Current.IS_TASK_NOTDONE_MANDATORY_REASON,
                        IS_DECLINED_REASON_INCLUDE = Settings.Current.IS_TASK_DECLINED_INCLUDE_REASON,
                        IS_DECLINED_REASON_MANDATORY = Settings.Current.IS_TASK_DECLINED_MANDATORY_REASON,
                    }).OrderBy(X => X.TASK_SORT_ORDER).ToList();
                return AideTasklst;
            }
            catch (Exception ex)
            {
                ex.WriteException();
                throw ex;
            }
        }

        /// <summary>
        /// Posts the task results to the server. Code and Message are always copied, and IsSucess
        /// is set only when the reply code is SUCCESS; the local rows are changed separately by
        /// UpdateAideTaskAsync.
        /// </summary>
        public async Task<Models.DataModels.TResult> UpdateAideTask(JSaveAideTaskParam Params)
        {
            try
            {
                var result = new Models.DataModels.TResult();
                var response = await _draveToService.UpdateAideTaskAsync(Params);
                if (response == null)
                    throw new BrareMexException(ApplicationExceptionTypes.UnKnownException);
                result.Code = response.Error.ResponseCode;
                result.Message = response.Error.Message;
                if (response.Error.ResponseCode != (int)BrareMexResonseCode.SUCCESS)
                    return result;
                result.IsSucess = true;
                return result;
            }
            catch (Exception ex)
            {
                ex.WriteException();
                throw ex;
            }
        }


        /// <summary>
        /// Writes each item's status and decline reason back to its cached row, found by TASK_INDEX
        /// as produced by GetAideTaskList. Items are saved one at a time with no transaction, so if
        /// a later item has no row, BrareMexException is thrown after the earlier items are already
        /// saved. An empty list returns true with nothing written.
        /// </summary>
        public async Task<bool> UpdateAideTaskAsync(List<AideTaskItem> items, CancellationToken cancellationToken = default)
        {
            try
            {
                foreach (var item in items)
                {
                    BL.BusinessEntities.ScheduleAideTask DBAideTaskUpdate = await _db.Table<BL.BusinessEntities.ScheduleAideTask>().Where(x => x.ID == item.TASK_INDEX).FirstOrDefaultAsync();
                    if (DBAideTaskUpdate == null)
                        throw new BrareMexException(ApplicationExceptionTypes.UnKnownException);
                    DBAideTaskUpdate.TASK_STATUS = item.TASK_STATUS;
                    DBAideTaskUpdate.DAILY_TASK_DECLINE_REASON = item.TASK_DECLINE_REASON;
                    await _db.UpdateAsync(DBAideTaskUpdate);
                }
                return true;
            }
            catch (Exception ex)
            {
                ex.WriteException();
                throw ex;
            }
        }
        /// <summary>
        /// Empties ScheduleAideTask and returns the count of deleted rows that ExecuteAsync
        /// reports, which is 0 when the table was already empty.
        /// </summary>
        public async Task<int> DeleteAideTaskAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                return await _db.ExecuteAsync(string.Format($"Delete from ScheduleAideTask"));
            }
            catch (Exception ex)
            {
                ex.WriteException();
                throw ex;
            }
        }

        #endregion IScheduleService - Get Aide Task Async



        #region IScheduleService - Update schedule - Mileage
        /// <summary>
        /// Stores mileage and destination together on the cached row; false means no row with that
        /// ScheduleNo is cached and nothing was written. Writing 0 with an empty destination on a
        /// non-reimbursed schedule makes GetScheduleDetailsInfo report MILEAGE as null.
        /// </summary>
        public async Task<bool> UpdateMileageAsync(int ScheduleNo, float Mileage, string destinationval, CancellationToken cancellationToken = default)
        {
            try
            {
                BL.BusinessEntities.ScheduleInfo DBScheduleDetails = await _db.Table<BL.BusinessEntities.ScheduleInfo>().
                    Where(x => x.ID == ScheduleNo).FirstOrDefaultAsync();
                if (DBScheduleDetails != null)
                {
                    DBScheduleDetails.MILEAGE = Mileage;
                    DBScheduleDetails.DESTINATION = destinationval;
                    await _db.UpdateAsync(DBScheduleDetails);
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                ex.WriteException();
                throw ex;
            }
        }
        #endregion IScheduleService - Update schedule - Mileage

        #region  IScheduleService - Update schedule  status


        /// <summary>
        /// Sets STATUS and CHECKIN_TIME on the cached row and returns false when no row exists.
        /// Both values are always written, so a call with only ScheduleNo sets the status to 0 and
        /// clears the check-in time.
        /// </summary>
        public async Task<bool> UpdateCheckInStatusAsync(int ScheduleNo, int status = 0, string checkintime = null, CancellationToken cancellationToken = default)
        {
            try
            {
                BL.BusinessEntities.ScheduleInfo DBScheduleDetails = await _db.Table<BL.BusinessEntities.ScheduleInfo>().
                    Where(x => x.ID == ScheduleNo).FirstOrDefaultAsync();
                if (DBScheduleDetails != null)
                {
                    DBScheduleDetails.STATUS = status;
                    DBScheduleDetails.CHECKIN_TIME = checkintime;
                    await _db.UpdateAsync(DBScheduleDetails);
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                ex.WriteException();
                throw ex;
            }
        }

        /// <summary>
        /// Same as UpdateCheckInStatusAsync but for CHECKOUT_TIME; the defaults likewise reset the
        /// status to 0 and clear the check-out time, while CHECKIN_TIME stays as stored.
        /// </summary>
        public async Task<bool> UpdateCheckOutStatusAsync(int ScheduleNo, int status = 0, string checkouttime = null, CancellationToken cancellationToken = default)
        {
            try
            {
                BL.BusinessEntities.ScheduleInfo DBScheduleDetails = await _db.Table<BL.BusinessEntities.ScheduleInfo>().
                    Where(x => x.ID == ScheduleNo).FirstOrDefaultAsync();
                if (DBScheduleDetails != null)
                {
                    DBScheduleDetails.STATUS = status;
                    DBScheduleDetails.CHECKOUT_TIME = checkouttime;
                    await _db.UpdateAsync(DBScheduleDetails);
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                ex.WriteException();
                throw ex;
            }
        }
        #endregion IScheduleService - Update schedule  status


        #region IScheduleService - Update schedule - Destination
        /// <summary>
        /// Changes only DESTINATION and leaves MILEAGE as stored; returns false when no row is
        /// cached for ScheduleNo.
        /// </summary>
        public async Task<bool> UpdateDestinationAsync(int ScheduleNo, string Destination, CancellationToken cancellationToken = default)
        {
            try
            {
                BL.BusinessEntities.ScheduleInfo DBScheduleDetails = await _db.Table<BL.BusinessEntities.ScheduleInfo>().
                    Where(x => x.ID == ScheduleNo).FirstOrDefaultAsync();
                if (DBScheduleDetails != null)
                {
                    DBScheduleDetails.DESTINATION = Destination;
                    await _db.UpdateAsync(DBScheduleDetails);
                    return true;
                }
                return false;
            }
            catch (Exception ex)
            {
                ex.WriteException();
                throw ex;
            }
        }
        #endregion  IScheduleService - Update schedule - Destination


        /// <summary>
        /// Sends mileage and destination to the server and reports the outcome, with IsSucess true
        /// only for SUCCESS. The cached row is changed through UpdateMileageAsync or
        /// UpdateDestinationAsync, not here.
        /// </summary>
        public async Task<Models.DataModels.TResult> UpdateMileageDestination(JSaveMileageDestinationParam Param)
        {
            try
            {
                var result = new Models.DataModels.TResult();

                var response = await _draveToService.UpdateMileageDestination(Param);

                if (response == null)
                    throw new BrareMexException(ApplicationExceptionTypes.UnKnownException);

                result.Code = response.Error.ResponseCode;
                result.Message = response.Error.Message;

                if (response.Error.ResponseCode != (int)BrareMexResonseCode.SUCCESS)
                    return result;
                result.IsSucess = true;
                return result;
            }
            catch (Exception ex)
            {
                ex.WriteException();
                throw ex;
            }
        }


        #region IScheduleService - Update schedule - Signature
        /// <summary>
        /// Returns the signature image data, time and acknowledgement flag only for a SUCCESS
        /// reply; any other code gives null. A caller learns of a server failure only through that
        /// null, because the code and message are not passed back.
        /// </summary>
        public async Task<Models.DataModels.SignatureItems> GetSignatureAsync(JSignatureParam Param)
        {
            try
            {
                var result = new Models.DataModels.TResult();
                SignatureItems signature = null;
                var response = await _draveToService.GetSignatureAsync(Param);

                if (response == null)
                    throw new BrareMexException(ApplicationExceptionTypes.UnKnownException);
                result.Code = response.Error.ResponseCode;
                result.Message = response.Error.Message;
                if (response.Error.ResponseCode == (int)BrareMexResonseCode.SUCCESS)
                {
                    signature = new Models.DataModels.SignatureItems();
                    signature.SIGNATURE_BASE64 = response.Signature;
                    signature.SIGNATURE_TIME = response.SignatureDateTime;
                    signature.IS_CAREGIVER_SIGN_ACK = response.IsCaregiverAck;
                }
                result.IsSucess = true;

                return signature;
            }
            catch (Exception ex)
            {
                ex.WriteException();
                throw ex;
            }
        }


        /// <summary>
        /// Posts a signature; Code and Message are copied, and IsSucess is true only when the
        /// server returns SUCCESS.
        /// </summary>
        public async Task<Models.DataModels.TResult> SaveSignatureAsync(JSignatureParam Param)
        {
            try
            {
                var result = new Models.DataModels.TResult();
                var response = await _draveToService.SaveSignatureAsync(Param);

                if (response == null)
                    throw new BrareMexException(ApplicationExceptionTypes.UnKnownException);
                result.Code = response.Error.ResponseCode;
                result.Message = response.Error.Message;
                if (response.Error.ResponseCode != (int)BrareMexResonseCode.SUCCESS)
                    return result;
                result.IsSucess = true;

                return result;
            }
            catch (Exception ex)
            {
                ex.WriteException();
                throw ex;
            }
        }
        #endregion IScheduleService - Update schedule - Signature


        #region IScheduleService - Update schedule - ShiftNote
        /// <summary>
        /// Returns the reply's ShiftNote without checking the reply code and without caching it, so
        /// a failing reply yields whatever ShiftNote it holds.
        /// </summary>
        public async Task<string> GetShiftNote(JscheduleDetailsInfoParam Params)
        {
            try
            {
                var response = await _draveToService.GetShiftNote(Params);

                if (response == null)
                    throw new BrareMexException(ApplicationExceptionTypes.UnKnownException);

                var Shiftnote = response.ShiftNote;
                return Shiftnote;
            }
            catch (Exception ex)
            {
                ex.WriteException();
                throw ex;
            }
        }

        /// <summary>
        /// Posts a shift note and reports the result through TResult. The cached SHIFT_NOTES column
        /// changes only with the next GetScheduleDetailsInfoAsync.
        /// </summary>
        public async Task<Models.DataModels.TResult> UpdateShiftNoteAsync(JSaveShiftNoteParam Param)
        {
            try
            {
                var result = new Models.DataModels.TResult();
                var response = await _draveToService.UpdateShiftNoteAsync(Param);

                if (response == null)
                    throw new BrareMexException(ApplicationExceptionTypes.UnKnownException);
                result.Code = response.Error.ResponseCode;
                result.Message = response.Error.Message;
                if (response.Error.ResponseCode != (int)BrareMexResonseCode.SUCCESS)
                    return result;
                result.IsSucess = true;

                return result;
            }
            catch (Exception ex)
            {
                ex.WriteException();
                throw ex;
            }
        }
        #endregion IScheduleService - Update schedule - ShiftNote



        #region IScheduleService - Update schedule - BreakTime
        /// <summary>
        /// Fetches break times and rewrites the cached BreakTimeInfo rows, whose ID column holds a
        /// schedule number. Unlike most fetches, the reply is not null-checked, and a non-SUCCESS
        /// code throws instead of being returned. A null reply or a null ListBreakTime raises
        /// NullReferenceException, and all of these are logged and rethrown.
        /// </summary>
        public async Task<Models.DataModels.TResult> GetBreakTime(JGetBreakTimeParam Param)
        {
            try
            {
                var ret = new Models.DataModels.TResult();

                var response = await _draveToService.GetBreakTime(Param);
                // Because a non-SUCCESS code is thrown here, a returned TResult from this method
                // always carries the SUCCESS code and its message.
                if (response.Error.ResponseCode != (int)BrareMexResonseCode.SUCCESS)
                    throw new BrareMexException(ApplicationExceptionTypes.UnKnownException);

                if (response.Error.ResponseCode == (int)BrareMexResonseCode.SUCCESS)
                {
                    ret.Code = response.Error.ResponseCode;
                    ret.Message = response.Error.Message;
                }

                // Only the requested schedule's rows are deleted, with ScheduleNo passed as a
                // bound parameter, so other schedules' break times stay cached. The rows below are
                // then written under each item's own ScheduleNo.
                await _db.ExecuteAsync("Delete from BreakTimeInfo where ID=?", Param.ScheduleNo);
                foreach (var item in response.ListBreakTime)
                {
                    // With the schedule's rows just deleted, a match on schedule and start time
                    // exists only when the reply repeats a start time; the later entry then
                    // overwrites the earlier one's end time.
                    BL.BusinessEntities.BreakTimeInfo DBbreaktime = await _db.Table<BL.BusinessEntities.BreakTimeInfo>().
                       Where(x => x.ID == item.ScheduleNo && x.BREAK_START_TIME == item.BreakStartTime).FirstOrDefaultAsync();
                    if (DBbreaktime == null)
                    {
                        DBbreaktime = new BL.BusinessEntities.BreakTimeInfo();
                        DBbreaktime.BREAK_START_TIME = item.BreakStartTime;
                        DBbreaktime.BREAK_END_TIME = item.BreakEndTime;
                        DBbreaktime.ID = item.ScheduleNo;
                        await _db.InsertAsync(DBbreaktime);
                    }
                    else
                    {
                        DBbreaktime.BREAK_START_TIME = item.BreakStartTime;
                        DBbreaktime.BREAK_END_TIME = item.BreakEndTime;
                        DBbreaktime.ID = item.ScheduleNo;
                        await _db.UpdateAsync(DBbreaktime);
                    }
                }
                return ret;
            }
            catch (Exception ex)
            {
                ex.WriteException();
                throw ex;
            }
        }

        /// <summary>
        /// Returns the cached breaks of one schedule that have a start or an end time, skipping
        /// rows where both are null. When nothing matches, the result is null rather than an empty
        /// list, so callers must test for null.
        /// </summary>
        public async Task<List<Models.DataModels.BreakTime>> GetBreakTimeAsync(int ScheduleNo, CancellationToken cancellationToken = default)
        {
            try
            {
                List<Models.DataModels.BreakTime> lstBreakTime = null;

                var DBbreaktime = await _db.Table<BL.BusinessEntities.BreakTimeInfo>().Where(x =>
                x.ID == ScheduleNo && (x.BREAK_END_TIME != null || x.BREAK_START_TIME != null)).ToListAsync();

                if (DBbreaktime.Count > 0)
                    lstBreakTime = DBbreaktime.Select(b => new Models.DataModels.BreakTime()
                    {
                        BreakStartTime = b.BREAK_START_TIME,
                        BreakEndTime = b.BREAK_END_TIME
                    }).ToList();
                return lstBreakTime;

            }
            catch (Exception ex)
            {
                ex.WriteException();
                throw ex;
            }
        }

        /// <summary>
        /// Forwards the save to the server and returns the reply as received. There is no null
        /// check, so a null reply reaches the caller as null.
        /// </summary>
        public async Task<JBaseResponse> UpdateBreakTime(JSaveBreakTimeParam Param)
        {
            try
            {
                JBaseResponse response = await _draveToService.UpdateBreakTime(Param);
                return response;
            }
            catch (Exception ex)
            {
                ex.WriteException();
                throw ex;
            }
        }
        /// <summary>
        /// Asks the server to delete a break and returns its reply as is, possibly null. The cached
        /// BreakTimeInfo rows stay until the next GetBreakTime.
        /// </summary>
        public async Task<JBaseResponse> DeleteBreakTime(JGetBreakTimeParam Param)
        {
            try
            {
                JBaseResponse response = await _draveToService.DeleteBreakTime(Param);
                return response;
            }
            catch (Exception ex)
            {
                ex.WriteException();
                throw ex;
            }
        }

        #endregion IScheduleService - Update schedule - BreakTime

        #region IScheduleService - Update schedule - ADL-IADL Items
      
        /// <summary>
        /// Fetches ADL-IADL questions and returns them as items without caching them. A non-SUCCESS
        /// code throws BrareMexException, and a null reply throws NullReferenceException at the
        /// code check. A SUCCESS reply with a null list returns an empty list.
        /// </summary>
        public async Task<List<ADLIADLItems>> GetAdlIadlsDetails(JGetADLIADLParam Param)
        {
            try
            {
                List<ADLIADLItems> ADLIADLlist = new List<ADLIADLItems>();
                var response = await _draveToService.GetAdlIadlsDetails(Param);

                if (response.Error.ResponseCode != (int)BrareMexResonseCode.SUCCESS)
                    throw new BrareMexException(ApplicationExceptionTypes.UnKnownException);

                if (response.AdlIadlList != null)
                {
                    foreach (var item in response.AdlIadlList)
                    {
                        ADLIADLItems adlitems = new ADLIADLItems();

                        adlitems.SECTION_ID = item.SectionID;
                        adlitems.SECTION_NAME = item.SectionName;
                        adlitems.ADL_IADL_INDEX_ID = item.AdlIadlIndexId;
                        adlitems.QUSETION_DESC = item.QuestionDesc;
                        adlitems.ADL_IADL_VALUES = item.AdlIadlValue;
                        adlitems.COMMENTS = item.Comments;
                        adlitems.IS_DESCRIPTION_REQ = item.IsDescriptionRequired;
                        adlitems.SCORE = item.Score;

                        ADLIADLlist.Add(adlitems);
                    }
                }
                return ADLIADLlist;
            }
            catch (Exception ex)
            {
                ex.WriteException();
                throw ex;
            }
        }

        /// <summary>
        /// Forwards ADL-IADL answers. A null reply becomes BrareMexException; otherwise the reply
        /// is returned for the caller to read its code.
        /// </summary>
        public async Task<JBaseResponse> SaveAdlIadltems(JSaveADLIADLParam Param)
        {
            try
            {
                var response = await _draveToService.SaveAdlIadlsItems(Param);

                if (response == null)
                    throw new BrareMexException(ApplicationExceptionTypes.UnKnownException);
                return response;
            }
            catch (Exception ex)
            {
                ex.WriteException();
                throw ex;
            }
        }


        /// <summary>
        /// Posts the acknowledgement. The cached CAREGIVER_ACK value is not changed here; it
        /// changes with the next GetScheduleDetailsInfoAsync.
        /// </summary>
        public async Task<Models.DataModels.TResult> SaveCaregiverAcknowledgement(JCaregiverAckParam Param)
        {
            try
            {
                var result = new Models.DataModels.TResult();
                var response = await _draveToService.SaveCaregiverAcknowledgement(Param);

                if (response == null)
                    throw new BrareMexException(ApplicationExceptionTypes.UnKnownException);
                result.Code = response.Error.ResponseCode;
                result.Message = response.Error.Message;
                if (response.Error.ResponseCode != (int)BrareMexResonseCode.SUCCESS)
                    return result;
                result.IsSucess = true;
                return result;
            }
            catch (Exception ex)
            {
                ex.WriteException();
                throw ex;
            }
        }
        #endregion IScheduleService - Update schedule - ADL-IADL Items



        #region IScheduleService - Update schedule - Client Photo
        /// <summary>
        /// Reads one client's stored photos from ClientPhotoInfo, newest first by ConvertDate on
        /// PhotoTakenDate, mapping each to its image bytes and date. As in GetScheduleList, the
        /// mapping runs in a continuation: a failed query faults the returned task, and a null
        /// result gives null.
        /// </summary>
        public Task<List<GalleryImage>> GetClientImages(int ClientNo, CancellationToken cancellationToken = default)
        {
            List<GalleryImage> ClientImageGalary = null;
            var response = _db.Table<ClientPhotoInfo>().Where(x => x.Client_No == ClientNo).ToListAsync();

            return
               response.ContinueWith(t =>
               {
                   if (t.Result != null)
                   {
                       ClientImageGalary = t.Result.Select(s => new GalleryImage()
                       {
                           OrgImage = s.ClientImagesByte, ClientPhotoDate = s.PhotoTakenDate
                       }).OrderByDescending(i => i.ClientPhotoDate.ConvertDate()).ToList();
                   }
                   return ClientImageGalary;
               });
        }

        /// <summary>
        /// Fetches a client's photos from the server and returns them without writing them to
        /// ClientPhotoInfo. The reply code does not decide the result, so a failing reply with no
        /// images gives an empty list. Sorting uses PhotoTakenDate as held in GalleryImage, not
        /// ConvertDate as in GetClientImages.
        /// </summary>
        public async Task<List<GalleryImage>> GetClientPhotoAsync(JclientPhotoParam param, CancellationToken cancellationToken = default)
        {
            List<GalleryImage> Clientimageslst = new List<GalleryImage>();
            try
            {
                var res = new TResult();

                var response = await _draveToService.GetClientImages(param);

                if (response == null)
                    throw new BrareMexException(ApplicationExceptionTypes.UnKnownException);

                res.Code = response.Error.ResponseCode;
                res.Message = response.Error.Message;

                // Images are mapped one to one, each keeping its data, date, file name and
                // comment.
                if (response.ClientImageslst != null && response.ClientImageslst.Count > 0)
                {
                    foreach (JClientPhoto item in response.ClientImageslst)
                    {
                        var clientImageGalary = new GalleryImage()
                        {
                            OrgImage = item.ClientImagesData,
                            PhotoTakenDate = item.PhotoTakenDate,
                            FileName = item.ClientPhotoFileName,
                            Comment = item.Comments
                        };
                        Clientimageslst.Add(clientImageGalary);
                    }
                }
                res.IsSucess = true;

                return Clientimageslst.OrderByDescending(x => x.PhotoTakenDate).ToList();
            }

            catch (Exception ex)
            {
                ex.WriteException();
                throw ex;
            }

        }

        /// <summary>
        /// Uploads a photo and returns the server's reply; a null reply becomes BrareMexException.
        /// </summary>
        public async Task<JBaseResponse> SaveClientPhoto(JclientPhotoParam Param)
        {
            try
            {
                var response = await _draveToService.SaveClientPhoto(Param);

                if (response == null)
                    throw new BrareMexException(ApplicationExceptionTypes.UnKnownException);
                return response;
            }
            catch (Exception ex)
            {
                ex.WriteException();
                throw ex;
            }
        }
        #endregion IScheduleService - Update schedule - Client Photo



        #region IScheduleService - Update schedule - Dmas Survey Questions 
        /// <summary>
        /// Rebuilds DmasSurveyQuestion from the server the same way the schedule list is rebuilt.
        /// The table is emptied on every non-null reply, by the SUCCESS block, before refilling or
        /// in the else branch. It is then refilled when the reply has questions, even if the code
        /// is not SUCCESS.
        /// </summary>
        public async Task<Models.DataModels.TResult> GetSurevyQuestionAsync(JSurveyQuestionParam Params)
        {
            try
            {
                var res = new TResult();

                var response = await _draveToService.GetSurveyQuestion(Params);

                if (response == null)
                    throw new BrareMexException(ApplicationExceptionTypes.UnKnownException);

                res.Code = response.Error.ResponseCode;
                res.Message = response.Error.Message;

                if ((response.Error.ResponseCode == (int)BrareMexResonseCode.SUCCESS && response.SurveyQuestionList != null) ||
                    (response.Error.ResponseCode == (int)BrareMexResonseCode.SUCCESS && response.SurveyQuestionList == null))
                {
                    var surveyQuestion = await _db.Table<BL.BusinessEntities.DmasSurveyQuestion>().FirstOrDefaultAsync();
                    if (surveyQuestion != null)
                    {
                        await _db.ExecuteAsync(string.Format("Delete from DmasSurveyQuestion"));
                    }
                }

                if (response.SurveyQuestionList != null && response.SurveyQuestionList.Count > 0)
                {
                    var surveyQuestion = await _db.Table<BL.BusinessEntities.DmasSurveyQuestion>().FirstOrDefaultAsync();
                    if (surveyQuestion != null)
                    {
                        await _db.ExecuteAsync(string.Format("Delete from DmasSurveyQuestion"));
                    }

                    foreach (JSurveyQuestion item in response.SurveyQuestionList)
                    {
                        // After the clear, a match on QuestionID and schedule exists only for a
                        // repeat inside the same reply, which then overwrites the earlier row.
                        surveyQuestion = await _db.Table<BL.BusinessEntities.DmasSurveyQuestion>().Where(x => x.QuestionID ==
                        item.QuestionID && x.SCHEDULE_ID == item.ScheduleNo).FirstOrDefaultAsync();
                        
                        if (surveyQuestion == null)
                        {
                            surveyQuestion = new Core.BL.BusinessEntities.DmasSurveyQuestion();

                            // ID is set equal to QuestionID, which is what
                            // UpdateSurevyQuestionList compares with QusetionID when it looks the
                            // row up.
                            surveyQuestion.ID = item.QuestionID;
                            surveyQuestion.SCHEDULE_ID = item.ScheduleNo;
                            surveyQuestion.QuestionID = item.QuestionID;
                            surveyQuestion.QuestionOrder = item.QuestionOrder;
                            surveyQuestion.Question = item.Question;
                            surveyQuestion.ExpectedInput = item.ExpectedAnswer;
                            surveyQuestion.Reason = item.Reason;
                            surveyQuestion.ActualInput = item.ActualAnswer;
                            surveyQuestion.Answer = item.ANswer;
                            // IsDirty false marks the row as matching the server;
                            // UpdateSurevyQuestionList sets it to true when an answer is saved
                            // locally.
                            surveyQuestion.IsDirty = false;
                            // Both reason flags follow whether the server sent a reason: a Reason
                            // of "late" sets both true, while null or an empty string sets both
                            // false.
                            surveyQuestion.IsReasonEnable = string.IsNullOrEmpty(item.Reason) ? false : true;
                            surveyQuestion.IsReasonFilled = string.IsNullOrEmpty(item.Reason) ? false : true;
                            await _db.InsertAsync(surveyQuestion);
                        }
                        else
                        {
                            surveyQuestion.SCHEDULE_ID = item.ScheduleNo;
                            surveyQuestion.QuestionID = item.QuestionID;
                            surveyQuestion.QuestionOrder = item.QuestionOrder;
                            surveyQuestion.Question = item.Question;
                            surveyQuestion.ExpectedInput = item.ExpectedAnswer;
                            surveyQuestion.IsDirty = false;
                            surveyQuestion.Reason = item.Reason;
                            surveyQuestion.ActualInput = item.ActualAnswer;
                            surveyQuestion.Answer = item.ANswer;
                            surveyQuestion.IsReasonEnable = string.IsNullOrEmpty(item.Reason) ? false : true;
                            surveyQuestion.IsReasonFilled = string.IsNullOrEmpty(item.Reason) ? false : true;

                            await _db.UpdateAsync(surveyQuestion);
                        }
                    }
                }
                else
                {
                    var surveyQuestion = await _db.Table<BL.BusinessEntities.DmasSurveyQuestion>().FirstOrDefaultAsync();
                    if (surveyQuestion != null)
                    {
                        await _db.ExecuteAsync(string.Format("Delete from DmasSurveyQuestion"));
                    }
                }

                res.IsSucess = true;
                return res;
            }
            catch (Exception ex)
            {
                ex.WriteException();
                throw ex;
            }
        }

        /// <summary>
        /// Reads one schedule's cached survey questions in QuestionOrder. The fetch never sets
        /// InputOnUnexpected, so it holds the stored row's default until an answer is saved.
        /// </summary>
        public async Task<List<SurveyQuestionItem>> GetSurevyQuestionList(int ScheduleNo, CancellationToken cancellationToken = default)
        {
            try
            {
                List<SurveyQuestionItem> SurevyQuestionList = null;
                var SurveyQuestion = await _db.Table<BL.BusinessEntities.DmasSurveyQuestion>().Where(x =>
                x.SCHEDULE_ID == ScheduleNo).ToListAsync();

                if (SurveyQuestion != null)
                    SurevyQuestionList = SurveyQuestion.Select(s => new SurveyQuestionItem()
                    {
                        id = s.ID,
                        QusetionID = s.QuestionID,
                        QuestionOrder = s.QuestionOrder,
                        Question = s.Question,
                        ExpectedInput = s.ExpectedInput,
                        ActualInput = s.ActualInput,
                        Reason = s.Reason,
                        InputOnUnexpected = s.InputOnUnexpected,
                        IsDirty = s.IsDirty,
                        AnswerText = s.Answer,
                        IsReasonFilled = s.IsReasonFilled,
                        IsReasonEnable = s.IsReasonEnable
                    }).OrderBy(X => X.QuestionOrder).ToList();
                return SurevyQuestionList;
            }
            catch (Exception ex)
            {
                ex.WriteException();
                throw ex;
            }
        }

        /// <summary>
        /// Saves one answered question to the cache, with isScreeningQuestion choosing both the
        /// table and the argument. False updates DmasSurveyQuestion from item, and true updates
        /// COVIDScreeningQuestion from cOVIDQuestionItem, so the argument not used may be null. A
        /// missing row throws BrareMexException, which, like any other failure here, is caught and
        /// reported as false without logging.
        /// </summary>
        public async Task<bool> UpdateSurevyQuestionList(SurveyQuestionItem item, COVIDQuestionItem cOVIDQuestionItem, int scheduleNo, bool isScreeningQuestion, CancellationToken cancellationToken = default)
        {
            try
            {
                if (!isScreeningQuestion)
                {
                    // The lookup compares the stored ID with QusetionID; it finds the row because
                    // the fetch stored each question's ID equal to its QuestionID.
                    BL.BusinessEntities.DmasSurveyQuestion surveyQuestionitem = await _db.Table<BL.BusinessEntities.DmasSurveyQuestion>().
                    Where(x => x.ID == item.QusetionID && x.SCHEDULE_ID == scheduleNo).FirstOrDefaultAsync();
                    if (surveyQuestionitem == null)
                        throw new BrareMexException(ApplicationExceptionTypes.UnKnownException);
                    surveyQuestionitem.ActualInput = item.ActualInput;
                    surveyQuestionitem.Answer = item.AnswerText;
                    surveyQuestionitem.Reason = item.Reason;
                    surveyQuestionitem.InputOnUnexpected = item.InputOnUnexpected;
                    // IsDirty true marks the answer as edited locally since the last fetch.
                    surveyQuestionitem.IsDirty = true;
                    surveyQuestionitem.IsReasonFilled = item.IsReasonFilled;
                    surveyQuestionitem.IsReasonEnable = item.IsReasonEnable;

                    await _db.UpdateAsync(surveyQuestionitem);
                }
                else
                {
                    BL.BusinessEntities.COVIDScreeningQuestion COVIDQuestionitem = await _db.Table<BL.BusinessEntities.COVIDScreeningQuestion>().
                        Where(x => x.ID == cOVIDQuestionItem.QusetionID && x.SCHEDULE_ID == scheduleNo).FirstOrDefaultAsync();
                    if (COVIDQuestionitem == null)
                        throw new BrareMexException(ApplicationExceptionTypes.UnKnownException);
                    COVIDQuestionitem.ActualInput = cOVIDQuestionItem.ActualInput;
                    COVIDQuestionitem.Answer = cOVIDQuestionItem.AnswerText;
                    COVIDQuestionitem.Reason = cOVIDQuestionItem.Reason;
                    COVIDQuestionitem.InputOnUnexpected = cOVIDQuestionItem.InputOnUnexpected;
                    COVIDQuestionitem.IsDirty = true;
                    COVIDQuestionitem.IsReasonFilled = cOVIDQuestionItem.IsReasonFilled;
                    COVIDQuestionitem.IsReasonEnable = cOVIDQuestionItem.IsReasonEnable;

                    await _db.UpdateAsync(COVIDQuestionitem);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        #endregion - IScheduleService - Update schedule - Dmas Survey Questions 


        #region IScheduleService - Update schedule - Covid Screening Questions 
        /// <summary>
        /// Screening counterpart of GetSurevyQuestionAsync with the same clearing rules.
        /// COVIDScreeningQuestion is emptied on each non-null reply and refilled from a non-empty
        /// question list. ID is set equal to QuestionID, and both reason flags are true only when
        /// Reason is non-empty.
        /// </summary>
        public async Task<Models.DataModels.TResult> GetCOVIDQuestionAsync(JCOVIDQuestionParam Params)
        {
            try
            {
                var res = new TResult();

                var response = await _draveToService.GetCOVIDQuestion(Params);

                if (response == null)
                    throw new BrareMexException(ApplicationExceptionTypes.UnKnownException);

                res.Code = response.Error.ResponseCode;
                res.Message = response.Error.Message;

                if ((response.Error.ResponseCode == (int)BrareMexResonseCode.SUCCESS && response.COVIDQuestionList != null) ||
                    (response.Error.ResponseCode == (int)BrareMexResonseCode.SUCCESS && response.COVIDQuestionList == null))
                {
                    var covidQuestion = await _db.Table<BL.BusinessEntities.COVIDScreeningQuestion>().FirstOrDefaultAsync();
                    if (covidQuestion != null)
                    {
                        await _db.ExecuteAsync(string.Format("Delete from COVIDScreeningQuestion"));
                    }
                }

                if (response.COVIDQuestionList != null && response.COVIDQuestionList.Count > 0)
                {
                    var covidQuestion = await _db.Table<BL.BusinessEntities.COVIDScreeningQuestion>().FirstOrDefaultAsync();
                    if (covidQuestion != null)
                    {
                        await _db.ExecuteAsync(string.Format("Delete from COVIDScreeningQuestion"));
                    }

                    foreach (JCOVIDQuestion item in response.COVIDQuestionList)
                    {
                        covidQuestion = await _db.Table<BL.BusinessEntities.COVIDScreeningQuestion>().Where(x => x.QuestionID ==
                        item.QuestionID && x.SCHEDULE_ID == item.ScheduleNo).FirstOrDefaultAsync();                       

                        if (covidQuestion == null)
                        {
                            covidQuestion = new Core.BL.BusinessEntities.COVIDScreeningQuestion();
                            covidQuestion.ID = item.QuestionID;
                            covidQuestion.SCHEDULE_ID = item.ScheduleNo;
                            covidQuestion.QuestionID = item.QuestionID;
                            covidQuestion.QuestionOrder = item.QuestionOrder;
                            covidQuestion.Question = item.Question;
                            covidQuestion.ExpectedInput = item.ExpectedAnswer;
                            covidQuestion.Reason = item.Reason;
                            covidQuestion.ActualInput = item.ActualAnswer;
                            covidQuestion.Answer = item.ANswer;
                            covidQuestion.IsDirty = false;
                            covidQuestion.IsReasonEnable = string.IsNullOrEmpty(item.Reason) ? false : true;
                            covidQuestion.IsReasonFilled = string.IsNullOrEmpty(item.Reason) ? false : true;
                            await _db.InsertAsync(covidQuestion);
                        }
                        else
                        {
                            covidQuestion.SCHEDULE_ID = item.ScheduleNo;
                            covidQuestion.QuestionID = item.QuestionID;
                            covidQuestion.QuestionOrder = item.QuestionOrder;
                            covidQuestion.Question = item.Question;
                            covidQuestion.ExpectedInput = item.ExpectedAnswer;
                            covidQuestion.IsDirty = false;
                            covidQuestion.Reason = item.Reason;
                            covidQuestion.ActualInput = item.ActualAnswer;
                            covidQuestion.Answer = item.ANswer;
                            covidQuestion.IsReasonEnable = string.IsNullOrEmpty(item.Reason) ? false : true;
                            covidQuestion.IsReasonFilled = string.IsNullOrEmpty(item.Reason) ? false : true;

                            await _db.UpdateAsync(covidQuestion);
                        }
                    }
                }
                else
                {
                    var covidQuestion = await _db.Table<BL.BusinessEntities.COVIDScreeningQuestion>().FirstOrDefaultAsync();
                    if (covidQuestion != null)
                    {
                        await _db.ExecuteAsync(string.Format("Delete from COVIDScreeningQuestion"));
                    }
                }

                res.IsSucess = true;
                return res;
            }
            catch (Exception ex)
            {
                ex.WriteException();
                throw ex;
            }
        }

        /// <summary>
        /// Reads one schedule's cached screening questions sorted by QuestionOrder; these are the
        /// rows IsAllQuestionNotANswered checks.
        /// </summary>
        public async Task<List<COVIDQuestionItem>> GetCovidQuestionList(int ScheduleNo)
        {
            try
            {
                List<COVIDQuestionItem> COVIDQuestionList = null;
                var COVIDQuestion = await _db.Table<BL.BusinessEntities.COVIDScreeningQuestion>().Where(x =>
                x.SCHEDULE_ID == ScheduleNo).ToListAsync();
                if (COVIDQuestion != null)
                    COVIDQuestionList = COVIDQuestion.Select(s => new COVIDQuestionItem()
                    {
                        id = s.ID,
                        QusetionID = s.QuestionID,
                        QuestionOrder = s.QuestionOrder,
                        Question = s.Question,
                        ExpectedInput = s.ExpectedInput,
                        ActualInput = s.ActualInput,
                        Reason = s.Reason,
                        InputOnUnexpected = s.InputOnUnexpected,
                        IsDirty = s.IsDirty,
                        AnswerText = s.Answer,
                        IsReasonFilled = s.IsReasonFilled,
                        IsReasonEnable = s.IsReasonEnable
                    }).OrderBy(X => X.QuestionOrder).ToList();
                return COVIDQuestionList;
            }
            catch (Exception ex)
            {
                ex.WriteException();
                throw ex;
            }
        }

        /// <summary>
        /// Saves one screening answer to the cached row matched on the schedule and on ID equal to
        /// QusetionID. A missing row or any other error yields false, not an exception.
        /// </summary>
        public async Task<bool> UpdateCovidQuestionList(COVIDQuestionItem item, int scheduleNo)
        {
            try
            {
                BL.BusinessEntities.COVIDScreeningQuestion COVIDQuestionitem = await _db.Table<BL.BusinessEntities.COVIDScreeningQuestion>().
                    Where(x => x.ID == item.QusetionID && x.SCHEDULE_ID == scheduleNo).FirstOrDefaultAsync();
                if (COVIDQuestionitem == null)
                    throw new BrareMexException(ApplicationExceptionTypes.UnKnownException);
                COVIDQuestionitem.ActualInput = item.ActualInput;
                COVIDQuestionitem.Answer = item.AnswerText;
                COVIDQuestionitem.Reason = item.Reason;
                COVIDQuestionitem.InputOnUnexpected = item.InputOnUnexpected;
                COVIDQuestionitem.IsDirty = true;
                COVIDQuestionitem.IsReasonFilled = item.IsReasonFilled;
                COVIDQuestionitem.IsReasonEnable = item.IsReasonEnable;

                await _db.UpdateAsync(COVIDQuestionitem);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns true when any cached screening question of the schedule has a blank answer
        /// (null, empty or whitespace) or an ActualInput that differs from its ExpectedInput. For
        /// three questions where one answer is "   ", the result is true. A schedule with no cached
        /// questions returns false, and so does any failure, because the catch swallows it.
        /// </summary>
        public async Task<bool> IsAllQuestionNotANswered(int scheduleNo)
        {
            try
            {
                var covidQuestions = await _db.Table<BL.BusinessEntities.COVIDScreeningQuestion>().Where(x =>
                  x.SCHEDULE_ID == scheduleNo).ToListAsync();

                var unansweredOrUnexpected = covidQuestions.FindAll(x => string.IsNullOrWhiteSpace(x.Answer) || x.ActualInput != x.ExpectedInput).ToList();
                if (unansweredOrUnexpected.Count > 0)
                    return true;

            }
            catch (Exception)
            {
                return false;
            }
            return false;


        }
        #endregion - IScheduleService - Update schedule - Covid Screening Questions


        #region - IScheduleService - Update schedule - Patient Identifier
        /// <summary>
        /// Reads one schedule's cached patient identifiers in the order the query returns them; no
        /// sort is applied.
        /// </summary>
        public async Task<List<PatientIdentifierItem>> GetPatientIdentifierList(int scheduleNO)
        {
            try
            {
                List<PatientIdentifierItem> PatientIdentifierList = null;
                var PatientIdentifier = await _db.Table<BL.BusinessEntities.PatientIdentifier1>().
                    Where(x => x.SCHEDULE_ID == scheduleNO).ToListAsync();
                if (PatientIdentifier != null)
                    PatientIdentifierList = PatientIdentifier.Select(s => new PatientIdentifierItem()
                    {
                        id = s.ID,
                        Name = s.PIName,
                        status = s.status,
                        isDirty = s.IsDIrty
                    }).ToList();
                return PatientIdentifierList;
            }
            catch (Exception ex)
            {
                ex.WriteException();
                throw ex;
            }
        }

        /// <summary>
        /// Replaces one schedule's patient identifiers with the given list by deleting its rows and
        /// then writing each item. Because the delete runs first, the Name lookup below finds a row
        /// only when an earlier item had the same Name, so duplicates by Name end as one row with
        /// the last item's values. A null list skips the delete and then fails in the loop, which
        /// the catch turns into false.
        /// </summary>
        public async Task<bool> SavePatientIdentifierList(System.Collections.ObjectModel.ObservableCollection<PatientIdentifierItem> list, int scheduleNo)
        {
            try
            {
                if (list != null)
                {
                    var PIlist = await _db.Table<BL.BusinessEntities.PatientIdentifier1>().Where(x =>
                    x.SCHEDULE_ID == scheduleNo).ToListAsync();
                    if (PIlist != null)
                    {
                        // The DELETE is limited to rows whose SCHEDULE_ID equals scheduleNo, an
                        // int, so the interpolated text is a plain number.
                        await _db.ExecuteAsync(string.Format($"Delete from PatientIdentifier1 where SCHEDULE_ID={scheduleNo} "));
                    }
                }
                foreach (PatientIdentifierItem item in list)
                {
                    var PatientIdentifier = await _db.Table<BL.BusinessEntities.PatientIdentifier1>().
                        Where(x => x.SCHEDULE_ID == scheduleNo && x.PIName == item.Name).FirstOrDefaultAsync();
                    if (PatientIdentifier != null)
                    {
                        PatientIdentifier.status = item.status;
                        PatientIdentifier.PIName = item.Name;
                        PatientIdentifier.IsDIrty = item.isDirty;
                        await _db.UpdateAsync(PatientIdentifier);
                    }
                    else
                    {
                        PatientIdentifier = new BL.BusinessEntities.PatientIdentifier1();
                        PatientIdentifier.status = item.status;
                        PatientIdentifier.PIName = item.Name;
                        PatientIdentifier.IsDIrty = item.isDirty;
                        PatientIdentifier.SCHEDULE_ID = scheduleNo;
                        await _db.InsertAsync(PatientIdentifier);
                    }
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Updates the row whose Name matches item.Name for the schedule. When none matches,
        /// nothing is written and the method still returns true; only a thrown error gives false.
        /// </summary>
        public async Task<bool> UpdatePatientIdentifierList(PatientIdentifierItem item, int scheduleNo)
        {
            try
            {
                var PatientIdentifier = await _db.Table<BL.BusinessEntities.PatientIdentifier1>().
                        Where(x => x.SCHEDULE_ID == scheduleNo && x.PIName == item.Name).FirstOrDefaultAsync();

                if (PatientIdentifier != null)
                {
                    PatientIdentifier.status = item.status;
                    PatientIdentifier.PIName = item.Name;
                    PatientIdentifier.IsDIrty = item.isDirty;
                    await _db.UpdateAsync(PatientIdentifier);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        #endregion IScheduleService - Update schedule - Patient Identifier

        #region IScheduleService - Update schedule - Voice Recording
        /// <summary>
        /// Updates the first AudioRecording row for scheduleNO, or inserts one when none exists,
        /// copying only the path and the saved flag from audioDetails. There is no catch, so a
        /// database error or a null audioDetails reaches the caller; otherwise the result is always
        /// true.
        /// </summary>
        public async Task<bool> SaveAudioFilePath(int scheduleNO, BL.BusinessEntities.AudioRecording audioDetails)
        {
            var details = await _db.Table<BL.BusinessEntities.AudioRecording>().Where(x =>
                   x.SCHEDULE_ID == scheduleNO).FirstOrDefaultAsync();


            if (details == null)
            {
                details = new BL.BusinessEntities.AudioRecording();
                details.SCHEDULE_ID = scheduleNO;
                details.AuidoPath = audioDetails.AuidoPath;
                details.IsSavedToAmazon = audioDetails.IsSavedToAmazon;
                await _db.InsertAsync(details);
            }
            else
            {
                details.SCHEDULE_ID = scheduleNO;
                details.AuidoPath = audioDetails.AuidoPath;
                details.IsSavedToAmazon = audioDetails.IsSavedToAmazon;
                await _db.UpdateAsync(details);

            }
            return true;
        }

        /// <summary>
        /// Fetches a schedule's recorded audio and replaces its cached AudioRecording row. On
        /// SUCCESS the schedule's row is deleted even when no audio came back, which drops any path
        /// stored by SaveAudioFilePath. When audio data is present, a new row holding it is
        /// inserted with the saved flag true, whatever the reply code. Failures, including a null
        /// reply, are logged and return null instead of being rethrown.
        /// </summary>
        public async Task<JVoiceRecordingResponse> GetRecordedAudioAsync(JVoiceRecodingParam Params)
        {
            try
            {
                var response = await _draveToService.GetRecordedVoice(Params);

                if (response == null)
                    throw new BrareMexException(ApplicationExceptionTypes.UnKnownException);

                // The two halves of this test differ only in the AudioFile null check, so the
                // block runs for every SUCCESS reply.
                if ((response.Error.ResponseCode == (int)BrareMexResonseCode.SUCCESS && response.AudioFile != null) ||
                (response.Error.ResponseCode == (int)BrareMexResonseCode.SUCCESS && response.AudioFile == null))
                {
                    var audiofile = await _db.Table<BL.BusinessEntities.AudioRecording>().Where(x =>
                    x.SCHEDULE_ID == Params.ScheduleNO).FirstOrDefaultAsync();
                    if (audiofile != null)
                    {
                        await _db.ExecuteAsync(string.Format($"Delete from AudioRecording where SCHEDULE_ID={Params.ScheduleNO} "));
                    }
                }
                if (response.AudioFile != null)
                {
                    var audiofile = await _db.Table<BL.BusinessEntities.AudioRecording>().Where(x =>
                    x.SCHEDULE_ID == Params.ScheduleNO).FirstOrDefaultAsync();
                    if (audiofile != null)
                    {
                        await _db.ExecuteAsync(string.Format($"Delete from AudioRecording where SCHEDULE_ID={Params.ScheduleNO} "));
                    }
                    // The inserted row holds the server's AudioFile and no AuidoPath value.
                    audiofile = new BL.BusinessEntities.AudioRecording();
                    audiofile.AudioFile = response.AudioFile;
                    audiofile.IsSavedToAmazon = true;
                    audiofile.SCHEDULE_ID= Params.ScheduleNO;
                    await _db.InsertAsync(audiofile);
                }

                return response;
            }
            catch (Exception ex)
            {
                ex.WriteException();
                return null;

            }
        }
        #endregion
    }
}
