// Stand-in for the agency's web API (stubs/Server): POST /api/{method} for each IDraveToService method, GET /poc/... for the POC page.
using DraveTo.Core.Models.JSON;
using Newtonsoft.Json;

namespace DraveTo.Server;

public static class Program
{
    static readonly Dictionary<string, Func<Api, string, JBaseResponse>> Endpoints = new()
    {
        ["RegisterDeviceAsync"] = On((Api a, JDeviceRegistrationRequestParams p) => a.RegisterDeviceAsync(p)),
        ["AuthenticateAsync"] = On((Api a, JAuthenticateParams p) => a.AuthenticateAsync(p)),
        ["GetUserInfo"] = On((Api a, JUserInfoParams p) => a.GetUserInfo(p)),
        ["GetClientScheduleInfo"] = On((Api a, JClientsSchedulesParams p) => a.GetClientScheduleInfo(p)),
        ["GetScheduleListInfo"] = On((Api a, JClientsSchedulesParams p) => a.GetScheduleListInfo(p)),
        ["GetScheduleDetailsInfoAsync"] = On((Api a, JscheduleDetailsInfoParam p) => a.GetScheduleDetailsInfoAsync(p)),
        ["SyncLogsAsync"] = On((Api a, JErrorReport p) => a.SyncLogsAsync(p)),
        ["UpdateCheckInAsync"] = On((Api a, JScheduleUpdateParams p) => a.UpdateCheckInAsync(p)),
        ["UpdateCheckOutAsync"] = On((Api a, JScheduleUpdateParams p) => a.UpdateCheckOutAsync(p)),
        ["GetAideTaskAsync"] = On((Api a, JAideTaskParam p) => a.GetAideTaskAsync(p)),
        ["UpdateAideTaskAsync"] = On((Api a, JSaveAideTaskParam p) => a.UpdateAideTaskAsync(p)),
        ["UpdateMileageDestination"] = On((Api a, JSaveMileageDestinationParam p) => a.UpdateMileageDestination(p)),
        ["GetSignatureAsync"] = On((Api a, JSignatureParam p) => a.GetSignatureAsync(p)),
        ["SaveSignatureAsync"] = On((Api a, JSignatureParam p) => a.SaveSignatureAsync(p)),
        ["UpdateShiftNoteAsync"] = On((Api a, JSaveShiftNoteParam p) => a.UpdateShiftNoteAsync(p)),
        ["GetBroadcastMessageAsync"] = On((Api a, JGetMessageParams p) => a.GetBroadcastMessageAsync(p)),
        ["UpdateMessageAcknowledgementAsync"] = On((Api a, JUpdateMessageAckParams p) => a.UpdateMessageAcknowledgementAsync(p)),
        ["SendCaregiverMessageAsync"] = On((Api a, JSendMessageParam p) => a.SendCaregiverMessageAsync(p)),
        ["GetBreakTime"] = On((Api a, JGetBreakTimeParam p) => a.GetBreakTime(p)),
        ["UpdateBreakTime"] = On((Api a, JSaveBreakTimeParam p) => a.UpdateBreakTime(p)),
        ["DeleteBreakTime"] = On((Api a, JGetBreakTimeParam p) => a.DeleteBreakTime(p)),
        ["GetAdlIadlsDetails"] = On((Api a, JGetADLIADLParam p) => a.GetAdlIadlsDetails(p)),
        ["SaveAdlIadlsItems"] = On((Api a, JSaveADLIADLParam p) => a.SaveAdlIadlsItems(p)),
        ["GetShiftNote"] = On((Api a, JscheduleDetailsInfoParam p) => a.GetShiftNote(p)),
        ["UpdateLogoutAudit"] = On((Api a, JBaseParams p) => a.UpdateLogoutAudit(p)),
        ["SaveCaregiverAcknowledgement"] = On((Api a, JCaregiverAckParam p) => a.SaveCaregiverAcknowledgement(p)),
        ["GetAppUpdate"] = On((Api a, JAppUpdateParam p) => a.GetAppUpdate(p)),
        ["GetPocTypePdf"] = On((Api a, JPocTypeParam p) => a.GetPocTypePdf(p)),
        ["GetClientImages"] = On((Api a, JclientPhotoParam p) => a.GetClientImages(p)),
        ["SaveClientPhoto"] = On((Api a, JclientPhotoParam p) => a.SaveClientPhoto(p)),
        ["GetBroadcastScheduleList"] = On((Api a, JUserParams p) => a.GetBroadcastScheduleList(p)),
        ["AcknowledgeBroadcastSchedule"] = On((Api a, JAcknowledgeBroadcastscheduleParam p) => a.AcknowledgeBroadcastSchedule(p)),
        ["UpdateNotificationTokenToServer"] = On((Api a, JUpdateTokenParams p) => a.UpdateNotificationTokenToServer(p)),
        ["GetClientShiftNotes"] = On((Api a, JShiftNotesParam p) => a.GetClientShiftNotes(p)),
        ["GetClientProfilePic"] = On((Api a, JClientProfilePicParam p) => a.GetClientProfilePic(p)),
        ["SaveVitals"] = On((Api a, JVitalsParam p) => a.SaveVitals(p)),
        ["GetVitalSign"] = On((Api a, JGetVitalParam p) => a.GetVitalSign(p)),
        ["GetPocAckDetailsAsync"] = On((Api a, JPocAckParam p) => a.GetPocAckDetailsAsync(p)),
        ["SavePocAckDetailsAsync"] = On((Api a, JPocAckParam p) => a.SavePocAckDetailsAsync(p)),
        ["RegisterDeviceForClient"] = On((Api a, JDeviceRegistrationForClientParams p) => a.RegisterDeviceForClient(p)),
        ["AuthenticateCGForClient"] = On((Api a, JAuthenticateCGParams p) => a.AuthenticateCGForClient(p)),
        ["CheckAccessForClient"] = On((Api a, JAuthenticateCGParams p) => a.CheckAccessForClient(p)),
        ["GetSurveyQuestion"] = On((Api a, JSurveyQuestionParam p) => a.GetSurveyQuestion(p)),
        ["UpdateSurveyQuestion"] = On((Api a, JUpdateSurevyQuestionParam p) => a.UpdateSurveyQuestion(p)),
        ["GetCompanyLogo"] = On((Api a, JCompanyLogoParam p) => a.GetCompanyLogo(p)),
        ["GetCDSClientList"] = On((Api a, JCDSClientParam p) => a.GetCDSClientList(p)),
        ["GetCDSJobTypeList"] = On((Api a, JCDSJobTypeParam p) => a.GetCDSJobTypeList(p)),
        ["CreateCDSSchedule"] = On((Api a, JCreateCDSScheduleParam p) => a.CreateCDSSchedule(p)),
        ["ValidateAuthCDSSchedule"] = On((Api a, JCreateCDSScheduleParam p) => a.ValidateAuthCDSSchedule(p)),
        ["GetCOVIDQuestion"] = On((Api a, JCOVIDQuestionParam p) => a.GetCOVIDQuestion(p)),
        ["UpdateCOIVDQuestion"] = On((Api a, JUpdateCOVIDQuestionParam p) => a.UpdateCOIVDQuestion(p)),
        ["GetPatientIdentifierList"] = On((Api a, JPatientIdentifierParam p) => a.GetPatientIdentifierList(p)),
        ["UpdatePatientIdentifierList"] = On((Api a, JUpdatepatientIdentifierParam p) => a.UpdatePatientIdentifierList(p)),
        ["SaveVoiceRecording"] = On((Api a, JUpdateVoiceRecordingParam p) => a.SaveVoiceRecording(p)),
        ["GetRecordedVoice"] = On((Api a, JVoiceRecodingParam p) => a.GetRecordedVoice(p)),
        ["GetCaregiverBadgeDetails"] = On((Api a, JCaregiverBadgeParams p) => a.GetCaregiverBadgeDetails(p)),
    };

