// Stand-in for the agency's web API (stubs/Server): identity checks, device registration, login, user info, app update, badge.
using DraveTo.Core.Models.JSON;
using Newtonsoft.Json;

namespace DraveTo.Server;

public partial class Api(State s, string baseUrl)
{
    readonly State S = s;
    JCompanyConfig Cfg => S.Config;

    // Agency and device token; the device, or null when the call carries no token.
    Device Check(JUserParams u, bool needDevice = false)
    {
        if (u == null) throw new ApiError(107, "This device is not registered.");
        if (u.CompanyId != S.Agency.CompanyId) throw new ApiError(101, "Unknown agency reference number.");
        if (u.ActivationToken is not Guid t)
            return needDevice ? throw new ApiError(107, "This device is not registered.") : null;
        var d = S.Devices.FirstOrDefault(x => x.Token == t) ?? throw new ApiError(107, "This device is not registered.");
        if (d.Superseded) throw new ApiError(105, "Your account has been registered on another device. Please register this device again.");
        return d;
    }

    // The caregiver a call is made for: userNo, else UserParams.UserNo, else the caregiver of the device.
    Caregiver Me(JUserParams u, int userNo = 0)
    {
        var d = Check(u);
        var no = userNo > 0 ? userNo : u.UserNo > 0 ? u.UserNo : d?.ClientNo == 0 ? d.UserNo : 0;
        if (d != null && d.ClientNo == 0 && no != d.UserNo) throw new ApiError(107, "This device is not registered for this caregiver.");
        var c = S.Caregiver(no);
        if (d != null && d.ClientNo > 0) Assigned(c, d.ClientNo);
        return c;
    }

    void Assigned(Caregiver c, int clientNo)
    {
        if (!S.Schedules.Any(x => x.CaregiverNo == c.UserNo && x.ClientNo == clientNo))
            throw new ApiError(104, "You are not assigned to this client.");
    }

    string NewAccess(int userNo, int clientNo)
    {
        var t = Guid.NewGuid().ToString("N");
        S.AccessTokens[t] = new Access { UserNo = userNo, ClientNo = clientNo };
        return t;
    }

    Device NewDevice(int userNo, int clientNo, string notificationToken)
    {
        foreach (var old in S.Devices.Where(x => x.UserNo == userNo && x.ClientNo == clientNo)) old.Superseded = true;
        var d = new Device { Token = Guid.NewGuid(), UserNo = userNo, ClientNo = clientNo };
        S.Devices.Add(d);
        if (!string.IsNullOrEmpty(notificationToken) && clientNo == 0) S.NotificationTokens[userNo] = notificationToken;
        return d;
    }

    public JDeviceRegisterResponse RegisterDeviceAsync(JDeviceRegistrationRequestParams p)
    {
        if (p.CompanyId != S.Agency.CompanyId) throw new ApiError(101, "Invalid reference number.");
        var c = S.Caregivers.FirstOrDefault(x => x.LoginId == p.LoginID?.Trim() && x.Password == p.Password)
            ?? throw new ApiError(102, "Invalid Caregiver ID or password.");
        var d = NewDevice(c.UserNo, 0, p.NotificationToken);
        return new JDeviceRegisterResponse
        {
            UserID = c.LoginId, UserNo = c.UserNo, TokenNo = d.Token, FirstName = c.FirstName, LastName = c.LastName, FullName = c.FullName,
            CompanyId = S.Agency.CompanyId, CompanyName = S.Agency.Name, IsHomeWatchUser = c.HomeWatch,
            SessionTimeOut = Cfg.SessionTimeOutLimit, BrareMexAPIAccessToken = NewAccess(c.UserNo, 0)
        };
    }

    public JDeviceRegisterForClientResponse RegisterDeviceForClient(JDeviceRegistrationForClientParams p)
    {
        var cl = S.Clients.FirstOrDefault(x => p.CompanyId == S.Agency.CompanyId && x.Password != null && x.Info.ClientId == p.LoginID?.Trim() && x.Password == p.Password)
            ?? throw new ApiError(117, "Invalid Client ID or password.");
        var d = NewDevice(0, cl.ClientNo, null);
        return new JDeviceRegisterForClientResponse
        {
            UserID = cl.Info.ClientId, UserNo = cl.ClientNo, TokenNo = d.Token, FirstName = cl.Info.FirstName, LastName = cl.Info.LastName,
            FullName = $"{cl.Info.FirstName} {cl.Info.LastName}", CompanyId = S.Agency.CompanyId, CompanyName = S.Agency.Name,
            SessionTimeOut = Cfg.SessionTimeOutLimit, BrareMexAPIAccessToken = NewAccess(0, cl.ClientNo)
        };
    }

    JAuthenticateRespose LoggedIn(Caregiver c, JUserParams u) => new()
    {
        CompanyId = S.Agency.CompanyId, UserNo = c.UserNo, IsAuthenticated = true, Context = u.Context, CG_FULL_NAME = c.FullName,
        CG_ID = int.TryParse(c.LoginId, out var id) ? id : 0, CanChkinOUT = Cfg.CanCheckInOut, BrareMexAPIAccessToken = NewAccess(c.UserNo, 0)
    };

    public JAuthenticateRespose AuthenticateAsync(JAuthenticateParams p)
    {
        Check(p.UserParams, true);
        var c = Me(p.UserParams);
        if (c.Password != (p.Password ?? p.UserParams.Password)) throw new ApiError(103, "Invalid password.");
        return LoggedIn(c, p.UserParams);
    }

