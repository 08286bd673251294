/*
 * Two bindable client models: ClientItem pairs a client number with a name, and ClientDetailsItem
 * holds one client's profile and derives display text from it. Setters of the address parts also
 * notify MAP_ADDRESS, and GENDER also notifies GENDER_NAME, so composed values refresh when a part
 * changes. EMAIL, PHONE_NO and MAP_ADDRESS check Settings.Current.HideClientDetail on every read
 * and return asterisks when it contains "2", "3" or "1" respectively. Null or empty parts are read
 * back as "--" or "" instead of null.
 */
using DraveTo.Core.Utility;
using System;
using System.Collections.Generic;

namespace DraveTo.Core.Models.DataModels
{
    /// <summary>
    /// used to get client details
    /// </summary>
    public class ClientItem : BaseModel
    {
        public int ClientNo { set; get; }
        public string ClientName { set; get; }
    }

    public class ClientDetailsItem: BaseModel
    {
        /// <summary>
        /// Additional addresses are kept here; IS_MultiAddres is set separately and is not computed
        /// from this list.
        /// </summary>
        public List<ClientAdditionalAdddres> ClientAddress { get; set; }

        private string _CLIENT_NAME;
        public string CLIENT_NAME
        {
            get {
                // The name is stored as given and upper-cased by Extensions.ConvertUpperCase on
                // each read.
                return Extensions.ConvertUpperCase(_CLIENT_NAME);
            }
            set
            {
                _CLIENT_NAME = value;
                OnPropertyChanged(nameof(CLIENT_NAME));
            }
        }

        /// <summary>
        /// DOB is parsed only inside GetAge and raises no notification, so AGE is not refreshed
        /// when DOB changes.
        /// </summary>
        public string DOB { set; get; }

        private string _GENDER;
        public string GENDER { set
            {
                _GENDER = value;
                OnPropertyChanged(nameof(GENDER));
                OnPropertyChanged(nameof(GENDER_NAME));

            }
            get {
                return _GENDER;
            }
        }

        private string _ADDRESS1;
        public string ADDRESS1
        {
            set
            {
                _ADDRESS1 = value;
                OnPropertyChanged(nameof(ADDRESS1));
                OnPropertyChanged(nameof(MAP_ADDRESS));

            }
            get
            {
                return _ADDRESS1;
            }
        }

        private string _ADDRESS2;

        public string ADDRESS2
        {
            set
            {
                _ADDRESS2 = value;
                OnPropertyChanged(nameof(ADDRESS2));
                OnPropertyChanged(nameof(MAP_ADDRESS));
            }
            get
            {
                return _ADDRESS2;
            }
        }
        private string _EMAIL;
        public string EMAIL
        {
            set
            {
                _EMAIL = value;
                OnPropertyChanged(nameof(EMAIL));

            }
            get
            {
                // The masking check comes before the emptiness check, so when "2" is present the
                // asterisks appear even if no email was set.
                if (Settings.Current.HideClientDetail.Contains("2"))
                {
                    return "*********";
                }
                else if (!string.IsNullOrEmpty(_EMAIL))
                    return _EMAIL;
                else
                    return "--";
            }
        }
        private string _PHONE_NO;
        public string PHONE_NO
        {
            set
            {
               

                _PHONE_NO = value;
                OnPropertyChanged(nameof(PHONE_NO));
            }
            get
            {
                // "3" in the setting masks the phone; otherwise an empty value shows "--".
                if (Settings.Current.HideClientDetail.Contains("3"))
                {
                    return "*********";
                }

                if (!string.IsNullOrEmpty(_PHONE_NO))
                {
                    return _PHONE_NO;
                }
                else {
                    return "--";
                }
            }
        }
        private string _CITY;

        public string CITY
        {
            set
            {
                _CITY = value;
                OnPropertyChanged(nameof(CITY));
                OnPropertyChanged(nameof(MAP_ADDRESS));
            }
            get
            {
                // City, state, zip and address notes return "" for null so MAP_ADDRESS and
                // bindings never receive null from them.
                if (!string.IsNullOrEmpty(_CITY))
                    return _CITY;
                else
                    return "";

            }
        }
        private string _STATE;