    // Body -> parameter object; ResponseCode 1 unless the handler refused (ApiError) or set its own code; lists are never null.
    static Func<Api, string, JBaseResponse> On<TP, TR>(Func<Api, TP, TR> handler) where TR : JBaseResponse, new() => (api, body) =>
    {
        var p = JsonConvert.DeserializeObject<TP>(body) ?? throw new JsonException("empty body");
        TR r;
        try { r = handler(api, p); }
        catch (ApiError e) { r = new TR(); (r.Error.ResponseCode, r.Error.Message) = (e.Code, e.Message); }
        if (r.Error.ResponseCode == 0) r.Error.ResponseCode = 1;
        foreach (var list in typeof(TR).GetProperties().Where(x => x.PropertyType.IsGenericType && x.PropertyType.GetGenericTypeDefinition() == typeof(List<>) && x.GetValue(r) == null))
            list.SetValue(r, Activator.CreateInstance(list.PropertyType));
        return r;
    };

    public static void Main(string[] args) => Build(args).Run();

    // args: ASP.NET Core's (--urls http://127.0.0.1:0 ...) plus --seed path (default: seed.json beside the assembly).
    public static WebApplication Build(string[] args)
    {
        var seed = Path.Combine(AppContext.BaseDirectory, "seed.json");
        var rest = new List<string>();
        for (var i = 0; i < args.Length; i++)
            if (args[i] == "--seed" && i + 1 < args.Length) seed = args[++i]; else rest.Add(args[i]);
        var builder = WebApplication.CreateBuilder(rest.ToArray());
        if (builder.Configuration["urls"] == null) builder.WebHost.UseUrls("http://127.0.0.1:5080");
        builder.Logging.SetMinimumLevel(LogLevel.Warning).AddFilter("Microsoft.Hosting.Lifetime", LogLevel.Information);
        var state = State.Load(seed);
        builder.Services.AddSingleton(state);
        var app = builder.Build();

        app.MapPost("/api/{method}", async (string method, HttpRequest req) =>
        {
            if (!Endpoints.TryGetValue(method, out var handler)) return Results.NotFound();
            var body = await new StreamReader(req.Body).ReadToEndAsync();
            JBaseResponse r;
            try { lock (state) r = handler(new Api(state, $"{req.Scheme}://{req.Host}"), body); }
            catch (JsonException e) { return Results.BadRequest(e.Message); }
            return Results.Content(JsonConvert.SerializeObject(r), "application/json");
        });
        app.MapGet("/poc/{companyId:int}/{clientNo:int}/{version:int}/{user}", (int companyId, int clientNo, int version, string user, HttpRequest req) =>
        {
            (int status, string html) page;
            lock (state) page = new Api(state, "").PocPage(companyId, clientNo, version, user, req.Query["AccessToken"].ToString());
            return Results.Content(page.html, "text/html", statusCode: page.status);
        });
        return app;
    }
}
