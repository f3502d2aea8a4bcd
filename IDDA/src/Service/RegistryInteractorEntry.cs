namespace Autodesk.Civil.IDDA.Service
{
    /// <summary>
    /// entries that can be stored
    /// </summary>
    public enum RegistryInteractorEntry
    {
        // The last used settings for the data tables
        DATablesSettings = 0,

        // The last selected export file
        DALastSelectedExportDirectory = 1,

        // The last used settings for the analysis UI
        DAReportPanelSettings = 2,

        // The last used settings for the Results UI
        RMUISettings = 3
    }
}
