/*
 * Parenthesised unit labels for each vital sign, under the same six constant names as the vital
 * display names.
 */
namespace DraveTo.Core.Infras
{
    public static class Constants_VitalUnit
    {
        public const string TEMP = "(f)";
        public const string PULSE = "(bpm)";
        public const string BP = "(mmHg)";
        public const string O2_SAT = "(%)";
        public const string GULCOSE = "(mg/dl)";
        public const string WEIGHT = "(lbs)";
    }
}
