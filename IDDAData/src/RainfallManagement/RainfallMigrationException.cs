/*
 * Exception for a failed rainfall migration, carrying only a message.
 */
namespace Autodesk.Civil.IDDA.Data.RainfallManagement
{
    public class RainfallMigrationException : Exception
    {
        public RainfallMigrationException(string message) : base(message) { }
    }
}
