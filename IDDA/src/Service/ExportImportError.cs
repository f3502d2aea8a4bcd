/*
 * Defines an internal enum of error codes with explicit integer values from 0 to 8.
 */
namespace Autodesk.Civil.IDDA.Service
{
    internal enum ExportImportError
    {
        /// <summary>
        /// Unknown is zero, so an unassigned or default value of this enum reads as Unknown.
        /// </summary>
        Unknown = 0,
        IncorrectData = 1,
        FileInUse = 2,
        InsufficientReadPermissions = 3,
        InsufficientWritePermissions = 4,
        VersionMismatch = 5,
        ImportNetworkDriveUnreachable = 6,
        ExportNetworkDriveUnreachable = 7,
        InsufficientDiskSpace = 8
    }
}
