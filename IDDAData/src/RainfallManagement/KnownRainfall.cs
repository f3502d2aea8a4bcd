using System;
using System.Collections.Generic;

namespace Autodesk.Civil.IDDA.Data.RainfallManagement;

/// <summary>
/// Known rainfall storm details class
/// </summary>
public class KnownStormDetails
{
    /// <summary> Guid of storm details</summary>
    public string guid { get; set; } = "storm-detail-guid";

    /// <summary> List of time depth</summary>
    public List<TimeDepth> timeDepths { get; set; } = new List<TimeDepth>();

    /// <summary> Run time for Known rainfall</summary>
    public int runTime { get; set; }

    /// <summary> Start time for Known rainfall</summary>
    public int startTime { get; set; }

    /// <summary>Date From</summary>
    public int startDate { get; set; } = 20000101;

    /// <summary> Show as Depth</summary>
    public string showAs { get; set; } = "Depth";

    /// <summary> Storm details label</summary>
    public string label { get; set; } = "KnownStormDetails";
}

/// <summary>
/// Input Known Rainfall class
/// </summary>
public class KnownRainfall : BaseRainfall
{
    /// <summary> Rainfall type should always be "Known" for Known rainfall</summary>
    public string type { get; set; } = "Known";

    /// <summary> List of storm details for Known rainfall.
    /// Should only containt one storm detail object. This list is needed to conform to CIM standards.
    /// </summary>
    public List<KnownStormDetails> stormDetails { get; set; } = new List<KnownStormDetails>();

    /// <summary> List of increase rainfall valuyes</summary>
    public List<IncreaseRainfall> increaseRainfalls { get; set; } = new List<IncreaseRainfall>();
}
