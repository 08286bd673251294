/*
 * Backs the entry of one new vital reading for a schedule, where VitalType picks which field is
 * used: Pulse, Temperature, Gulcose, Weight, O2Sat or the two blood pressure fields.
 * GetVitalReading stamps the current date and time and prefills the field from the schedule's last
 * stored reading. ValidateVitalItem checks the entered text against a range. SaveVitalReading
 * packs the value with the schedule and client numbers into XML and sends it with CL_VITAL_SIGN.
 * Callers are expected to validate before saving, since saving trims the chosen field without
 * checking it.
 */
using System;
using System.Globalization;
using System.Threading.Tasks;
using DraveTo.Core.Infras;
using DraveTo.Core.Models.DataModels;
using DraveTo.Core.Models.JSON;
using DraveTo.Core.Services;
using DraveTo.Core.Utility;

namespace DraveTo.Core.ViewModels
{
    public class VitalsNewReadingViewModel : BaseViewModel
    {
        private readonly IVitalService _vitalService;
        private readonly IDraveToService _draveToService;
        private string _ReadingDate, _ReadingTime, _Temperature, _Pulse, _BloodPressureSYS, _BloodPressureDIA, _O2Sat, _Weight, _Gulcose;

        public VitalsNewReadingViewModel(IVitalService vitalService, IDraveToService draveToService, INativeService nativeService, ILogService logService, IConfigurationService configurationService) : base(nativeService, logService, configurationService)
        {
            _vitalService = vitalService;
            _draveToService = draveToService;
        }

        public VITAL_MENUITEM VitalType { get; set; }
        public int ScheduleId { get; set; }
        public int ClientNo { get; set; }
        public string CL_VITAL_SIGN { get; set; }
        public string ReadingDate { get { return _ReadingDate; } set { SetProperty(ref _ReadingDate, value); } }
        public string ReadingTime { get { return _ReadingTime; } set { SetProperty(ref _ReadingTime, value); } }
        public string Temperature { get { return _Temperature; } set { SetProperty(ref _Temperature, value); } }
        public string Pulse { get { return _Pulse; } set { SetProperty(ref _Pulse, value); } }
        public string BloodPressureSYS { get { return _BloodPressureSYS; } set { SetProperty(ref _BloodPressureSYS, value); } }
        public string BloodPressureDIA { get { return _BloodPressureDIA; } set { SetProperty(ref _BloodPressureDIA, value); } }
        public string O2Sat { get { return _O2Sat; } set { SetProperty(ref _O2Sat, value); } }
        public string Weight { get { return _Weight; } set { SetProperty(ref _Weight, value); } }
        public string Gulcose { get { return _Gulcose; } set { SetProperty(ref _Gulcose, value); } }

        /// <summary>
        /// Any VitalType other than the five listed, PULSE_OXIMETRY included, gets the O2_SAT
        /// title.
        /// </summary>
        public string GetPageTitle()
        {
            switch (VitalType)
            {
                case VITAL_MENUITEM.PULSE: return Constants_VitalName.PULSE;
                case VITAL_MENUITEM.BP: return Constants_VitalName.BP;
                case VITAL_MENUITEM.TEMP: return Constants_VitalName.TEMP;
                case VITAL_MENUITEM.GULCOSE: return Constants_VitalName.GULCOSE;
                case VITAL_MENUITEM.WEIGHT: return Constants_VitalName.WEIGHT;
                default: return Constants_VitalName.O2_SAT;
            }
        }

