/*
 * Carries one vital reading and derives its display name and unit from VitalType through two
 * parallel switches over the same five cases. Neither property is stored, so they always follow
 * the current VitalType. ReadingDate may be null.
 */
using System;
using DraveTo.Core.Infras;

namespace DraveTo.Core.Models.DataModels
{
    /// <summary>
    /// A vital reading of a schedule
    /// </summary>
    public class VitalsModel
    {
        public VITAL_MENUITEM VitalType { get; set; }
        public string VitalValue { get; set; }
        public DateTime? ReadingDate { get; set; }

        public string VitalName
        {
            get
            {
                // Any VitalType not among the five listed, including O2_SAT itself and an
                // undefined enum value, falls to the O2_SAT name.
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
        }

        public string VitalUnit
        {
            get
            {
                // Mirrors VitalName case for case, so adding a vital type needs a case in both
                // switches to keep name and unit matched.
                switch (VitalType)
                {
                    case VITAL_MENUITEM.PULSE: return Constants_VitalUnit.PULSE;
                    case VITAL_MENUITEM.BP: return Constants_VitalUnit.BP;
                    case VITAL_MENUITEM.TEMP: return Constants_VitalUnit.TEMP;
                    case VITAL_MENUITEM.GULCOSE: return Constants_VitalUnit.GULCOSE;
                    case VITAL_MENUITEM.WEIGHT: return Constants_VitalUnit.WEIGHT;
                    default: return Constants_VitalUnit.O2_SAT;
                }
            }
        }
    }
}
