/*
 * Keeps a local SQLite copy of client records and client addresses in step with a remote service,
 * and reads that copy back as view models for client lists, profiles, schedules and directions.
 * GetClientScheduleInfo is the only write path: it fetches from the remote service through the
 * injected IDraveToService, empties the ClientsInfo or ClientAddress tables as needed and
 * re-inserts them. The read methods use either the inherited _db connection or a connection from
 * DL.Database.GetConnection, and they only see what the last sync stored. Photo, shift-note and
 * plan-of-care PDF requests bypass the local store and map remote results straight into display
 * models.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace DraveTo.Core.Services
{
    /// <summary>
    /// Derives from SL.SqliteService, which is where the _db connection used by several methods
    /// comes from, since this class does not declare it.
    /// </summary>
    public class ClientService : SL.SqliteService, IClientService
    {
        /// <summary>
        /// Set only by the constructor; every remote call in this class goes through it.
        /// </summary>
        private readonly IDraveToService _draveToService = null;
        public ClientService(IDraveToService draveToService)
        {
            _draveToService = draveToService;
        }

        /// <summary>
        /// Sync step for the local client store. A null response throws InvalidResponse, which the
        /// catch logs and rethrows. The response's error code and message are always copied into
        /// the returned TResult, but IsSucess is set to true only when control reaches the end.
        /// Example: a success code with an empty Clients list passes the first check, deletes
        /// nothing and inserts nothing, so the local client table is left as it was and IsSucess is
        /// true.
        /// </summary>
        public async Task<Models.DataModels.TResult> GetClientScheduleInfo(Models.JSON.JClientsSchedulesParams Params)
        {
          
            try
            {
                Models.DataModels.TResult res = new Models.DataModels.TResult();
                var response = await _draveToService.GetClientScheduleInfo(Params);
                if (response == null)
                    throw new Utility.BrareMexException(CalrarelErrorCode.InvalidResponse);

                res.Code = response.Error.ResponseCode;
                res.Message = response.Error.Message;

                // A failure code or a missing Clients list wipes the local client table and
                // returns before addresses are touched. The leading FirstOrDefaultAsync only skips
                // the DELETE when the table is already empty.
                if(response.Error.ResponseCode != (int)Utility.BrareMexResonseCode.SUCCESS || response.Clients == null)
                {
                    BL.BusinessEntities.ClientsInfo client = await _db.Table<BL.BusinessEntities.ClientsInfo>().FirstOrDefaultAsync();
                    if (client != null)
                    {
                        var sqlstr1 = "DELETE FROM ClientsInfo";
                        await _db.ExecuteAsync(sqlstr1);
                    }

                    return res;
                }

                // Control reaches here only with a success code and a non-null Clients list, so in
                // practice this branch runs when ClientAddress is null. It empties the local
                // address table and then carries on without returning.
                if (response.Error.ResponseCode != (int)Utility.BrareMexResonseCode.SUCCESS || response.ClientAddress == null)
                {
                    BL.BusinessEntities.ClientAddress ClientAddress = await _db.Table<BL.BusinessEntities.ClientAddress>().FirstOrDefaultAsync();
                    if (ClientAddress != null)
                    {
                        var sqlstr1 = "DELETE FROM ClientAddress";
                        await _db.ExecuteAsync(sqlstr1);
                    }
                }

                // The table is emptied before the loop, so each lookup by ID normally finds
                // nothing and the item is inserted. Example: if the response holds two items with
                // ClientNo 7, the first inserts row 7 and the second finds it and updates it with
                // its own values, so the later item wins.
                if (response.Clients != null && response.Clients.Count > 0)
                {
                    BL.BusinessEntities.ClientsInfo client = await _db.Table<BL.BusinessEntities.ClientsInfo>().FirstOrDefaultAsync();
                    if (client != null)
                    {
                        var sqlstr1 = "DELETE FROM ClientsInfo";
                        await _db.ExecuteAsync(sqlstr1);
                    }

                    foreach (Models.JSON.JClientInfo item in response.Clients)
                    {
                        // ID is set from ClientNo, so the client number itself is the local
                        // primary lookup key.
                        client = await _db.Table<BL.BusinessEntities.ClientsInfo>().Where(x => x.ID == item.ClientNo).FirstOrDefaultAsync();

                        if (client == null)
                        {
                            client = new BL.BusinessEntities.ClientsInfo();
                            client.ID = item.ClientNo;
                            client.CLIENT_ID = item.ClientId;
                            client.FIRST_NAME = item.FirstName;
                            client.LAST_NAME = item.LastName;
                            client.GENDER = item.Gender;
                            client.DOB = item.DOB;
                            client.ADDRESS_L1 = item.Address_L1;
                            client.ADDRESS_L2 = item.Address_L2;
                            client.STATE = item.State;
                            client.ZIP = item.Zip;
                            client.MOBILE = item.Mobile;
                            client.PHONE = item.Phone;
                            client.EMAIL = item.Email;
                            client.CLIENT_LATITUDE = item.ClientLatitude;
                            client.CLIENT_LONGITUDE = item.ClientLongitude;
                            client.CLIENT_POC = item.ClientPoc;
                            client.CITY = item.City;
                            client.CLIENT_ADRES_NOTES = item.ClientAddressNotes;
                            client.CLIENT_DIRECTION = item.ClientDirection;
                            client.CaseManagerNo = item.CaseManagerNo;
                            client.CaseManagerCode = item.CaseManagerCode;
                            client.CaseManagerFirstName = item.CaseManagerFirstName;
                            client.CaseManagerLastName = item.CaseManagerLastName;
                            await _db.InsertAsync(client);
                        }
                        else
                        {
                            // This assigns the same field set as the insert branch, so any new
                            // column must be added to both branches to stay in sync.
                            client.ID = item.ClientNo;
                            client.CLIENT_ID = item.ClientId;
                            client.FIRST_NAME = item.FirstName;
                            client.LAST_NAME = item.LastName;
                            client.GENDER = item.Gender;
                            client.DOB = item.DOB;
                            client.ADDRESS_L1 = item.Address_L1;
                            client.ADDRESS_L2 = item.Address_L2;
                            client.STATE = item.State;
                            client.ZIP = item.Zip;
                            client.MOBILE = item.Mobile;
                            client.PHONE = item.Phone;
                            client.EMAIL = item.Email;
                            client.CLIENT_LATITUDE = item.ClientLatitude;
                            client.CLIENT_LONGITUDE = item.ClientLongitude;
                            client.CLIENT_POC = item.ClientPoc;
                            client.CITY = item.City;
                            client.CLIENT_ADRES_NOTES = item.ClientAddressNotes;
                            client.CLIENT_DIRECTION = item.ClientDirection;
                            client.CaseManagerNo = item.CaseManagerNo;
                            client.CaseManagerCode = item.CaseManagerCode;
                            client.CaseManagerFirstName = item.CaseManagerFirstName;
                            client.CaseManagerLastName = item.CaseManagerLastName;
                            await _db.UpdateAsync(client);
                        }
                    }
                }

                // Address rows are replaced wholesale on each sync: a non-empty list clears the
                // table first, then adds one row per item.
                if(response.ClientAddress != null && response.ClientAddress.Count > 0)
                {
                    BL.BusinessEntities.ClientAddress ClientAddress = await _db.Table<BL.BusinessEntities.ClientAddress>().FirstOrDefaultAsync();
                    if (ClientAddress != null)
                    {
                        var sqlstr1 = "DELETE FROM ClientAddress";
                        await _db.ExecuteAsync(sqlstr1);
                    }

                    foreach (Models.JSON.JClientAddress item in response.ClientAddress)
                    {
                        // The row found here is overwritten by the new instance on the next line,
                        // so the insert or update choice below depends only on the ID held by that
                        // new instance.
                        ClientAddress = await _db.Table<BL.BusinessEntities.ClientAddress>().Where(x => x.ID == item.ClientNo).FirstOrDefaultAsync();

                        ClientAddress = new BL.BusinessEntities.ClientAddress();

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

                res.IsSucess = true;
                return res;
            }
            catch (Exception ex)
            {
                // Logs the exception before passing it on, so callers still see the failure.
                Utility.Utils.WriteException(ex);
                throw ex;
            }

        }

        /// <summary>
        /// Builds the picker list of clients from the local ClientsInfo table. It reads through a
        /// connection from DL.Database.GetConnection rather than _db.
        /// </summary>
        public async Task<List<Models.DataModels.ClientItem>> GetClientListAsync(CancellationToken cancellationToken = default(CancellationToken))
        {
            try
            {
                List<Models.DataModels.ClientItem> client = null;

                // The projection runs in a ContinueWith on the query task. If the query faults,
                // reading t.Result throws an AggregateException, which the await rethrows into the
                // catch below.
                return await DL.Database.GetConnection(cancellationToken).Table<BL.BusinessEntities.ClientsInfo>().ToListAsync().ContinueWith(t =>
                {

                    if (t.Result != null)
                    {
                        // Display name is "Last, First" with each part passed through
                        // ToCamelLetter. Because the sort runs on this combined string, clients
                        // order by last name and then by first name.
                        client = t.Result.Select(c => new Models.DataModels.ClientItem { ClientNo = c.ID, ClientName = c.LAST_NAME.ToCamelLetter()+", "+c.FIRST_NAME.ToCamelLetter() }).ToList();
                    }
                    return client.OrderBy(x => x.ClientName).ToList();

                });
            }
            catch (Exception ex)
            {
                Utility.Utils.WriteException(ex);
                throw ex;
            }
        }
        
        /// <summary>
        /// Returns a profile for one client number, combining the ClientsInfo row with every
        /// ClientAddress row for that number. Failures are logged and turned into a null result
        /// rather than rethrown, so callers must handle null.
        /// </summary>
        public async Task<Models.DataModels.ClientDetailsItem> GetClientProfileAsync(int ClientNo, CancellationToken cancellationToken = default(CancellationToken))
        {
            try
            {
                Models.DataModels.ClientDetailsItem ClientProfiledata = null;

                BL.BusinessEntities.ClientsInfo DBclient = await DL.Database.GetConnection(cancellationToken).Table<BL.BusinessEntities.ClientsInfo>().Where(x => x.ID == ClientNo).FirstOrDefaultAsync();

                if (DBclient != null)
                {

                    ClientProfiledata = new Models.DataModels.ClientDetailsItem();

                    // Unlike the client list, the name here is built as "Last, First" without
                    // ToCamelLetter.
                    ClientProfiledata.CLIENT_NAME = DBclient.LAST_NAME + ", " + DBclient.FIRST_NAME;
                    ClientProfiledata.DOB = DBclient.DOB;

                    ClientProfiledata.GENDER = DBclient.GENDER;
                    ClientProfiledata.ADDRESS1 = DBclient.ADDRESS_L1;
                    ClientProfiledata.ADDRESS2 = DBclient.ADDRESS_L2;
                    ClientProfiledata.PHONE_NO = DBclient.PHONE;
                    ClientProfiledata.EMAIL = DBclient.EMAIL;
                    ClientProfiledata.CITY = DBclient.CITY;
                    ClientProfiledata.STATE = DBclient.STATE;
                    ClientProfiledata.ZIP = DBclient.ZIP;
                    ClientProfiledata.ADRES_NOTES = DBclient.CLIENT_ADRES_NOTES;
                    // Case manager text comes out as "code-last ,first", for example a code of 12
                    // gives "12-Last ,First".
                    ClientProfiledata.CaseManagerFull = DBclient.CaseManagerCode + "-" + DBclient.CaseManagerLastName + " ," + DBclient.CaseManagerFirstName;
                }

                // Address rows are matched on CLIENT_NO, which sync fills from the remote
                // ClientNo, not on the row's own ID.
                List<BL.BusinessEntities.ClientAddress> ClientAdres = await DL.Database.GetConnection(cancellationToken).Table<BL.BusinessEntities.ClientAddress>().Where(x => x.CLIENT_NO == ClientNo).ToListAsync();

                if(ClientAdres != null)
                {
                    var addresses = ClientAdres.Select(tclnt => new Models.DataModels.ClientAdditionalAdddres
                    {
                        PHONE = tclnt.PHONE,
                        ADDRESS_TYPE = tclnt.ADDRESS_TYPE,
                        FULL_ADDRESS = tclnt.CLIENT_FULL_ADDRESS,
                        CLIENT_NO = tclnt.CLIENT_NO,
                        NOTES = tclnt.NOTES
                    }).ToList();

                    // This assignment needs ClientProfiledata to have been created above. When no
                    // client row exists it throws, and the catch then returns null.
                    ClientProfiledata.ClientAddress = addresses;
                }

                // A single stored address is enough to set IS_MultiAddres, since the check is
                // Count greater than zero.
                if (ClientProfiledata.ClientAddress != null && ClientProfiledata.ClientAddress.Count>0)
                    ClientProfiledata.IS_MultiAddres = true;

                return ClientProfiledata;
            }
            catch (Exception ex)
            {
                Utility.Utils.WriteException(ex);
                return null;
            }

        }

        /// <summary>
        /// Reads the client's schedules through the inherited _db connection and keeps only those
        /// whose converted date falls on the device's current local date.
        /// </summary>
        public async Task<List<Models.DataModels.SchedueleItem>> GetClientTodaySchedulesAsync(int ClientNo, CancellationToken cancellationToken = default(CancellationToken))
        {
            try
            {
                List <BL.BusinessEntities.ScheduleInfo> DBClientSchedule = await _db.Table<BL.BusinessEntities.ScheduleInfo>().Where(x => x.CLIENT_NO == ClientNo).ToListAsync();

                // The date filter and sort run in memory after loading every schedule row for the
                // client, and ConvertDate is called for each row in both steps. Example: a
                // schedule dated yesterday is dropped and one dated today is kept. Within today,
                // the order comes from whatever time part ConvertDate yields, latest first.
                List<Models.DataModels.SchedueleItem> ClientSchedule = DBClientSchedule.Select(s => new Models.DataModels.SchedueleItem
                                                                                {
                                                                                    ScheduleNo = s.ID,
                                                                                    Date = s.SCHEDULE_DATE,
                                                                                    TimeSpan = s.PLANNED_START_TIME + " - " + s.PLANNED_END_TIME,
                                                                                    JobType = s.JOBTYPE,
                                                                                    status = s.STATUS
                                                                                }).Where(i => Utility.Utils.ConvertDate(i.Date).Date.Equals(DateTime.Now.Date))
                                                                                   .OrderByDescending(i => Utility.Utils.ConvertDate(i.Date)).ToList();
                return ClientSchedule;
            }
            catch (Exception ex)
            {
                Utility.Utils.WriteException(ex);
                throw ex;
            }

        }

        /// <summary>
        /// Same projection as the today query but with no date filter, so it returns the client's
        /// full local schedule history, newest date first.
        /// </summary>
        public async Task<List<Models.DataModels.SchedueleItem>> GetClientAllSchedulesAsync(int ClientNo, CancellationToken cancellationToken = default(CancellationToken))
        {
            try
            {

                List<BL.BusinessEntities.ScheduleInfo> DBClientSchedule = await DL.Database.GetConnection(cancellationToken).Table<BL.BusinessEntities.ScheduleInfo>().Where(x => x.CLIENT_NO == ClientNo).ToListAsync();

                List<Models.DataModels.SchedueleItem> ClientSchedule = DBClientSchedule.Select(s => new Models.DataModels.SchedueleItem
                {
                    ScheduleNo = s.ID,
                    Date = s.SCHEDULE_DATE,
                    TimeSpan = s.PLANNED_START_TIME + " - " + s.PLANNED_END_TIME,
                    JobType = s.JOBTYPE,
                    status = s.STATUS
                }).OrderByDescending(i => Utility.Utils.ConvertDate(i.Date)).ToList();

                return ClientSchedule;
            }
            catch (Exception ex)
            {
                Utility.Utils.WriteException(ex);
                throw ex;
            }

        }

        /// <summary>
        /// Returns the stored directions text for a client. Both a missing client and any exception
        /// give an empty string, while a client row whose CLIENT_DIRECTION is null gives null.
        /// </summary>
        public async Task<string> GetClientDirection(int ClientNo, CancellationToken cancellationToken = default(CancellationToken))
        {
            try
            {
                string Direction = "";

                BL.BusinessEntities.ClientsInfo DBclient = await DL.Database.GetConnection(cancellationToken).Table<BL.BusinessEntities.ClientsInfo>().Where(x => x.ID == ClientNo).FirstOrDefaultAsync();

                if (DBclient != null)
                {
                    Direction = DBclient.CLIENT_DIRECTION;
                }

                return Direction;
            }
            catch (Exception ex)
            {
                Utility.Utils.WriteException(ex);
                return "";
            }

        }

        /// <summary>
        /// Fetches a plan-of-care PDF description from the remote service and returns the remote
        /// response object itself. The local TResult built here is filled but never leaves the
        /// method.
        /// </summary>
        public async Task<Models.JSON.JPocTypeResponse> GetPocTypePdf(Models.JSON.JPocTypeParam Param)
        {
            Models.JSON.JPocTypeResponse response = new Models.JSON.JPocTypeResponse();
            try
            {
                Models.DataModels.TResult result = new Models.DataModels.TResult();

                 // This replaces the pre-built instance, so a null result from the service makes
                 // response null until the catch rebuilds it.
                 response = await _draveToService.GetPocTypePdf(Param);

                if (response == null)
                    throw new Utility.BrareMexException(CalrarelErrorCode.InvalidResponse);

                // A response whose Error is null throws here. The catch then returns that same
                // response with IS_FILE_EXIST forced to false.
                result.Code = response.Error.ResponseCode;
                result.Message = response.Error.Message;

                result.IsSucess = true;

                return response;

            }
            catch (Exception ex)
            {
                Utility.Utils.WriteException(ex);
                // Guarantees callers always get a non-null object. On any failure IS_FILE_EXIST is
                // false, so callers can test that flag instead of catching exceptions.
                if (response == null)
                    response = new Models.JSON.JPocTypeResponse();
                response.IS_FILE_EXIST = false;
                return response;
            }
        }

        /// <summary>
        /// Fetches client photos from the remote service and maps each one into a GalleryImage,
        /// newest PhotoTakenDate first. The response code is recorded but not checked, so a failure
        /// code with no images yields an empty list rather than an exception.
        /// </summary>
        public async Task<List<Models.DataModels.GalleryImage>> GetClientPhotoAsync(Models.JSON.JclientPhotoParam param, CancellationToken cancellationToken = default (CancellationToken))
        {
            List<Models.DataModels.GalleryImage> Clientimageslst = new List<Models.DataModels.GalleryImage>();
            try
            {
               
                Models.DataModels.TResult res = new Models.DataModels.TResult();
                var response = await _draveToService.GetClientImages(param);
                
                if (response == null)
                    throw new Utility.BrareMexException(CalrarelErrorCode.InvalidResponse);

                res.Code = response.Error.ResponseCode;
                res.Message = response.Error.Message;

                if (response.ClientImageslst != null && response.ClientImageslst.Count > 0)
                {

                    foreach (Models.JSON.JClientPhoto item in response.ClientImageslst)
                    {
                        Models.DataModels.GalleryImage clientImageGalary = new Models.DataModels.GalleryImage();
                        // The image data is passed through as received, with no decoding or
                        // resizing in this method.
                        clientImageGalary.OrgImage = item.ClientImagesData;
                        clientImageGalary.PhotoTakenDate = item.PhotoTakenDate;
                        clientImageGalary.FileName = item.ClientPhotoFileName;
                        clientImageGalary.Comment = item.Comments;
                        Clientimageslst.Add(clientImageGalary);
                    }
                    
                  
                }

                res.IsSucess = true;
                return Clientimageslst.OrderByDescending(x => x.PhotoTakenDate).ToList();

            }
            catch (Exception ex)
            {
                Utility.Utils.WriteException(ex);
                throw ex;
            }
        }

        /// <summary>
        /// Fetches shift notes for a client from the remote service, maps them into list items,
        /// optionally filters them by who wrote them and sorts them newest date first. Each
        /// exception is written by both the inner and the outer handler before it reaches the
        /// caller.
        /// </summary>
        public async Task<List<Models.DataModels.ClientShiftNotesItem>> GetClientShiftNoteListAsync(Models.JSON.JShiftNotesParam param, int shiftNotesBy, CancellationToken cancellationToken = default(CancellationToken))
        {
            try
            {
                List<Models.DataModels.ClientShiftNotesItem> ClientShiftNtoeslst = new List<Models.DataModels.ClientShiftNotesItem>();
                try
                {

                    Models.DataModels.TResult res = new Models.DataModels.TResult();
                    var response = await _draveToService.GetClientShiftNotes(param);

                    if (response == null)
                        throw new Utility.BrareMexException(CalrarelErrorCode.InvalidResponse);

                    res.Code = response.Error.ResponseCode;
                    res.Message = response.Error.Message;

                    // Filtering only runs when the remote list is non-empty, and an empty or null
                    // list returns an empty result.
                    if (response.ClientShiftNoteslst != null && response.ClientShiftNoteslst.Count > 0)
                    {

                        foreach (Models.JSON.JClientShiftNotes item in response.ClientShiftNoteslst)
                        {
                            Models.DataModels.ClientShiftNotesItem ClientShiftNtoes = new Models.DataModels.ClientShiftNotesItem();
                            ClientShiftNtoes.ShiftNotesId = item.ShiftNoteId;
                            ClientShiftNtoes.ShiftNoteDesc = item.ShiftNtoesDesc;
                            ClientShiftNtoes.ShiftNotesDate = item.ShiftNoteDate;
                            ClientShiftNtoes.ShiftNoteStartTime = item.ShiftNoteStartTime;
                            ClientShiftNtoes.ShiftNoteEndTime = item.ShiftNoteEndTime;
                            ClientShiftNtoes.EMpId = item.CareGiverId;
                            ClientShiftNtoeslst.Add(ClientShiftNtoes);

                        }

                        // The "me" identity depends on the app mode: in client-centric mode it is
                        // the registered caregiver ID from settings, otherwise it is the signed-in
                        // USER_NO.
                        if (Utility.Settings.Current.IS_CLIENT_CENTRIC())
                        {
                            // Any value of shiftNotesBy other than BY_ME or BY_OTHERS keeps every
                            // note. Example: notes by caregivers 5 and 9, current ID 5 and
                            // BY_OTHERS leaves only caregiver 9's notes.
                            switch (shiftNotesBy)
                            {
                                case ShiftNotes_FilterType.BY_ME:
                                    ClientShiftNtoeslst = ClientShiftNtoeslst.Where(x => x.EMpId == Utility.Settings.Current.REG_CLIENT_CG_ID).ToList();
                                    break;
                                case ShiftNotes_FilterType.BY_OTHERS:
                                    ClientShiftNtoeslst = ClientShiftNtoeslst.Where(x => x.EMpId != Utility.Settings.Current.REG_CLIENT_CG_ID).ToList();
                                    break;
                                default:
                                    break;
                            }
                        }
                        else
                        {
                            switch (shiftNotesBy)
                            {
                                case ShiftNotes_FilterType.BY_ME:
                                    ClientShiftNtoeslst = ClientShiftNtoeslst.Where(x => x.EMpId == Utility.Settings.Current.USER_NO).ToList();
                                    break;
                                case ShiftNotes_FilterType.BY_OTHERS:
                                    ClientShiftNtoeslst = ClientShiftNtoeslst.Where(x => x.EMpId != Utility.Settings.Current.USER_NO).ToList();
                                    break;
                                default:
                                    break;
                            }
                        }

                       
                    }

                    res.IsSucess = true;
                    // Sorting happens after filtering, so the order is newest ShiftNotesDate first
                    // among the notes that remain.
                    return ClientShiftNtoeslst.OrderByDescending(x => x.ShiftNotesDate).ToList();
                }
                catch (Exception ex)
                {
                    Utility.Utils.WriteException(ex);
                    throw ex;
                }
                

            }
            catch (Exception ex)
            {
                Utility.Utils.WriteException(ex);
                throw ex;
            }
        }
    }
}
