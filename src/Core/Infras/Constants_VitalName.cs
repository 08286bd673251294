/*
 * Display names for each vital sign, under the same six constant names that Constants_VitalUnit
 * uses for units.
 */
namespace DraveTo.Core.Infras
{
    public static class Constants_VitalName
    {
        public const string TEMP = "Temperature";
        public const string PULSE = "Pulse";
        public const string BP = "Blood Pressure";
        public const string GULCOSE = "Gulcose";
        public const string O2_SAT = "Pulse Oximertry";
        public const string WEIGHT = "Weight";

    }
}
