/*
 * Pairs an error type with an error path, both defaulting to empty strings.
 */
namespace Autodesk.Civil.IDDA.Data;

internal class ErrorTypeAndPath
{
    public string errorType { get; set; } = string.Empty;
    public string errorPath { get; set; } = string.Empty;
}
