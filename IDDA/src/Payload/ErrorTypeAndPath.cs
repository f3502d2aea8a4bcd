/*
 * Pairs an error's type with its path as two strings.
 */
namespace Autodesk.Civil.IDDA.Payload
{
    internal class ErrorTypeAndPath
    {
        /// <summary>
        /// Both properties default to empty, not null.
        /// </summary>
        public string errorType { get; set; } = string.Empty;
        public string errorPath { get; set; } = string.Empty;
    }
}