    // Client device: UserParams.UserID carries the caregiver's login id.
    public JAuthenticateRespose AuthenticateCGForClient(JAuthenticateCGParams p)
    {
        var d = Check(p.UserParams, true);
        if (d.ClientNo == 0) throw new ApiError(107, "This device is not registered for a client.");
        var c = S.Caregivers.FirstOrDefault(x => x.LoginId == p.UserParams.UserID?.Trim() && x.Password == p.Password)
            ?? throw new ApiError(103, "Invalid Caregiver ID or password.");
        Assigned(c, d.ClientNo);
        return LoggedIn(c, p.UserParams);
    }

    public JAuthenticateRespose CheckAccessForClient(JAuthenticateCGParams p)
    {
        var d = Check(p.UserParams, true);
        if (d.ClientNo == 0) throw new ApiError(107, "This device is not registered for a client.");
        return new JAuthenticateRespose { CompanyId = S.Agency.CompanyId, UserNo = d.ClientNo, IsAuthenticated = true, Context = p.UserParams.Context };
    }

    public JUserInfoResponse GetUserInfo(JUserInfoParams p)
    {
        var d = Check(p.UserParams, true);
        var r = new JUserInfoResponse { CompanyConfig = JsonConvert.DeserializeObject<JCompanyConfig>(JsonConvert.SerializeObject(Cfg)) };
        r.CompanyConfig.PocAckUrl = baseUrl + "/poc/";
        if (d.ClientNo > 0)
        {
            if (p.CLIENT_ID != 0 && p.CLIENT_ID != d.ClientNo) throw new ApiError(107, "This device is not registered for this client.");
            var cl = S.Client(d.ClientNo);
            r.CompanyConfig.Clientname = cl.Name;
            r.UserConfig = new JUserConfig { UserNo = cl.ClientNo, TokenNo = d.Token, FirstName = cl.Info.FirstName, LastName = cl.Info.LastName };
        }
        else
        {
            var c = Me(p.UserParams);
            r.CompanyConfig.MessageCount = S.Messages.Count(m => m.UserNo == c.UserNo && m.Type == 1 && !m.Read);
            r.UserConfig = new JUserConfig { UserNo = c.UserNo, TokenNo = d.Token, FirstName = c.FirstName, LastName = c.LastName, IsHomeWatchUser = c.HomeWatch };
        }
        return r;
    }

    public JAppUpdateResponse GetAppUpdate(JAppUpdateParam p)
    {
        Check(p.UserParams);
        if (!Version.TryParse(p.AppVersion ?? p.UserParams.AppVersion, out var mine)) throw new ApiError(109, "Unknown app version.");
        var newer = Version.Parse(S.AppUpdate.LatestVersion) > mine;
        return new JAppUpdateResponse
        {
            NewAppVersion = S.AppUpdate.LatestVersion, IsNewVersonAvailable = newer, IsAppUpdateMandatory = newer && S.AppUpdate.Mandatory,
            UpdateWarningCounter = S.AppUpdate.WarningCounter, AppUpdateMessage = S.AppUpdate.Message
        };
    }

    public JUpdateTokenParamsResponse UpdateNotificationTokenToServer(JUpdateTokenParams p)
    {
        var c = Me(p.UserParams, p.UserParams?.UserNo > 0 ? 0 : p.EmployeeId);
        var token = p.GCM_APNS_WIN_Token ?? p.UserParams.NotificationToken;
        if (string.IsNullOrWhiteSpace(token)) throw new ApiError(109, "The notification token is empty.");
        S.NotificationTokens[c.UserNo] = token;
        return new JUpdateTokenParamsResponse();
    }

    // The app sends only CompanyId, UserID and the device token (in IMEI_No) here.
    public JBaseResponse UpdateLogoutAudit(JBaseParams p)
    {
        if (p.UserParams?.CompanyId != S.Agency.CompanyId) throw new ApiError(101, "Unknown agency reference number.");
        S.LogoutAudits.Add((p.UserParams.UserID, p.UserParams.CompanyId, DateTime.Now));
        return new JBaseResponse();
    }

    public JBaseResponse SyncLogsAsync(JErrorReport p)
    {
        Check(p.UserParams);
        if (p.ERROR_LIST == null || p.ERROR_LIST.Count == 0) throw new ApiError(109, "There are no error logs.");
        S.ErrorLogs.Add(p);
        return new JBaseResponse { Error = { Message = "Your error logs were received." } };
    }

    public JCompanyLogoResponse GetCompanyLogo(JCompanyLogoParam p)
    {
        Check(p.UserParams);
        if (p.CompanyId != 0 && p.CompanyId != S.Agency.CompanyId) throw new ApiError(101, "Unknown agency reference number.");
        return new JCompanyLogoResponse { CompanyLogo = S.Agency.Logo };
    }

    public JCaregiverBadgeRespose GetCaregiverBadgeDetails(JCaregiverBadgeParams p)
    {
        var c = Me(p.UserParams);
        if (!Cfg.IsClientBadgeVisible) throw new ApiError(109, "Badges are not enabled for your agency.");
        var a = S.Agency;
        return new JCaregiverBadgeRespose
        {
            FullName = c.FullName, OnlyLastName = c.LastName, ShowOnlyLastName = c.ShowOnlyLastName, Phone = c.Phone, CaregiverId = c.LoginId,
            Classification = c.Classification, EmpPhoto = c.Photo, BadgeIssuedOn = c.BadgeIssuedOn, BadgeValidTill = c.BadgeValidTill,
            CustomText = c.CustomText, CompanyLogo = a.Logo, CompanyPhone = a.Phone, CompanyName = a.Name, Address1 = a.Address1,
            Address2 = a.Address2, City = a.City, CompanyState = a.State, Zip = a.Zip, CompanyCustomText = a.CustomText, CGBadgeFields = a.BadgeFields
        };
    }
}
