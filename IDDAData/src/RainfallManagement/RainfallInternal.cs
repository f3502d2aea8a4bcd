using System;
using System.Collections.Generic;
using Autodesk.Civil.IDDA.Data.AnalysisCriteria;
using Autodesk.Civil.IDDA.Data.AnalysisModel;

namespace Autodesk.Civil.IDDA.Data.RainfallManagement;

/// <summary> Rainfall Overview </summary>
public class RainfallOverview
{
    /// <summary> Clone a RainfallOverview rainfall. </summary>
    /// <returns> A cloned <see cref="RainfallOverview" />object. </returns>
    public RainfallOverview Clone()
    {
        // eventIds is copied into a new list, so adding to or removing from the clone's list
        // leaves the original untouched. The other members are strings, DateTime or double values.
        // rainfallType is required, so the initializer has to set it.
        return new RainfallOverview
        {
            id = this.id,
            rainfallLabel = this.rainfallLabel,
            eventIds = new List<string>(this.eventIds),
            created = this.created,
            updated = this.updated,
            maxRuntime = this.maxRuntime,
            rainfallType = this.rainfallType
        };
    }

    /// <summary> Rainfall Id </summary>
    public string id { get; set; } = "";

    /// <summary> Rainfall label </summary>
    public string rainfallLabel { get; set; } = "";

    /// <summary> List of event ids </summary>
    public List<string> eventIds { get; set; } = new List<string>();

    /// <summary> Created at </summary>
    public DateTime created { get; set; }

    /// <summary> Last updated </summary>
    public DateTime updated { get; set; }

    /// <summary> Max runtime </summary>
    public double maxRuntime { get; set; }

    /// <summary> Rainfall Type </summary>
    public required string rainfallType { get; set; }
}

/// <summary> A generic Rainfall class</summary>
public class RainfallEvent
{
    /// <summary> Rainfall ID</summary>
    public required string id { get; set; }

    /// <summary> Rainfall label from rainfall input Id</summary>
    public required string eventLabel { get; set; }

    /// <summary>Storm detail</summary>
    public required StormDetail storm { get; set; }

    /// <summary>Increase rainfall</summary>
    public IncreaseRainfallDetail increaseRainfall { get; set; } = new IncreaseRainfallDetail();

    /// <summary> Created date</summary>
    public DateTime created { get; set; }

    /// <summary> Last updated</summary>
    public DateTime updated { get; set; }
}

/// <summary>Storm Detail</summary>
public class StormDetail
{
    /// <summary>Rainfall use in analysis (indicates whether this rainfall is shown on the grid for analysis)</summary>
    public required bool useInAnalysis { get; set; }

    /// <summary>StormDetail</summary>
    public required Autodesk_aec_water_rainfall_baseStormDetail_1_0_0 stormDetail { get; set; }
}

/// <summary>Increase rainfall detail</summary>
public class IncreaseRainfallDetail
{
    /// <summary>Rainfall use in analysis (indicates whether this rainfall is shown on the grid for analysis)</summary>
    public bool useInAnalysis { get; set; }

    /// <summary>Increase rainfall</summary>
    public Autodesk_aec_water_rainfall_baseIncreaseRainfall_1_0_0 increaseRainfall { get; set; } = new Autodesk_aec_water_rainfall_baseIncreaseRainfall_1_0_0();
}

/// <summary> Rainfall event overview</summary>
public class RainfallEventOverview
{
    /// <summary> Event Id </summary>
    public required string eventId { get; set; }

    /// <summary> Label </summary>
    public required string eventLabel { get; set; }

    /// <summary> Runtime </summary>
    public double runtime { get; set; }

    /// <summary> Use it </summary>
    public required bool useInAnalysis { get; set; }
}

/// <summary> Rainfall event overview</summary>
public class KnownRainfallEventOverview : RainfallEventOverview
{
    /// <summary> Duration </summary>
    public required double duration { get; set; }

    /// <summary> Storm details Id </summary>
    public required string stormId { get; set; }
}

/// <summary>
/// Overview of one distribution-based event. temporalPatternRef and profileType are nullable and
/// may be unset. stormId and duration are required and must be given on creation.
/// </summary>
public class DistributionBasedRainfallEventOverview : RainfallEventOverview
{
    /// <summary>Storm details Id</summary>
    public required string stormId { get; set; }

    /// <summary>Temporal pattern reference</summary>
    public string? temporalPatternRef { get; set; }

    /// <summary>Profile type</summary>
    public Autodesk_aec_water_distributionBasedRainfallTemporalPattern_1_0_0ProfileType? profileType { get; set; }

    /// <summary>Duration</summary>
    public required double duration { get; set; }
}

/// <summary>
/// Overview of a temporal pattern. Every member is required, so each one must be set in any object
/// initializer that creates it.
/// </summary>
public class TemporalPatternOverview
{
    /// <summary> Temporal pattern Id </summary>
    public required string id { get; set; }

    /// <summary> Label</summary>
    public required string label { get; set; }

    /// <summary> Rainfall reference </summary>
    public required Rainfall rainfall { get; set; }

    /// <summary>Profile type</summary>
    public required Autodesk_aec_water_distributionBasedRainfallTemporalPattern_1_0_0ProfileType profileType { get; set; }

    /// <summary>Duration</summary>
    public required double duration { get; set; }

    /// <summary> Clone a TemporalPatternOverview object.</summary>
    public TemporalPatternOverview Clone()
    {
        // Each member is assigned as it stands. Because all five are required, leaving one out of
        // this initializer fails to compile.
        return new TemporalPatternOverview
        {
            id = this.id,
            label = this.label,
            rainfall = this.rainfall,
            profileType = this.profileType,
            duration = this.duration
        };
    }
}

/// <summary> Temporal pattern</summary>
public class TemporalPattern
{
    /// <summary>Id</summary>
    public required string id { get; set; }

    /// <summary>Label</summary>
    public required string label { get; set; }

    /// <summary>Reference to rainfall</summary>
    public required Rainfall rainfall { get; set; }

    /// <summary>TimeRain</summary>
    public required ICollection<Autodesk_aec_water_distributionBasedRainfallTimeRain_1_0_0> timeRains { get; set; }

    /// <summary>Profile type</summary>
    public required Autodesk_aec_water_distributionBasedRainfallTemporalPattern_1_0_0ProfileType profileType { get; set; }
}
