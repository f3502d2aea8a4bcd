using System;

namespace Autodesk.Civil.IDDA.Data.RainfallManagement;

/// <summary>
/// Time Depth class
/// </summary>
public class TimeDepth : IEquatable<TimeDepth>
{
    /// <summary> Depth </summary>
    public double depth { get; set; }

    /// <summary> Time </summary>
    public int time { get; set; }

    /// <summary>
    /// Equality check
    ///</summary>
    public bool Equals(TimeDepth? td)
    {
        // Equal only when both time and depth match. double.Equals treats NaN as equal to NaN,
        // unlike ==.
        if (td == null)
        {
            return false;
        }

        if (time == td.time)
        {
            return depth.Equals(td.depth);
        }

        return false;
    }
}