        #region Local
        // a new reading is taken now; the entry starts from the schedule's last reading of this vital
        public async Task GetVitalReading()
        {
            try
            {
                // Date and time are set before the lookup, so they stay filled even when it fails;
                // errors here are logged and not rethrown.
                ReadingDate = DateTime.Now.ToString("MM/dd/yyyy");
                ReadingTime = DateTime.Now.ToString("hh:mm tt");
                switch (VitalType)
                {
                    case VITAL_MENUITEM.PULSE: Pulse = (await _vitalService.GetVitalPulse(ScheduleId))?.VitalValue; break;
                    case VITAL_MENUITEM.TEMP: Temperature = (await _vitalService.GetVitalTEMP(ScheduleId))?.VitalValue; break;
                    case VITAL_MENUITEM.GULCOSE: Gulcose = (await _vitalService.GetVitalGulcose(ScheduleId))?.VitalValue; break;
                    case VITAL_MENUITEM.WEIGHT: Weight = (await _vitalService.GetVitalWeight(ScheduleId))?.VitalValue; break;
                    case VITAL_MENUITEM.PULSE_OXIMETRY: O2Sat = (await _vitalService.GetVitalO2Sat(ScheduleId))?.VitalValue; break;
                    case VITAL_MENUITEM.BP:
                        // A stored value of "120/80" fills SYS with 120 and DIA with 80; a value
                        // that does not split into exactly two parts leaves both fields as they
                        // were.
                        var bp = (await _vitalService.GetVitalBp(ScheduleId))?.VitalValue?.Split('/');
                        if (bp != null && bp.Length == 2)
                        {
                            BloodPressureSYS = bp[0].Trim();
                            BloodPressureDIA = bp[1].Trim();
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                Utils.WriteException(ex);
            }
        }

        // an error text for the value being entered, empty when it is valid
        public string ValidateVitalItem()
        {
            switch (VitalType)
            {
                case VITAL_MENUITEM.TEMP: return Check(Temperature, "Temperature", 90, 110);
                case VITAL_MENUITEM.PULSE: return Check(Pulse, "Pulse", 20, 250);
                case VITAL_MENUITEM.PULSE_OXIMETRY: return Check(O2Sat, "O2 Sat", 0, 100);
                // A minimum of double.Epsilon means any value above 0, so "0" fails and "0.1"
                // passes; double.MaxValue as the maximum selects the "above 0" wording in Check.
                case VITAL_MENUITEM.WEIGHT: return Check(Weight, "Weight", double.Epsilon, double.MaxValue);
                case VITAL_MENUITEM.GULCOSE: return Check(Gulcose, "Blood Gulcose", double.Epsilon, double.MaxValue);
                default:
                    var error = Check(BloodPressureSYS, "SYS", double.Epsilon, double.MaxValue);
                    if (error == string.Empty) error = Check(BloodPressureDIA, "DIA", double.Epsilon, double.MaxValue);
                    // The order test runs only after both values passed, so both parse; SYS 80
                    // with DIA 120 is rejected here, and equal values such as 90 and 90 are
                    // rejected too.
                    if (error == string.Empty && Parse(BloodPressureSYS) <= Parse(BloodPressureDIA)) error = "SYS must be higher than DIA.";
                    return error;
            }
        }

        static double Parse(string value)
        {
            // Parsing uses the invariant culture, so "98.6" reads with a dot as decimal point
            // while "98,6" fails; any text that fails to parse becomes NaN, which Check reports as
            // an error.
            return double.TryParse(value?.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out var d) ? d : double.NaN;
        }

        static string Check(string value, string name, double min, double max)
        {
            if (string.IsNullOrWhiteSpace(value))
                return $"Please enter {name}.";
            var d = Parse(value);
            // For example Temperature "120" yields "Temperature must be a number from 90 to 110.",
            // and blank input yields the "Please enter" text before any parsing.
            if (double.IsNaN(d) || d < min || d > max)
                return max == double.MaxValue ? $"{name} must be a number above 0." : $"{name} must be a number from {min} to {max}.";
            return string.Empty;
        }
        #endregion

        #region API
        public async Task<bool> SaveVitalReading()
        {
            try
            {
                // the param has no schedule or client fields: the reading travels as XML with them
                var reading = new JGetVitalResponse { ScheduleNo = ScheduleId, ClientNo = ClientNo, AddedOn = DateTime.Now };
                // Only the field for VitalType is filled; a null value there makes Trim throw,
                // which is logged and rethrown, and a VitalType outside these six leaves every
                // value unset.
                switch (VitalType)
                {
                    case VITAL_MENUITEM.PULSE: reading.PulseValue = Pulse.Trim(); break;
                    case VITAL_MENUITEM.TEMP: reading.TemperatureValue = Temperature.Trim(); break;
                    case VITAL_MENUITEM.GULCOSE: reading.BloodGulcoseValue = Gulcose.Trim(); break;
                    case VITAL_MENUITEM.WEIGHT: reading.Weightvalue = Weight.Trim(); break;
                    case VITAL_MENUITEM.PULSE_OXIMETRY: reading.O2SatValue = O2Sat.Trim(); break;
                    case VITAL_MENUITEM.BP: reading.BpValue = $"{BloodPressureSYS.Trim()}/{BloodPressureDIA.Trim()}"; break;
                }
                JVitalsParam param = new JVitalsParam
                {
                    FormData = new JVitalsXMLData { XML_DATA = XMLSerializer.XMLSerialize(reading) },
                    CL_VITALS_SIGN = CL_VITAL_SIGN
                };
                param.UserParams = await GetUserParameters();
                // In client-centric mode the user number sent is replaced by REG_CLIENT_CG_ID from
                // Settings.
                if (Settings.Current.IS_CLIENT_CENTRIC())
                    param.UserParams.UserNo = Settings.Current.REG_CLIENT_CG_ID;
                var response = await _draveToService.SaveVitals(param);
                // True only for a non-null response whose code is SUCCESS; the response must carry
                // an Error object or this throws.
                return response != null && response.Error.ResponseCode == (int)ServiceResponseCode.SUCCESS;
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
