/*
 * Keeps the app's preferences in one in-memory dictionary of JSON tokens, loaded once from a file
 * when the single shared instance is first used and rewritten whole on every property set. Each
 * property passes its own name through CallerMemberName to Get or Set, so the property name is the
 * key in the file: renaming a property leaves its old value unread. All access to the dictionary
 * and the file goes through one lock object, which also guards the lazy creation. The methods at
 * the end combine stored values into session tests and a logout reset.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace DraveTo.Core.Utility
{
    /// <summary>
    /// The app's preferences: every value is kept in a JSON file beside the databases and saved on each set
    /// </summary>
    public class Settings
    {
        static readonly object sync = new object();
        static Settings current;
        /// <summary>
        /// Built on first use; the lock keeps two threads from each creating an instance and
        /// reading the file twice.
        /// </summary>
        public static Settings Current { get { lock (sync) return current ?? (current = new Settings()); } }

        /// <summary>
        /// The Personal folder, created if absent, is the same folder the sqlite files are opened
        /// in.
        /// </summary>
        readonly string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.Create), "DraveTo.settings.json");
        readonly Dictionary<string, JToken> values;

        Settings()
        {
            // A missing file gives null, as does a file holding the JSON null; the next line then
            // swaps in an empty dictionary.
            values = File.Exists(path) ? JsonConvert.DeserializeObject<Dictionary<string, JToken>>(File.ReadAllText(path)) : null;
            values = values ?? new Dictionary<string, JToken>();
        }

        /// <summary>
        /// A missing key or a stored JSON null returns defaultValue, e.g. USER_NO reads 0 before
        /// any login; otherwise the token is converted to T through Newtonsoft.
        /// </summary>
        T Get<T>(T defaultValue = default, [CallerMemberName] string key = null)
        {
            lock (sync) return values.TryGetValue(key, out var v) && v.Type != JTokenType.Null ? v.ToObject<T>() : defaultValue;
        }

        void Set<T>(T value, [CallerMemberName] string key = null)
        {
            lock (sync)
            {
                // Null is stored as an explicit JSON null, so the key stays in the file but Get
                // returns the default again.
                values[key] = value == null ? JValue.CreateNull() : JToken.FromObject(value);
                // The whole dictionary is rewritten on each set, inside the lock so two sets
                // cannot interleave their file writes.
                File.WriteAllText(path, JsonConvert.SerializeObject(values, Formatting.Indented));
            }
        }

        // where the agency's web API is
        public string SERVICE_URL { get => Get("http://127.0.0.1:5080/api/"); set => Set(value); }

        // session
        public int USER_NO { get => Get<int>(); set => Set(value); }
        public int COMPANY_ID { get => Get<int>(); set => Set(value); }
        public int CAREGIVER_ID { get => Get<int>(); set => Set(value); }
        public string USER_FULL_NAME { get => Get<string>(); set => Set(value); }
        public DateTime LAST_INTERACTION_TIME { get => Get<DateTime>(); set => Set(value); }
        public int SESSION_TIMEOUT_LIMIT { get => Get<int>(); set => Set(value); }
        public bool IS_READ { get => Get<bool>(); set => Set(value); }
        public bool IS_REFRESH_REQUIRED { get => Get<bool>(); set => Set(value); }
        public bool BACK_TO_EXIT { get => Get<bool>(); set => Set(value); }
        public int UNREAD_MESSAGE_COUNT { get => Get<int>(); set => Set(value); }
        public string BrareMexAPIAccessToken { get => Get<string>(); set => Set(value); }

        // client-centric device (registered to a client) and the caregiver logged in on it
        public int REG_CLIENT_ID { get => Get<int>(); set => Set(value); }
        public int REG_CLIENT_COMPANY_ID { get => Get<int>(); set => Set(value); }
        public int REG_CLIENT_CG_ID { get => Get<int>(); set => Set(value); }
        public string REG_CLIENT_CG_LOGINID { get => Get<string>(); set => Set(value); }

        // push notifications
        public string GCM_TOKEN { get => Get<string>(); set => Set(value); }
        /// <summary>
        /// Nullable, so an unset value reads null, whereas the DateTime properties without ? read
        /// DateTime.MinValue.
        /// </summary>
        public DateTime? GCM_TOKEN_UPDATED_ON { get => Get<DateTime?>(); set => Set(value); }
        public bool IS_TOKEN_UPDATEDTOSERVER { get => Get<bool>(); set => Set(value); }
        public bool IS_NOTIFICATION_MESSAGE { get => Get<bool>(); set => Set(value); }
        public int NOTI_CAREGIVER_ID { get => Get<int>(); set => Set(value); }
        public int NOTI_COMPANY_ID { get => Get<int>(); set => Set(value); }

        // app version and updates
        public int PLATFORM_CONTEXT { get => Get<int>(); set => Set(value); }
        public string CUR_APP_VERSION { get => Get<string>(); set => Set(value); }
        public string NEW_APP_VERSION { get => Get<string>(); set => Set(value); }
        public string APP_UPDATE_MESSAGE { get => Get<string>(); set => Set(value); }
        public bool IS_APP_UPDATE_MANDATORY { get => Get<bool>(); set => Set(value); }
        public bool IS_NEW_VERSION_AVAILABLE { get => Get<bool>(); set => Set(value); }
        public int UPDATE_WARNING_COUNTER { get => Get<int>(); set => Set(value); }
        public int FREQ_TO_CHECK_UPDATES { get => Get<int>(); set => Set(value); }
        public DateTime LAST_CHECKED_FOR_UPDATES { get => Get<DateTime>(); set => Set(value); }
        public DateTime LAST_ALERTED_FOR_APP_UPDATES { get => Get<DateTime>(); set => Set(value); }

        // company configuration copied at login
        public string POC_ACK_URL { get => Get<string>(); set => Set(value); }
        public string COIVD19ScreeningMSg { get => Get<string>(); set => Set(value); }
        /// <summary>
        /// Never null either way: an unset key and a null assignment both yield the empty string.
        /// </summary>
        public string HideClientDetail { get => Get(""); set => Set(value ?? ""); }
        public bool IS_SHOW_CLIENT_SHIFTNOTES { get => Get<bool>(); set => Set(value); }
        public bool IS_TASK_NOTDONE_INCLUDE_REASON { get => Get<bool>(); set => Set(value); }
        public bool IS_TASK_NOTDONE_MANDATORY_REASON { get => Get<bool>(); set => Set(value); }
        public bool IS_TASK_DECLINED_INCLUDE_REASON { get => Get<bool>(); set => Set(value); }
        public bool IS_TASK_DECLINED_MANDATORY_REASON { get => Get<bool>(); set => Set(value); }
        public bool CAN_CREATE_CDS_SCHEDULE { get => Get<bool>(); set => Set(value); }
        public bool COVID19_SCREENING_MANDATORY { get => Get<bool>(); set => Set(value); }
        public bool PATIENT_Identifier_MANDATORY { get => Get<bool>(); set => Set(value); }
        public bool Is_CG_Badge_Enabled { get => Get<bool>(); set => Set(value); }
        public bool IsAbleToAnswerSurveyAndAideTAsk { get => Get<bool>(); set => Set(value); }

        /// <summary>
        /// The device is registered to a client rather than to caregivers
        /// </summary>
        public bool IS_CLIENT_CENTRIC()
        {
            // An unset or zero REG_CLIENT_ID means the device is not registered to a client.
            return REG_CLIENT_ID > 0;
        }

        /// <summary>
        /// Same test as BaseView.IsSessionTimeOut: minutes since the last interaction (UTC) over the company's limit, when it has one (0: no timeout)
        /// </summary>
        public bool Sessiontimeout()
        {
            // e.g. a limit of 20 with the last interaction 25 minutes ago gives true; a limit of 0
            // always gives false. An unset LAST_INTERACTION_TIME reads DateTime.MinValue, so with
            // any positive limit the session counts as timed out.
            return DateTime.UtcNow.Subtract(LAST_INTERACTION_TIME).TotalMinutes > SESSION_TIMEOUT_LIMIT && SESSION_TIMEOUT_LIMIT > 0;
        }

        /// <summary>
        /// Ends the logged-in session. The device's registration (REG_CLIENT_ID, REG_CLIENT_COMPANY_ID) and the last
        /// caregiver/company (CAREGIVER_ID, COMPANY_ID: they pick the database and the login after a restart) stay.
        /// </summary>
        public void KillUserSession()
        {
            // Each assignment below goes through Set, so the reset is five separate file writes.
            USER_NO = 0;
            USER_FULL_NAME = null;
            REG_CLIENT_CG_ID = 0;
            REG_CLIENT_CG_LOGINID = null;
            // Resetting to MinValue makes Sessiontimeout report true from then on while the
            // company has a positive limit.
            LAST_INTERACTION_TIME = DateTime.MinValue;
        }
    }
}