        public string STATE
        {
            set
            {
                _STATE = value;
                OnPropertyChanged(nameof(STATE));
                OnPropertyChanged(nameof(MAP_ADDRESS));
            }
            get
            {
                if (!string.IsNullOrEmpty(_STATE))
                    return _STATE;
                else
                    return "";
            }
        }
        private string _ZIP;

        public string ZIP
        {
            set
            {
                _ZIP = value;
                OnPropertyChanged(nameof(ZIP));
                OnPropertyChanged(nameof(MAP_ADDRESS));
            }
            get
            {
                if (!string.IsNullOrEmpty(_ZIP))
                    return _ZIP;
                else
                    return "";
            }
        }
        private string _ADRES_NOTES;
        public string ADRES_NOTES
        {
            set
            {
                _ADRES_NOTES = value;
                OnPropertyChanged(nameof(ADRES_NOTES));
            }
            get
            {
                if (!string.IsNullOrEmpty(_ADRES_NOTES))
                    return _ADRES_NOTES;
                else
                    return "";
            }
        }

        public string AGE
        {
            get => GetAge();
        }

        /// <summary>
        /// Whole years are counted by subtracting birth year from this year and taking one off if
        /// the birthday has not yet come this year; for a June birthday and a March today 24
        /// calendar years later, AgeCal starts at 24, the birth date is later than today moved back
        /// 24 years, so the result is 23.
        /// </summary>
        public string GetAge()
        {
            // A null DOB gives an empty string; a non-null value that is not a date makes
            // Convert.ToDateTime throw.
            if (DOB == null)
            {
                return string.Empty;
            }

            var BirthDate = Convert.ToDateTime(DOB);
            var Year = BirthDate.Year;
            var CurrentYear = DateTime.Today.Year;
            var AgeCal = CurrentYear - Year;
            if (BirthDate.Date > DateTime.Today.AddYears(-AgeCal))
                AgeCal--;
            // The result keeps a leading space and parentheses, for example " ( 23 years )", ready
            // to follow the name.
            return string.Format(" ( {0} )", AgeCal + " years");
        }

        public string GENDER_NAME
        {
            get
            {
                // The code is compared case-insensitively, so "F" or "f" gives "Female" and "M" or
                // "m" gives "Male"; any other code, null or empty gives "".
                return !string.IsNullOrEmpty(GENDER) ?(
                    GENDER.ToLower().Equals("f") ? "Female" :
                    GENDER.ToLower().Equals("m")?"Male" :"" )
                    : "";

            }
        }

        public string MAP_ADDRESS
        {
            get
            {
                // When "1" is in the setting the whole address is masked, not just a part of it.
                if (Settings.Current.HideClientDetail.Contains("1"))
                {
                    return "*********";
                }
                else
                {
                    // Each non-empty part is appended followed by ", ", and ZIP last without a
                    // separator.
                    string address = "";
                    address += !string.IsNullOrEmpty(ADDRESS1) ? ADDRESS1 + ", " : "";
                    address += !string.IsNullOrEmpty(ADDRESS2) ? ADDRESS2 + ", " : "";
                    address += !string.IsNullOrEmpty(CITY) ? CITY + ", " : "";
                    address += !string.IsNullOrEmpty(STATE) ? STATE + ", " : "";
                    address += !string.IsNullOrEmpty(ZIP) ? ZIP : "";

                    // Trim removes only whitespace, so with an empty ZIP the text keeps its last
                    // comma, for example "12 Main St, Springfield,".
                    return !string.IsNullOrEmpty(address) ? address.Trim() : "";
                }
            }
        }

        public bool IS_MultiAddres { get; set; }

        public string CaseManagerFull { get; set; }
        public string CaseManagertext { get
            {
               
                // The exact text "- ," is read as no case manager and shown as "Not Assigned"; a
                // null CaseManagerFull throws NullReferenceException here.
                if (CaseManagerFull.Equals("- ,"))
                    return "Not Assigned";
                else
                    return CaseManagerFull;

            } }
    }
}
