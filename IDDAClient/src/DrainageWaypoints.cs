/*
 * Reports usage waypoints for drainage analysis events. Each nested class gathers its values, and
 * when Reached is called it opens an AdpWaypoint under a fixed name, attaches those values as
 * named attributes, marks it reached and disposes it at the end of the call. Values are read only
 * inside Reached, so callers must set counts, properties or dictionary entries before calling it.
 * AnalysisWindow sends a waypoint with no attributes. ValidationResult builds its attribute names
 * from the keys it is given.
 */
using System;
using System.Collections.Generic;
using Autodesk.Civil.Internal;

namespace Autodesk.Civil.IDDA.Client
{
    public class DrainageWaypoints
    {
        /// <summary>
        /// Shared contract for the nested waypoint classes; it is private, so outside code reaches
        /// each class only through its public Reached method.
        /// </summary>
        private interface IWaypoint
        {
            void Reached();
        }

        public class AnalysisCommand : IWaypoint
        {
            /// <summary>
            /// Plain counter holder; every count starts at zero, so any count the caller never sets
            /// is reported as 0.
            /// </summary>
            public class AnalysisObjectCounts
            {
                public int connectionCount { get; set; } = 0;
                public int structureCount { get; set; } = 0;
                public int inflowCount { get; set; } = 0;
                public int swcCount { get; set; } = 0;
                public int scsCount { get; set; } = 0;
                public int tocCount { get; set; } = 0;
                public int sbuhCount { get; set; } = 0;
                public int swmmCount { get; set; } = 0;
                public int knownRainfallCount { get; set; } = 0;
                public int knownRainfallStormsCount { get; set; } = 0;
                public int knownRainfallTimeDepthsCount { get; set; } = 0;
                public int dbrCount { get; set; } = 0;
                public int dbrSCSCount { get; set; } = 0;
                public int dbrCustomCount { get; set; } = 0;

            }

            /// <summary>
            /// The caller's object is kept by reference, so changes made to it before Reached
            /// appear in the report.
            /// </summary>
            private AnalysisObjectCounts analysisObjectCounts;
            public AnalysisCommand(AnalysisObjectCounts analysisObjectCounts)
            {
                this.analysisObjectCounts = analysisObjectCounts;
            }

            /// <summary>
            /// Attributes are added in a fixed order and then reached() is called; the using
            /// declaration disposes the waypoint only after reached() has run. The scs, toc, sbuh
            /// and swmm counts go out under their own Inflows.* keys, separate from Inflows.Count.
            /// </summary>
            public void Reached()
            {
                using AdpWaypoint wmsAnalysisCommandWaypoint = new AdpWaypoint("CIV3D.DA.AnalysisCommand");
                wmsAnalysisCommandWaypoint.addAttribute(@"Connections.Count", analysisObjectCounts.connectionCount);
                wmsAnalysisCommandWaypoint.addAttribute(@"Structures.Count", analysisObjectCounts.structureCount);
                wmsAnalysisCommandWaypoint.addAttribute(@"Inflows.Count", analysisObjectCounts.inflowCount);
                wmsAnalysisCommandWaypoint.addAttribute(@"StormWaterControls.Count", analysisObjectCounts.swcCount);
                wmsAnalysisCommandWaypoint.addAttribute(@"KnownRainfall.Count", analysisObjectCounts.knownRainfallCount);
                wmsAnalysisCommandWaypoint.addAttribute(@"KnownRainfall.Storms.Count", analysisObjectCounts.knownRainfallStormsCount);
                wmsAnalysisCommandWaypoint.addAttribute(@"KnownRainfall.Storms.TimeDepth.Count", analysisObjectCounts.knownRainfallTimeDepthsCount);
                wmsAnalysisCommandWaypoint.addAttribute(@"DBR.Count", analysisObjectCounts.dbrCount);
                wmsAnalysisCommandWaypoint.addAttribute(@"DBR.Storms.SCS.Count", analysisObjectCounts.dbrSCSCount);
                wmsAnalysisCommandWaypoint.addAttribute(@"DBR.Storms.Custom.Count", analysisObjectCounts.dbrCustomCount);
                wmsAnalysisCommandWaypoint.addAttribute(@"Inflows.Scs.Count", analysisObjectCounts.scsCount);
                wmsAnalysisCommandWaypoint.addAttribute(@"Inflows.Toc.Count", analysisObjectCounts.tocCount);
                wmsAnalysisCommandWaypoint.addAttribute(@"Inflows.Sbuh.Count", analysisObjectCounts.sbuhCount);
                wmsAnalysisCommandWaypoint.addAttribute(@"Inflows.Swmm.Count", analysisObjectCounts.swmmCount);
                wmsAnalysisCommandWaypoint.reached();
            }
        }

        public class AnalysisStatus : IWaypoint
        {
            /// <summary>
            /// Defaults to an empty string, so AnalysisResult is sent as empty rather than null
            /// when the caller never sets it.
            /// </summary>
            public String Result { get; set; } = String.Empty;
            /// <summary>
            /// No unit is fixed here; each time is sent as whatever int the caller stores, 0 if
            /// unset.
            /// </summary>
            public int ValidationTime { get; set; } = 0;
            public int AnalysisTime { get; set; } = 0;

            public int TotalAnalysisTime { get; set; } = 0;

            public void Reached()
            {
                using AdpWaypoint wmsAnalysisExecutedWaypoint = new AdpWaypoint("CIV3D.DA.AnalysisStatus");
                wmsAnalysisExecutedWaypoint.addAttribute(@"ValidationTime", ValidationTime);
                wmsAnalysisExecutedWaypoint.addAttribute(@"AnalysisTime", AnalysisTime);
                wmsAnalysisExecutedWaypoint.addAttribute(@"TotalAnalysisTime", TotalAnalysisTime);
                wmsAnalysisExecutedWaypoint.addAttribute(@"AnalysisResult", Result);
                wmsAnalysisExecutedWaypoint.reached();
            }
        }

        public class AnalysisWindow : IWaypoint
        {
            public void Reached()
            {
                using AdpWaypoint wmsAnalysisWindowWaypoint = new AdpWaypoint("CIV3D.DA.AnalysisWindowOpen");
                wmsAnalysisWindowWaypoint.reached();
            }
        }

        public class ValidationResult : IWaypoint
        {
            /// <summary>
            /// The caller's dictionary is held by reference, so entries added before Reached is
            /// called are included.
            /// </summary>
            private readonly Dictionary <String, int> _attributes;

            public ValidationResult(Dictionary <String, int> attributes)
            {
                _attributes = attributes;
            }
            public void Reached()
            {
                using (AdpWaypoint wmsValidationResultWaypoint = new AdpWaypoint("CIV3D.DA.ValidationResults"))
                {
                    // Each key gets a "ResultType." prefix, so an entry "Error" with value 3
                    // becomes attribute ResultType.Error = 3. An empty dictionary sends the
                    // waypoint with no attributes, and a null one throws here.
                    foreach (var itemKeyValue in _attributes)
                    {
                        wmsValidationResultWaypoint.addAttribute(@"ResultType." + itemKeyValue.Key, itemKeyValue.Value);
                    }
                    wmsValidationResultWaypoint.reached();
                }
            }
        }
    }
}
