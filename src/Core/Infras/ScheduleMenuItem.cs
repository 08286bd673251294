/*
 * Schedule menu entries numbered consecutively from AIDE_TASK = 1 to PATIENT_IDENTIFICATION = 17;
 * NONE sits far outside that range at -1000.
 */
namespace DraveTo.Core.Infras
{
    public enum ScheduleMenuItem
    { 
        NONE = -1000, // for parser
        AIDE_TASK = 1,
        ADL_IADL,
        CLIENT_SIGN,
        CAREGIVER_SIGN,
        DESTINATION,
        SHIFT_NOTE,
        MILEAGE,
        BREAK_TIME,
        ACK,
        POC_TYPE,
        CLIENT_PHOTO,
        VITALS,
        ACK_POC,
        SURVEY_QUESTION,
        COVID_QUESTION,
        VOICE_RECORDING,
        PATIENT_IDENTIFICATION
    }
}
