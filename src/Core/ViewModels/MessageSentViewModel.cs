/*
 * Backs the compose screen for a caregiver message: it loads an existing draft or the title of the
 * message being replied to, saves the draft through the message service, and sends the message.
 * The caller sets DraftMessageID or REPLY_MESSAGE_ID before calling the matching loader.
 * draftmessage must exist before SaveDraftMessage is called, and SendCaregiverMessage removes it
 * from the drafts only after a successful send. Failures are logged through Utils.WriteException
 * and rethrown; GetMessageTitle is the exception and lets them pass unlogged.
 */
using System;
using System.Threading.Tasks;
using DraveTo.Core.Models.DataModels;
using DraveTo.Core.Models.JSON;
using DraveTo.Core.Services;
using DraveTo.Core.Utility;

namespace DraveTo.Core.ViewModels
{
    public class MessageSentViewModel : BaseViewModel
    {
        private readonly IMessageServcie _messageService;
        private string _MESSAGE_TITLE, _MESSAGE_DESC;

        public MessageSentViewModel(IMessageServcie messageService, INativeService nativeService, ILogService logService, IConfigurationService configurationService) : base(nativeService, logService, configurationService)
        {
            _messageService = messageService;
        }

        /// <summary>
        /// Key of the draft that GetDraftMessageDetail loads; nothing else here reads it.
        /// </summary>
        public int DraftMessageID { get; set; }
        /// <summary>
        /// Id of the message being answered; any value above 0 marks the send as a reply, and 0
        /// sends a new message.
        /// </summary>
        public int REPLY_MESSAGE_ID { get; set; }
        public string MESSAGE_TITLE { get { return _MESSAGE_TITLE; } set { SetProperty(ref _MESSAGE_TITLE, value); } }
        public string MESSAGE_DESC { get { return _MESSAGE_DESC; } set { SetProperty(ref _MESSAGE_DESC, value); } }
        public DraftMessage draftmessage { get; set; }

        #region Local
        public async Task GetDraftMessageDetail()
        {
            try
            {
                var message = await _messageService.GetDraftMessageDetails(DraftMessageID);
                // set the draft first: the editors save it as soon as their text changes
                draftmessage = new DraftMessage { ID = message.MESSAGE_ID, Title = message.MESSAGE_TITLE, MESSAGE_CONTENTS = message.MESSAGE_CONTENTS };
                MESSAGE_TITLE = message.MESSAGE_TITLE;
                MESSAGE_DESC = message.MESSAGE_CONTENTS;
            }
            catch (Exception ex)
            {
                Utils.WriteException(ex);
                throw ex;
            }
        }

        public async Task GetMessageTitle()
        {
            MESSAGE_TITLE = await _messageService.GetMessageTitle(REPLY_MESSAGE_ID);
        }

        public async Task SaveDraftMessage()
        {
            try
            {
                // The ID the service returns is written back, so a draft saved for the first time
                // keeps that ID for later saves and for the delete in SendCaregiverMessage;
                // draftmessage must already be set or this throws.
                draftmessage.ID = await _messageService.SaveDraftMessageAsync(draftmessage);
            }
            catch (Exception ex)
            {
                Utils.WriteException(ex);
                throw ex;
            }
        }
        #endregion

        #region API
        public async Task SendCaregiverMessage()
        {
            try
            {
                JSendMessageParam param = new JSendMessageParam
                {
                    MessageId = REPLY_MESSAGE_ID,
                    MessageTitle = MESSAGE_TITLE,
                    MessageContent = MESSAGE_DESC,
                    MessageAddedBy = Settings.Current.USER_FULL_NAME,
                    IsRepliedMessage = REPLY_MESSAGE_ID > 0
                };
                param.UserParams = await GetUserParameters();
                // a message that could not be sent stays in the drafts
                if (await _messageService.SendCaregiverMessageAsync(param) && draftmessage != null && draftmessage.ID > 0)
                    await _messageService.DeleteMessageFromDraft(draftmessage.ID);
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
