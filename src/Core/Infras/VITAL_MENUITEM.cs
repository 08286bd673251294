/*
 * Vital menu entries numbered 1 to 6, PULSE through PULSE_OXIMETRY.
 */
namespace DraveTo.Core.Infras
{
    public enum VITAL_MENUITEM
    {
        PULSE = 1,
        BP,
        TEMP,
        GULCOSE,
        WEIGHT,
        PULSE_OXIMETRY
    }
}
