/*
 * Carries a language and a context id, both defaulting to empty strings.
 */
namespace Autodesk.Civil.IDDA.Data;

internal class HelpLinkDetail
{
    public string language { get; set; } = string.Empty;
    public string contextId { get; set; } = string.Empty;
}
