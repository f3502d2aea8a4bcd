/*
 * Gathers usage counts for a drainage site and reports them once through an AnalysisCommand.
 * TrackAnalysisObjects first sums the connections, structures, inflows and storm water controls
 * over every drainage network, and splits the inflows by the type of their runoff details. It then
 * converts the site to its JSON payload form and walks the rainfalls in its water analysis
 * criteria. Known rainfalls are counted with their storms and time-depth entries.
 * Distribution-based rainfalls are counted with their storms split by temporal pattern kind. The
 * finished counts go to a new AnalysisCommand, on which Reached is called.
 */
using Autodesk.Civil.IDDA.Client;
using static Autodesk.Civil.IDDA.Client.DrainageWaypoints;
using Autodesk.Civil.IDDA.Data;
using Autodesk.Civil.IDDA.Data.AnalysisModel;
using System.Linq;
namespace Autodesk.Civil.IDDA.Service
{
    public static class AdpTracking
    {
        public static void TrackAnalysisObjects(DrainageSite site)
        {
            AnalysisCommand.AnalysisObjectCounts counts = new AnalysisCommand.AnalysisObjectCounts();

            foreach (var network in site.drainageNetworks)
            {
                counts.connectionCount += network.connections.Count;
                counts.structureCount += network.structures.Count;
                counts.inflowCount += network.inflows.Count;
                counts.swcCount += network.stormWaterControls.Count;

                // An inflow whose runoff details match none of the four types, or are null, adds
                // to inflowCount but to none of the per-method counts.
                counts.scsCount += network.inflows.Where(inflow => inflow.runOffDetails is SCSRunoffDetails).Count();
                counts.tocCount += network.inflows.Where(inflow => inflow.runOffDetails is TOCRunoffDetails).Count();
                counts.sbuhCount += network.inflows.Where(inflow => inflow.runOffDetails is SBUHRunoffDetails).Count();
                counts.swmmCount += network.inflows.Where(inflow => inflow.runOffDetails is SWMMRunoffDetails).Count();
            }

            var siteInfra = Autodesk.Civil.IDDA.Data.DrainageSiteMapping.ConvertToAPSJsonPayload(site);
            // Any rainfall whose type id matches none of the listed cases is skipped by the
            // default branch and adds to no count.
            foreach (var info in siteInfra.Value.AnalysisCriteria.WaterAnalysisCriteria.Rainfalls)
            {
                switch (info.Typeid)
                {
                    case "autodesk.aec.water:rainfall.knownRainfall-1.0.0":
                    // Both type ids are handled the same way and cast to the same info object
                    // type, so both count as known rainfalls.
                    case "autodesk.aec.water:rainfall.knownRainfall.rainfall-1.0.0":
                        counts.knownRainfallCount++;
                        var knownRainfall = ((Autodesk_aec_water_rainfall_knownRainfall_1_0_0_infoObj)info).Value;
                        counts.knownRainfallStormsCount += knownRainfall.StormDetails.Count;
                        // Adds the time-depth entries of every storm; for example, two storms with
                        // 3 and 5 entries add 8.
                        counts.knownRainfallTimeDepthsCount += knownRainfall.StormDetails.Sum(storm => storm.TimeDepths.Count);
                        break;

                    case "autodesk.aec.water:distributionBasedRainfall-1.0.0":
                        counts.dbrCount++;
                        var distributionRainfall = ((Autodesk_aec_water_distributionBasedRainfall_1_0_0_infoObj)info).Value;
                        // A storm uses an SCS pattern when the temporal pattern it refers to has one of the SCS
                        // profile types, that is any profile type but the custom one.
                        var temporalPatterns = siteInfra.Value.AnalysisCriteria.WaterAnalysisCriteria.TemporalPatterns;
                        int dbrSCSStorms = distributionRainfall.StormDetails.Count(storm => storm.TemporalPatternRef != null && temporalPatterns != null
                            && temporalPatterns.TryGetValue(storm.TemporalPatternRef.ObjectId.Id, out var temporalPattern)
                            && temporalPattern.ProfileType != Autodesk_aec_water_distributionBasedRainfallTemporalPattern_1_0_0ProfileType._4);
                        counts.dbrSCSCount += dbrSCSStorms;
                        // The other storms with a temporal pattern are custom, so no storm is
                        // counted in both.
                        counts.dbrCustomCount += distributionRainfall.StormDetails.Count(storm => storm.TemporalPatternRef != null) - dbrSCSStorms;
                        break;

                    default:
                        continue;
                }
            }

            // The command is built only after both loops finish, so it receives the totals for the
            // whole site.
            AnalysisCommand analysisCommand = new AnalysisCommand(counts);
            analysisCommand.Reached();
        }
    }
}
