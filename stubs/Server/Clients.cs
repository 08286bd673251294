// Stand-in for the agency's web API (stubs/Server): clients, their photos, shift notes and plan of care (POC) page.
using System.Net;
using System.Text;
using DraveTo.Core.Models.JSON;
using static DraveTo.Server.State;

namespace DraveTo.Server;

public partial class Api
{
    // A client the caller may see: in client mode (ClientNo given) the caregiver must serve that client.
    public JClientsSchedulesResponse GetClientScheduleInfo(JClientsSchedulesParams p)
    {
        var c = Me(p.UserParams, p.UserNo);
        if (p.ClientNo > 0) Assigned(c, p.ClientNo);
        var list = p.ClientNo > 0 ? new List<Client> { S.Client(p.ClientNo) } : S.ClientsOf(c.UserNo).ToList();
        return new JClientsSchedulesResponse { Clients = list.Select(x => x.Info).ToList(), ClientAddress = Addresses(list.Select(x => x.ClientNo)) };
    }

    public JClientProfilePicResponse GetClientProfilePic(JClientProfilePicParam p)
    {
        Check(p.UserParams);
        return new JClientProfilePicResponse { ClientProfilePic = S.Client(p.ClientNo).Photo };
    }

    // IsScheduleReq: only the photos taken during ScheduleNo; otherwise all photos of the client.
    public JclientPhotoResponse GetClientImages(JclientPhotoParam p)
    {
        Check(p.UserParams);
        var cl = S.Client(p.ClientNo);
        return new JclientPhotoResponse
        {
            ClientImageslst = S.Photos.Where(f => f.Photo.ClientNo == cl.ClientNo && (!p.IsScheduleReq || f.ScheduleNo == p.ScheduleNo)).Select(f => f.Photo).ToList()
        };
    }

    public JBaseResponse SaveClientPhoto(JclientPhotoParam p)
    {
        Check(p.UserParams);
        var x = p.ScheduleNo > 0 ? Visit(p, p.ScheduleNo, true) : null;
        var cl = S.Client(x?.ClientNo ?? p.ClientNo);
        if (!Cfg.IsClientPhotoIncluded) throw new ApiError(109, "Client photos are not enabled for your agency.");
        byte[] data;
        try { data = Convert.FromBase64String(p.Base64Imagestring ?? ""); }
        catch (FormatException) { throw new ApiError(109, "The photo could not be read."); }
        if (data.Length == 0) throw new ApiError(109, "The photo is empty.");
        S.Photos.Add((p.ScheduleNo, new JClientPhoto
        {
            ClientNo = cl.ClientNo, ClientImagesData = data, ClientPhotoFileName = p.File_name ?? $"client{cl.ClientNo}_{S.Photos.Count + 1}.jpg",
            PhotoTakenDate = p.PhotoTakenDate ?? Stamp(DateTime.Now), Comments = p.Comments
        }));
        return new JBaseResponse();
    }

    // Shift notes written on the client's visits, by any caregiver; the app splits mine / others'.
    public JClientShiftNotesResponse GetClientShiftNotes(JShiftNotesParam p)
    {
        Check(p.UserParams);
        var cl = S.Client(p.ClientNo);
        if (p.UserParams.UserNo > 0) Assigned(S.Caregiver(p.UserParams.UserNo), cl.ClientNo);
        if (!Cfg.ShowClientShiftNotes) throw new ApiError(109, "Client shift notes are not shown for your agency.");
        return new JClientShiftNotesResponse
        {
            ClientShiftNoteslst = S.Schedules.Where(x => x.ClientNo == cl.ClientNo && !string.IsNullOrWhiteSpace(x.ShiftNote)).OrderByDescending(x => x.Date)
                .Select(x => new JClientShiftNotes
                {
                    ShiftNoteId = x.ScheduleNo, ClientNo = x.ClientNo, CareGiverId = x.CaregiverNo, ShiftNtoesDesc = x.ShiftNote, ShiftNoteDate = x.Date,
                    ShiftNoteStartTime = T(x.CheckIn ?? x.PlannedStart), ShiftNoteEndTime = T(x.CheckOut ?? x.PlannedEnd)
                }).ToList()
        };
    }

