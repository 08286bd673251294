/*
 * Static helpers for parsing dates, turning exceptions into messages for the user, writing log
 * records, measuring distances between coordinates and choosing the database file name from the
 * current settings. Log records are written through the ILogService resolved from
 * AppContainer.Container on each call. ProcessException leaves its result in the shared static
 * ErrorTitle and ErrorMessage fields, so callers read them after that call returns. The log
 * writers catch any failure of the log service, so logging does not throw back into the caller.
 */
using System;
using System.Globalization;
using System.Threading;
using System.IO;

using System.Collections.Generic;
using System.Linq;
using Autofac;
using DraveTo.Core.Infras;
using DraveTo.Core.Services;
using DraveTo.Core.BL.BusinessEntities;
using DraveTo.Core.DL;
using DraveTo.Forms;
using Environment = System.Environment;

namespace DraveTo.Core.Utility
{
    public static class Utils
    {
        /// <summary>
        /// Overwritten by every ProcessException call; they hold only the outcome of the latest
        /// call.
        /// </summary>
        public static string ErrorTitle;
        public static string ErrorMessage;

        #region Utility Functions
        /// <summary>
        /// Parsing needs an exact match with Constants.DateFormat under the invariant culture; on a
        /// mismatch the exception is logged and thrown again.
        /// </summary>
        public static DateTime ConvertDate(this string date)
        {
            DateTime ret;
            try
            {
                ret = DateTime.ParseExact(date, Constants.DateFormat, CultureInfo.InvariantCulture);
            }
            catch (Exception ex)
            {
                WriteLog(ex.ToString());
                throw ex;
            }
            return ret;
        }
        #endregion

        #region Error Handling
        /// <summary>
        /// Returns true only when the message is meant for the user. An HttpRequestException, or an
        /// AggregateException whose inner exception is a WebException or SocketException, gives the
        /// network message. A FormatException gives the input message. Neither case is logged. Any
        /// other type is logged with its full text and returns false. An AggregateException with
        /// some other inner exception is neither shown nor logged.
        /// </summary>
        public static bool ProcessException(string Module, string Func, Exception exception)
        {
            ErrorMessage = exception.ToString();
            ErrorTitle = "Error";
            bool Display = false;
            bool Write = false;
            if (exception is AggregateException || exception is System.Net.Http.HttpRequestException)
            {
                if (exception.InnerException is System.Net.WebException || exception.InnerException is System.Net.Sockets.SocketException || exception is System.Net.Http.HttpRequestException)
                {
                    ErrorTitle = "Network Error";
                    ErrorMessage = "Oops! BrareMex failed to connect to the server. Please check your internet connection and try again";

                    Display = true;
                }
            }
            else if (exception is FormatException) // Exceptions worth displaying to the user in Release mode should be placed here
            {
                //Wrong Date Format 

                ErrorTitle = "Invalid Input";
                ErrorMessage = "Failed to process the input. Please enter valid input";
                Display = true;
            }
            else
            {
                Write = true;
            }

            if (Write)
            {
                //Write the Exception Log 
                WriteLog(Module, Func, ErrorMessage);
            }
            return Display;
        }

        /// <summary>
        /// A null exception returns false with nothing logged. Otherwise the result is true even
        /// when the insert failed, because the catch discards the error.
        /// </summary>
        public static bool WriteException(this Exception exception)
        {
            try
            {
                if (exception == null)
                    return false;

                ExceptionInfo ex = new ExceptionInfo();
                ex.MODULE = "";
                ex.FUNCTION_NAME = "";
                ex.LOG_DESC = exception.ToString();
                ex.LOG_TIME = DateTime.Now;
                AppContainer.Container.Resolve<ILogService>().InsertException(ex);
            }
            catch (Exception)
            {
            }
            return true;
        }


        /// <summary>
        /// Logs with empty module and function names; returns true whether or not the insert
        /// worked.
        /// </summary>
        public static bool WriteLog(string logDescription)
        {
            try
            {
                ExceptionInfo ex = new ExceptionInfo();
                ex.MODULE = string.Empty;
                ex.FUNCTION_NAME = string.Empty;
                ex.LOG_DESC = logDescription;
                ex.LOG_TIME = DateTime.Now;
                AppContainer.Container.Resolve<ILogService>().InsertException(ex);
            }
            catch (Exception)
            {
            }
            return true;
        }

        /// <summary>
        /// Same as the single-argument overload, but the record keeps the caller's module and
        /// function names.
        /// </summary>
        public static bool WriteLog(string Module, string Func, string logDescription)
        {
            try
            {
                ExceptionInfo ex = new ExceptionInfo();
                ex.MODULE = Module;
                ex.FUNCTION_NAME = Func;
                ex.LOG_DESC = logDescription;
                ex.LOG_TIME = DateTime.Now;
                AppContainer.Container.Resolve<ILogService>().InsertException(ex);
            }
            catch (Exception)
            {
            }
            return true;
        }

        #endregion

        #region Get Latitude and Longitude for Visit Auditing 

