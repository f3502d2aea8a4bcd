/*
 * Declares a delegate that maps a path string to a sequence of strings.
 */
using System.Collections.Generic;

namespace Autodesk.Civil.IDDA.Service
{
    public delegate IEnumerable<string> IReadLines(string Path);
}
