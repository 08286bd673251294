/*
 * Handles broadcast and draft messages for the app by combining a local SQLite store with server
 * calls made through IDraveToService. GetMessageList and GetMessageTitle read the MessageInfo
 * table through Database.GetConnection. GetMessageListAsync, which uses the _db connection
 * inherited from SqliteService, replaces that table's contents with the server's current broadcast
 * list. The acknowledgement and caregiver-send methods only forward a request and turn the
 * response code into a bool. Drafts live in a separate DraftMessage1 table and are written,
 * listed, read and deleted only through _db.
 */
using DraveTo.Core.BL.BusinessEntities;
using DraveTo.Core.DL;
using DraveTo.Core.Models.DataModels;
using DraveTo.Core.Models.JSON;
using DraveTo.Core.SL;
using DraveTo.Core.Utility;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace DraveTo.Core.Services
{
    public class MessageService : SqliteService, IMessageServcie
    {
        /// <summary>
        /// Every server call in this class goes through this injected service.
        /// </summary>
        readonly IDraveToService _draveToService = null;
        public MessageService(IDraveToService draveToService)
        {
            _draveToService = draveToService;
        }

        public async Task<List<MessageItem>> GetMessageList(CancellationToken canceletiontoken = default)
        {
            try
            {
                List<MessageItem> MessageListItems = null;
                List<MessageInfo> DBMessage =  await Database.GetConnection(canceletiontoken).Table<MessageInfo>().ToListAsync();
                // Rows are sorted newest first by parsing MESSAGE_ADDED_ON with ToDateFormat,
                // because the stored value is a string. If the query returns no list, the method
                // returns null.
                if (DBMessage != null) MessageListItems = DBMessage.Select(
                    s => new MessageItem
                    {
                        MESSAGE_INDEX = s.ID,
                        MESSAGE_ID = s.MESSAGE_ID,
                        MESSAGE_TITLE = s.MESSAGE_TITLE,
                        MESSAGE_CONTENTS = s.MESSAGE_CONTENTS,
                        MESSAGE_TYPE = s.MESSAGE_TYPE,
                        MESSAGE_ADDED_BY = s.MSG_ADDED_BY,
                        MESSAGE_ADDED_ON =  s.MSG_ADDED_ON ,
                        IS_READ = s.IS_READ
                    }).OrderByDescending(x=> x.MESSAGE_ADDED_ON.ToDateFormat()).ToList();

                    return MessageListItems;
            }
            catch(Exception ex)
            {
                throw ex;
            }
        }

        public async Task<string> GetMessageTitle(int MessageId = 0, CancellationToken canceletiontoken = default)
        {
            try
            {
                string messageTitle = null;
                // The lookup matches MESSAGE_ID, the server's id, and not the local ID column.
                // With the default MessageId of 0, it finds only a row whose MESSAGE_ID is 0. If
                // nothing matches, the method returns null.
                MessageInfo DBMessage = await Database.GetConnection(canceletiontoken).Table<MessageInfo>().Where(x => x.MESSAGE_ID == MessageId).FirstOrDefaultAsync();
                if (DBMessage!=null)
                {
                    messageTitle = DBMessage.MESSAGE_TITLE;
                }

                return messageTitle;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public async Task<TResult> GetMessageListAsync(JGetMessageParams Param)
        {
            try
            {
                var result = new TResult();
                var response = await _draveToService.GetBroadcastMessageAsync(Param);

                if (response == null) throw new BrareMexException(ExceptionType.NoData);
                // A failed response, or one without a list, clears every local broadcast message
                // and returns a result with IsSucess false and Code and Message left unset. This
                // keeps stale messages from being shown.
                if (response.Error.ResponseCode != (int)BrareMexResonseCode.SUCCESS ||response.BroadcastMessagesList==null)
                {
                    // This probe only skips the DELETE when the table is already empty.
                    MessageInfo DBMessage = await _db.Table<MessageInfo>().FirstOrDefaultAsync();
                    if (DBMessage != null)
                    {
                        await _db.ExecuteAsync(string.Format("Delete from MessageInfo"));
                    }
                    return result;
                }
                result.Code = response.Error.ResponseCode;
                result.Message = response.Error.Message;
                // A successful but empty list leaves the existing local rows untouched, and the
                // method still reports IsSucess true.
                if (response.BroadcastMessagesList.Count > 0)
                {
                    // The table is wiped before the loop, so the local copy ends up holding
                    // exactly the server's list.
                    MessageInfo DBMessage = await _db.Table<MessageInfo>().FirstOrDefaultAsync();
                    if (DBMessage != null)
                    {
                        await _db.ExecuteAsync(string.Format("Delete from MessageInfo"));
                    }
                    foreach (var item in response.BroadcastMessagesList)
                    {
                        // Rows are keyed on the server's MessageIndex. Because the table was just
                        // emptied, this lookup finds a row only when an earlier item in the same
                        // response had the same MessageIndex. In that case the later item
                        // overwrites it through UpdateAsync.
                        DBMessage = await _db.Table<MessageInfo>().Where(x => x.ID == item.MessageIndex).FirstOrDefaultAsync();
                        if (DBMessage == null)
                        {
                            DBMessage = new MessageInfo
                            {
                                ID = item.MessageIndex,
                                MESSAGE_ID = item.MessageId,
                                MESSAGE_TITLE = item.MessageTitle,
                                MESSAGE_CONTENTS = item.MessageContent,
                                MSG_ADDED_ON = item.MessageAddedOn,
                                MSG_ADDED_BY = item.MessageAddedBy,
                                MESSAGE_TYPE = item.MessageType,
                                IS_READ = item.IsMessageRead, ACK_STATUS = item.MessageAckStatus,
                                MSG_EXPIRES_ON = item.MessageExpiresOn
                            };
                            await _db.InsertAsync(DBMessage);
                        }
                        else
                        {
                            DBMessage.ID = item.MessageIndex;
                            DBMessage.MESSAGE_ID = item.MessageId;
                            DBMessage.MESSAGE_TITLE = item.MessageTitle;
                            DBMessage.MESSAGE_CONTENTS = item.MessageContent;
                            DBMessage.MSG_ADDED_ON = item.MessageAddedOn;
                            DBMessage.MSG_ADDED_BY = item.MessageAddedBy;
                            DBMessage.MESSAGE_TYPE = item.MessageType;
                            DBMessage.IS_READ = item.IsMessageRead; DBMessage.ACK_STATUS = item.MessageAckStatus;
                            DBMessage.MSG_EXPIRES_ON = item.MessageExpiresOn;
                            await _db.UpdateAsync(DBMessage);
                        }
                    }
                }
                // This point is reached only when the response code is SUCCESS and the list is
                // non-null.
                result.IsSucess = true;
                return result;
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        public async Task<bool> UpdateMessageAcknowledgementAsync(JUpdateMessageAckParams Params)
        {
            try
            {
                var response = await _draveToService.UpdateMessageAcknowledgementAsync(Params);
                if (response == null) throw new BrareMexException(ExceptionType.NoData);

                // A null response throws, a non-success code returns false, and only SUCCESS
                // returns true.
                if (response.Error.ResponseCode != (int)BrareMexResonseCode.SUCCESS) return false;

                return true;
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        

        }

        public async Task<bool> SendCaregiverMessageAsync(JSendMessageParam Params)
        {
            try {
                var response  = await _draveToService.SendCaregiverMessageAsync(Params);
                if (response == null) throw new BrareMexException(ExceptionType.NoData);
                // The same mapping as the acknowledgement call applies: null throws, and any code
                // other than SUCCESS yields false.
                if (response.Error.ResponseCode != (int)BrareMexResonseCode.SUCCESS) return false;
                return true;
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        public async Task<int> SaveDraftMessageAsync(DraftMessage param)
        {
            try
            {
                var isNew = false;
                // An existing draft is looked up by param.ID. If none matches, for example an
                // unsaved draft whose ID is 0, a new row is created and inserted.
                DraftMessage1 dm = await _db.Table<DraftMessage1>().Where(x => x.ID == param.ID).FirstOrDefaultAsync();
                if (dm == null)
                {
                    dm = new DraftMessage1();
                    isNew = true;
                }

                dm.Title = param.Title;
                dm.MESSAGE_CONTENTS = param.MESSAGE_CONTENTS;
                // The timestamp is refreshed on every save, so editing a draft moves it to the top
                // of the newest-first draft list.
                dm.MSG_ADDED_ON = DateTime.Now.ToString();
                dm.MESSAGE_TYPE = (int)EnumMessageType.DraftMessage;
                dm.MSG_ADDED_BY = Settings.Current.USER_FULL_NAME;
                if (isNew)
                    await _db.InsertAsync(dm);
                else
                    await _db.UpdateAsync(dm);

                // For a new draft, the value returned is whatever ID the insert leaves on dm.
                // Callers pass that value back as param.ID on later saves to update the same row.
                return dm.ID;
            }
            catch (Exception ex)
            {
                Utils.WriteException(ex);
                throw ex;
            }

        }

        public async Task<List<MessageItem>> GetDraftMessageAsync()
        {
            try
            {
                List<MessageItem> MessageListItems = null;
                List<DraftMessage1> drafts = await _db.Table<DraftMessage1>().ToListAsync();
                // Drafts have no server id, so MESSAGE_ID repeats the local ID. A blank author is
                // replaced with a single space, and the list is ordered newest first, the same way
                // as GetMessageList.
                if (drafts != null)
                    MessageListItems = drafts.Select(
                        s => new MessageItem
                        {
                            MESSAGE_INDEX = s.ID,
                            MESSAGE_ID = s.ID,
                            MESSAGE_TITLE = s.Title,
                            MESSAGE_CONTENTS = s.MESSAGE_CONTENTS,
                            MESSAGE_TYPE = s.MESSAGE_TYPE,
                            MESSAGE_ADDED_BY = string.IsNullOrWhiteSpace(s.MSG_ADDED_BY) ? " " : s.MSG_ADDED_BY,
                            MESSAGE_ADDED_ON = s.MSG_ADDED_ON
                        }).OrderByDescending(x => x.MESSAGE_ADDED_ON.ToDateFormat()).ToList();
                return MessageListItems;
            }
            catch (Exception)
            {
                // Any failure during the read or the mapping is returned as null rather than
                // thrown.
                return null;
            }
        }

        public async Task<MessageItem> GetDraftMessageDetails(int msgid)
        {
            // Nothing checks for null here: if no draft has this ID, the initializer below throws
            // a NullReferenceException.
            var draft = await _db.Table<DraftMessage1>().Where(x => x.ID == msgid).FirstOrDefaultAsync();
            var msgitem = new MessageItem
            {
                MESSAGE_INDEX = draft.ID,
                MESSAGE_ID = draft.ID,
                MESSAGE_TITLE = draft.Title,
                MESSAGE_CONTENTS = draft.MESSAGE_CONTENTS,
                MESSAGE_TYPE = draft.MESSAGE_TYPE,
                MESSAGE_ADDED_BY = draft.MSG_ADDED_BY,
                MESSAGE_ADDED_ON = draft.MSG_ADDED_ON
            };
            return msgitem;
        }

        public async Task<bool> DeleteMessageFromDraft(int msgid)
        {
            try
            {
                var draft = await _db.Table<DraftMessage1>().Where(x => x.ID == msgid).FirstOrDefaultAsync();
                if (draft != null)
                    await _db.DeleteAsync(draft);
                // The method also returns true when no draft matched. It returns false only when
                // the lookup or the delete throws.
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