        /// <summary>
        /// Uses the spherical law of cosines. The arc is converted to degrees, then multiplied by
        /// 60 nautical miles per degree and 1.1515 miles per nautical mile. Example: two equator
        /// points 1° of longitude apart give acos(cos 1°) = 1°, and 1 × 60 × 1.1515 = 69.09 miles.
        /// </summary>
        public static double GetDistanceInMiles(double lat1, double lon1, double lat2, double lon2)
        {
            double theDistance = (Math.Sin(deg2rad(lat2)) *
                                  Math.Sin(deg2rad(lat1)) +
                                  Math.Cos(deg2rad(lat1)) *
                                  Math.Cos(deg2rad(lat2)) *
                                  Math.Cos(deg2rad(lon2 - lon1)));
            theDistance = Math.Acos(theDistance);
            theDistance = rad2deg(theDistance);
            theDistance = theDistance * 60 * 1.1515;
            // Distance is computed in mile
            return theDistance; // output in mile
        }

        static double deg2rad(double deg)
        {
            return (deg * Math.PI / 180.0);
        }

        static double rad2deg(double rad)
        {
            return (rad / Math.PI * 180.0);
        }

        /// <summary>
        /// Haversine formula with an earth radius of 6371 km; the km result is multiplied by 1000
        /// to give metres. Example: points 1° of latitude apart give c ≈ 0.017453 rad, d ≈ 111.19
        /// km, so the result is about 111195.
        /// </summary>
        public static double GetDistanceFromLatLonInMts(double lat1, double lon1, double lat2, double lon2)
        {

            // Radius of the earth in km

            int R = 6371;

            double dLat = Deg2Rad(lat2 - lat1);  // deg2rad below

            double dLon = Deg2Rad(lon2 - lon1);

            double a =

              Math.Sin(dLat / 2) * Math.Sin(dLat / 2) +

              Math.Cos(Deg2Rad(lat1)) * Math.Cos(Deg2Rad(lat2)) *

              Math.Sin(dLon / 2) * Math.Sin(dLon / 2)

              ;

            double c = 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));

            double d = R * c;

            return d * 1000; // Distance in mts
        }

        static double Deg2Rad(double deg)
        {
            return deg * (Math.PI / 180);
        }

        /// <summary>
        /// distance is a comma list of integers and LatLong a comma list of "lat|long" pairs in the
        /// same order. The first smallest distance picks its pair. Example: "12,5,7" with
        /// "1|2,3|4,5|6" gives minimum 5 at index 1, so Latret is "3", Longret is "4" and the
        /// result is 5. A non-integer entry, including an empty string, makes int.Parse throw.
        /// </summary>
        public static double GetMiniminumDistance(string distance, string LatLong, out string Latret, out string Longret)
        {

            List<string> latList = LatLong.Split(',').ToList();
            List<int> travelDistance = distance.Split(',').Select(int.Parse).ToList();

            int mDistance = travelDistance.Min();
            int index = travelDistance.IndexOf(mDistance);

            string val = latList[index];
            string[] lat = val.Split('|');
            Latret = lat[0];
            Longret = lat[1];
            return mDistance;



        }



        #endregion

        //get reference db based on settings
        public static string ReferenceDb(CancellationToken cancellationToken = default(CancellationToken))
        {
            try
            {
                // Client-centric mode needs no lookup: the file name is built from the registered
                // client and company ids.
                if (Settings.Current.IS_CLIENT_CENTRIC())
                {
                    string name = $"Braremex_Client{Settings.Current.REG_CLIENT_ID}_{Settings.Current.REG_CLIENT_COMPANY_ID}.sqlite";
                    return name;
                }
                else
                {
                    var refID = Settings.Current.COMPANY_ID;
                    var careGiverId = Settings.Current.CAREGIVER_ID;
                    // Without positive company and caregiver ids no account can match, so the
                    // master database name is used.
                    if (refID > 0 && careGiverId > 0)
                    {
                        // Reading Result waits for the async query to finish. The matching
                        // account's ReferenceDb is used if one exists, otherwise the master
                        // database name.
                        var login = Database.GetConnectionToMaster(cancellationToken).Table<UserAccount>().Where(x => x.ReferenceId == refID && x.CaregiveId == careGiverId).FirstOrDefaultAsync();
                        if (login != null && login.Result != null)
                        {
                            return login.Result.ReferenceDb;
                        }
                        else
                        {
                            return Constants.MasterDatabaseName;
                        }
                    }
                    else
                    {
                        return Constants.MasterDatabaseName;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, including in the lookup, yields null rather than a name, so callers
                // must handle null.
                return null;
            }
        }

        /// <summary>
        /// Reports whether Constants.LocalDatabaseName exists in the personal folder. As a side
        /// effect, it creates that folder first if it is missing.
        /// </summary>
        public static Boolean DoesOldDBExist()
        {

            bool isDBExist = false;
            string dbPath;
            string basePath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            dbPath = basePath;
            // Create the db path folder if it doesn't exist
            if (!Directory.Exists(dbPath))
            {
                Directory.CreateDirectory(dbPath);
            }
            string localDB = Path.Combine(dbPath, Constants.LocalDatabaseName);
            if (File.Exists(localDB))
            {
                isDBExist = true;
            }
            return isDBExist;


        }


    }
}
