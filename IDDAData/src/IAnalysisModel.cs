/*
 * Exposes a model's rainfall event names as a read-only string sequence.
 */
using System.Collections.Generic;

namespace Autodesk.Civil.IDDA.Data
{
    public interface IAnalysisModel
    {
        IEnumerable<string> RainfallEventNames { get; }
    }
}
