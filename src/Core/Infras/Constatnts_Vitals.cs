/*
 * Regular expressions that validate vital-sign text entry; because digits are matched {0,n} times,
 * every pattern except PAIN also accepts an empty string.
 */
namespace DraveTo.Core.Infras
{
    public static class Constatnts_Vitals
    {
        public const string THREE_INTERGER_ONLY = "^\\d{0,3}$"; // 3 -> 999
        public const string TWO_INTERGER_ONLY = "^\\d{0,2}$"; // 2 -> 99
        public const string TEMP = @"^\d{0,3}(\.\d{0,2})?$"; // 3 -> 999.99
        public const string PULSE = @"^\d{0,3}?$"; // 3 -> 999
        public const string PAIN = @"^([0-9]|10)$"; // 0 -> 10
     
        public const string THREE_DOT_TWO = @"^\d{0,3}(\.\d{0,2})?$"; // 3 -> 999.99
    }
}
