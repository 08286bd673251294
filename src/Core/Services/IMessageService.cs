/*
 * Declares message operations for the interface IMessageServcie. Local reads return MessageItem
 * lists or a title, remote calls take the J-prefixed request types, and draft storage saves,
 * lists, details and deletes drafts by integer id.
 */
using DraveTo.Core.Models.DataModels;
using DraveTo.Core.Models.JSON;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace DraveTo.Core.Services
{
    public interface IMessageServcie
    {
        Task<List<MessageItem>> GetMessageList(CancellationToken canceletiontoken = default);
        /// <summary>
        /// MessageId defaults to 0 when the caller omits it.
        /// </summary>
        Task<string> GetMessageTitle(int MessageId = 0, CancellationToken canceletiontoken = default);
        Task<TResult> GetMessageListAsync(JGetMessageParams Param);
        Task<bool> UpdateMessageAcknowledgementAsync(JUpdateMessageAckParams Params);
        Task<bool> SendCaregiverMessageAsync(JSendMessageParam Params);
        /// <summary>
        /// Saving a draft returns an int, while the draft lookup and delete methods identify a
        /// draft by an int msgid.
        /// </summary>
        Task<int> SaveDraftMessageAsync(DraftMessage param);
        Task<List<MessageItem>> GetDraftMessageAsync();
        Task<MessageItem> GetDraftMessageDetails(int msgid);
        Task<bool> DeleteMessageFromDraft(int msgid);
    }
}
