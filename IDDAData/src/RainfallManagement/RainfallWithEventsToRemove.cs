using Autodesk.Civil.IDDA.Data.RainfallManagement.Repository;
using Autodesk.Civil.IDDA.Data.Utils;

namespace Autodesk.Civil.IDDA.Data.RainfallManagement;

/// <summary>
/// Contains information about a rainfall and the events that should be removed from it
/// </summary>
public class RainfallWithEventsToRemove {
   /// <summary>
   /// Gets or sets the unique identifier for the rainfall.
   /// </summary>
   public required string rainfallId { get; set; }

   /// <summary>
   /// Gets or sets the collection of event identifiers.
   /// </summary>
   public required IEnumerable<string> eventIds { get; set; }
}
