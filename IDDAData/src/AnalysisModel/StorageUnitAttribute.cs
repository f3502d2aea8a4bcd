using System;

namespace Autodesk.Civil.IDDA.Data.AnalysisModel
{
    /// <summary>
    /// Names the unit a schema property is stored in ("meters", "millimeters", "percentage", ...).
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class StorageUnitAttribute : Attribute
    {
        public StorageUnitAttribute(string unit)
        {
        }
    }
}
