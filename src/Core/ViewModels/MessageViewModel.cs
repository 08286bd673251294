/*
 * Lists a caregiver's messages. FetchMessageList calls the message service with the user
 * parameters, then GetMessageListAsync rebuilds MessageItemsList from inbox, outbox or draft data
 * according to MESSAGE_SPAN. That list is narrowed to an inclusive date range when both FROM_DATE
 * and TO_DATE are set. RefreshCommand runs the same fetch, and UpdateMessageAcknowledgement
 * reports SelectedMessage as acknowledged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DraveTo.Core.Models.DataModels;
using DraveTo.Core.Models.JSON;
using DraveTo.Core.Services;
using DraveTo.Core.Utility;
using Xamarin.Forms;

namespace DraveTo.Core.ViewModels
{
    public class MessageViewModel : BaseViewModel
    {
        private readonly IMessageServcie _messageService;
        private List<MessageItem> _MessageItemsList;
        private int _MESSAGE_SPAN;
        private bool _IS_FILTER_ENABLE;
        private DateTime? _FROM_DATE, _TO_DATE;
        private MessageItem _SelectedMessage;
        Command refreshCommand;

        public MessageViewModel(IMessageServcie messageService, INativeService nativeService, ILogService logService, IConfigurationService configurationService) : base(nativeService, logService, configurationService)
        {
            _messageService = messageService;
        }

        public List<MessageItem> MessageItemsList { get { return _MessageItemsList; } set { SetProperty(ref _MessageItemsList, value); } }
        // 0 inbox, 1 outbox, 2 draft
        public int MESSAGE_SPAN { get { return _MESSAGE_SPAN; } set { SetProperty(ref _MESSAGE_SPAN, value); } }
        public bool IS_FILTER_ENABLE { get { return _IS_FILTER_ENABLE; } set { SetProperty(ref _IS_FILTER_ENABLE, value); } }
        public DateTime? FROM_DATE { get { return _FROM_DATE; } set { SetProperty(ref _FROM_DATE, value); } }
        public DateTime? TO_DATE { get { return _TO_DATE; } set { SetProperty(ref _TO_DATE, value); } }
        public MessageItem SelectedMessage { get { return _SelectedMessage; } set { SetProperty(ref _SelectedMessage, value); } }

        public Command RefreshCommand
        {
            get
            {
                // Created once on first read; it can run only while IsProcessing is false, and its
                // errors are dropped here because FetchMessageList has already logged them.
                return refreshCommand ?? (refreshCommand = new Command(async () => { try { await FetchMessageList(); } catch (Exception) { } }, () => !IsProcessing));
            }
        }

        #region Local
        public async Task GetMessageListAsync()
        {
            try
            {
                List<MessageItem> list;
                // Drafts come from their own source; inbox and outbox share one list told apart by
                // MESSAGE_TYPE, which must equal MESSAGE_SPAN plus one, so span 0 keeps type 1 and
                // span 1 keeps type 2.
                if (MESSAGE_SPAN == 2)
                    list = await _messageService.GetDraftMessageAsync();
                else
                    list = (await _messageService.GetMessageList())?.Where(x => x.MESSAGE_TYPE == MESSAGE_SPAN + 1).ToList();
                list = list ?? new List<MessageItem>();
                // The filter runs only when both ends are set and compares calendar dates, so with
                // FROM_DATE on the 3rd and TO_DATE on the 5th an item added at 23:00 on the 5th
                // stays; items whose MESSAGE_ADDED_ON does not convert are dropped.
                if (FROM_DATE != null && TO_DATE != null)
                    list = list.Where(x =>
                    {
                        var date = x.MESSAGE_ADDED_ON.ToDateFormat();
                        return date != null && date.Value.Date >= FROM_DATE.Value.Date && date.Value.Date <= TO_DATE.Value.Date;
                    }).ToList();
                MessageItemsList = list;
            }
            catch (Exception ex)
            {
                Utils.WriteException(ex);
                throw ex;
            }
        }
        #endregion

        #region API
        public async Task<TResult> FetchMessageList()
        {
            try
            {
                JGetMessageParams param = new JGetMessageParams();
                param.UserParams = await GetUserParameters();
                var result = await _messageService.GetMessageListAsync(param);
                // The list is rebuilt after every server call that returns, whatever result it
                // carries, and that result is handed back unchanged.
                await GetMessageListAsync();
                IsProcessing = false;
                return result;
            }
            catch (Exception ex)
            {
                IsProcessing = false;
                Utils.WriteException(ex);
                throw ex;
            }
        }

        public async Task<bool> UpdateMessageAcknowledgement()
        {
            try
            {
                // SelectedMessage must be set; its MESSAGE_INDEX is sent as text.
                JUpdateMessageAckParams param = new JUpdateMessageAckParams { MessageIndex = SelectedMessage.MESSAGE_INDEX.ToString() };
                param.UserParams = await GetUserParameters();
                return await _messageService.UpdateMessageAcknowledgementAsync(param);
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
