/*
 * Holds one vitals list row; VitalvalueFormat joins the value and unit for display.
 */
using System;
using DraveTo.Core.Infras;

namespace DraveTo.Forms.ListCells
{
    /// <summary>
    /// A row of the vitals list (VitalCell)
    /// </summary>
    public class VitalsItems
    {
        public string Name { get; set; }
        public VITAL_MENUITEM Vitalmenuitems { get; set; }
        public string Vitalvalue { get; set; }
        public string VitalUnit { get; set; }
        public DateTime AddedOn { get; set; }

        /// <summary>
        /// Blank values show nothing; "98.6" with unit "F" gives "98.6 F".
        /// </summary>
        public string VitalvalueFormat => string.IsNullOrWhiteSpace(Vitalvalue) ? "" : $"{Vitalvalue} {VitalUnit}";
    }
}