    public JPocTypeResponse GetPocTypePdf(JPocTypeParam p)
    {
        Check(p.UserParams);
        var cl = S.Client(p.ClientNo);
        if (!Cfg.PocTypeIncluded || string.IsNullOrWhiteSpace(cl.PocText)) return new JPocTypeResponse { IS_FILE_EXIST = false };
        return new JPocTypeResponse
        {
            IS_FILE_EXIST = true, IsNewStack = !cl.PocPdf, PocVersionNO = cl.PocVersion, PocCreatedOn = DateTime.Today,
            PocTypeFileName = $"POC_{cl.ClientNo}_v{cl.PocVersion}.{(cl.PocPdf ? "pdf" : "html")}",
            PocTypeData = cl.PocPdf ? PocPdf(cl) : Encoding.UTF8.GetBytes(PocHtml(cl))
        };
    }

    // One page of Helvetica text lines: the smallest PDF a viewer opens.
    static byte[] PocPdf(Client cl)
    {
        var lines = new[] { $"Plan of Care: {cl.Info.FirstName} {cl.Info.LastName}", $"Version {cl.PocVersion}" }.Concat(cl.PocText.Split('\n'));
        var text = string.Concat(lines.Select((l, i) => $"BT /F1 12 Tf 50 {750 - 18 * i} Td ({l.Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)")}) Tj ET\n"));
        string[] objs = { "<< /Type /Catalog /Pages 2 0 R >>", "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
            "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 612 792] /Resources << /Font << /F1 4 0 R >> >> /Contents 5 0 R >>",
            "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>", $"<< /Length {text.Length} >>\nstream\n{text}endstream" };
        var pdf = new StringBuilder("%PDF-1.4\n");
        var at = new List<int>();
        for (var i = 0; i < objs.Length; i++) { at.Add(pdf.Length); pdf.Append($"{i + 1} 0 obj\n{objs[i]}\nendobj\n"); }
        var xref = pdf.Length;
        pdf.Append($"xref\n0 {objs.Length + 1}\n0000000000 65535 f \n").Append(string.Concat(at.Select(o => $"{o:D10} 00000 n \n")));
        pdf.Append($"trailer\n<< /Size {objs.Length + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
        return Encoding.ASCII.GetBytes(pdf.ToString());
    }

    static string Page(string title, string body) =>
        $"<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>{WebUtility.HtmlEncode(title)}</title></head><body><h1>{WebUtility.HtmlEncode(title)}</h1>{body}</body></html>";

    static string PocHtml(Client cl) => Page($"Plan of Care: {cl.Info.FirstName} {cl.Info.LastName}",
        $"<p>Version {cl.PocVersion}</p>" + string.Concat(cl.PocText.Split('\n').Select(l => $"<p>{WebUtility.HtmlEncode(l)}</p>")));

    // GET /poc/{companyId}/{clientNo}/{version}/{userNo}?AccessToken=...: the app appends ".html" after the token.
    public (int Status, string Html) PocPage(int companyId, int clientNo, int version, string user, string token)
    {
        static string Bare(string v) => v != null && v.EndsWith(".html") ? v[..^5] : v;
        token = Bare(token);
        var ok = token != null && S.AccessTokens.TryGetValue(token, out var a) && companyId == S.Agency.CompanyId && int.TryParse(Bare(user), out var u)
            && (a.UserNo == u && S.ClientsOf(u).Any(c => c.ClientNo == clientNo) || a.UserNo == 0 && a.ClientNo == clientNo);
        if (!ok) return (401, Page("Access denied", "<p>The access token is not valid for this plan of care.</p>"));
        var cl = S.Clients.FirstOrDefault(c => c.ClientNo == clientNo);
        if (cl == null || string.IsNullOrWhiteSpace(cl.PocText) || version != cl.PocVersion)
            return (404, Page("Not found", $"<p>Version {version} of this plan of care is not available.</p>"));
        return (200, PocHtml(cl));
    }
}
