// Stand-in for the agency's web API (stubs/Server): caregiver messages - inbox from the office, sent messages, read acknowledgements.
using DraveTo.Core.Models.JSON;
using static DraveTo.Server.State;

namespace DraveTo.Server;

public partial class Api
{
    // MessageType 1 = received from the office, 2 = sent by the caregiver.
    public JMessageResponse GetBroadcastMessageAsync(JGetMessageParams p)
    {
        var c = Me(p.UserParams);
        return new JMessageResponse
        {
            BroadcastMessagesList = S.Messages.Where(m => m.UserNo == c.UserNo).OrderByDescending(m => m.At).Select(m => new JMessage
            {
                MessageIndex = m.Index, MessageId = m.MessageId, MessageTitle = m.Title, MessageContent = m.Content, MessageType = m.Type,
                MessageAddedBy = m.From, MessageBy = m.From, MessageAddedOn = Stamp(m.At), MessageExpiresOn = D(m.At.AddDays(30)),
                MessageAckStatus = m.Read, IsMessageRead = m.Read
            }).ToList()
        };
    }

    // MessageIndex: one index or several, comma separated.
    public JBaseResponse UpdateMessageAcknowledgementAsync(JUpdateMessageAckParams p)
    {
        var c = Me(p.UserParams);
        var found = (p.MessageIndex ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
            .Select(i => S.Messages.FirstOrDefault(m => m.UserNo == c.UserNo && m.Index.ToString() == i)).ToList();
        if (found.Count == 0 || found.Contains(null)) throw new ApiError(108, "Message not found.");
        found.ForEach(m => m.Read = true);
        return new JBaseResponse();
    }

    // MessageId > 0 replies to that message of the caregiver.
    public JBaseResponse SendCaregiverMessageAsync(JSendMessageParam p)
    {
        var c = Me(p.UserParams);
        var title = p.MessageTitle;
        if (p.MessageId > 0)
        {
            var to = S.Messages.FirstOrDefault(m => m.UserNo == c.UserNo && m.MessageId == p.MessageId) ?? throw new ApiError(108, "The message you reply to was not found.");
            if (string.IsNullOrWhiteSpace(title)) title = "RE: " + to.Title;
        }
        if (string.IsNullOrWhiteSpace(title)) throw new ApiError(109, "Enter a title for the message.");
        if (string.IsNullOrWhiteSpace(p.MessageContent)) throw new ApiError(109, "Enter the message.");
        S.Messages.Add(new Message
        {
            Index = S.Messages.Select(m => m.Index).DefaultIfEmpty().Max() + 1, MessageId = S.Messages.Select(m => m.MessageId).DefaultIfEmpty().Max() + 1,
            UserNo = c.UserNo, Type = 2, Title = title, Content = p.MessageContent, From = p.MessageAddedBy ?? c.FullName, Read = true, At = DateTime.Now
        });
        return new JBaseResponse();
    }
}
