/*
 * Handles document units. A static helper switches duct size display to millimetres inside its own
 * transaction. Each instance reads the length display unit once, at construction, to set
 * UnitFactor.
 */
using Autodesk.Revit.DB;

namespace ZalraRel.Commands
{
    /// <summary>
    /// Inside this class the bare name UnitType means the class itself, so the Revit enum is
    /// written with its full namespace.
    /// </summary>
    class UnitType
    {
        private Document doc;

        public double UnitFactor { get; set; }

        public UnitType(Document _doc)
        {
            doc = _doc;
            CalculateUnitFactor();
        }
        /// <summary>
        /// Starts and commits its own transaction, so it must be called when no other transaction
        /// is open on the document. Errors while changing the units are swallowed and the
        /// transaction is committed anyway, leaving the units unchanged.
        /// </summary>
        public static void SetDuctSizeMilimeters(Document _doc)
        {
            Transaction trans = new Transaction(_doc, "Unit Type");
            trans.Start();
            Units units = _doc.GetUnits();
            try
            {
                FormatOptions formatOptions = new FormatOptions();
                formatOptions.UseDefault = false;
                formatOptions.DisplayUnits = DisplayUnitType.DUT_MILLIMETERS;
                units.SetFormatOptions(Autodesk.Revit.DB.UnitType.UT_HVAC_DuctSize, formatOptions);
                _doc.SetUnits(units);
            }
            catch
            {

            }
            trans.Commit();
        }
        private void CalculateUnitFactor()
        {
            // Reads the length unit as it is displayed to the user.
            DisplayUnitType displayUnitType = doc.GetUnits().GetFormatOptions(Autodesk.Revit.DB.UnitType.UT_Length).DisplayUnits;
            // Every case, including the default, sets 304.8, so UnitFactor is the same whatever
            // length unit the document displays.
            switch (displayUnitType)
            {
                case DisplayUnitType.DUT_CENTIMETERS:
                    UnitFactor = 304.8;
                    break;
                case DisplayUnitType.DUT_METERS:
                    UnitFactor = 304.8;
                    break;
                case DisplayUnitType.DUT_DECIMAL_FEET:
                    UnitFactor = 304.8;
                    break;
                case DisplayUnitType.DUT_DECIMAL_INCHES:
                    UnitFactor = 304.8;
                    break;
                case DisplayUnitType.DUT_FEET_FRACTIONAL_INCHES:
                    UnitFactor = 304.8;
                    break;
                case DisplayUnitType.DUT_MILLIMETERS:
                    UnitFactor = 304.8;
                    break;
                default:
                    UnitFactor = 304.8;
                    break;
            }
        }
    }
}
