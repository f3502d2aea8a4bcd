// Stand-in for the host's usage telemetry waypoint: records each reached waypoint and its attributes in memory, sends nothing.
using System;
using System.Collections.Generic;

namespace Autodesk.Civil.Internal
{
    public partial class AdpWaypoint : IDisposable
    {
        /// <summary>Every waypoint reached in this process, in order.</summary>
        public static List<AdpWaypoint> ReachedWaypoints { get; } = new List<AdpWaypoint>();

        public string Name { get; }
        public Dictionary<string, object> Attributes { get; } = new Dictionary<string, object>();

        public AdpWaypoint(string name)
        {
            Name = name;
        }

        public void addAttribute(string key, int value)
        {
            Attributes[key] = value;
        }

        public void addAttribute(string key, string value)
        {
            Attributes[key] = value;
        }

        public void reached()
        {
            lock (ReachedWaypoints)
            {
                ReachedWaypoints.Add(this);
            }
        }

        public void Dispose()
        {
        }
    }
}
