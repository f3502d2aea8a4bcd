/*
 * Persists JSON strings for each settings entry as UTF-8 binary values under HKEY_CURRENT_USER.
 * _keyMap gives each entry a value name and a subkey path; saving creates the subkey when it is
 * missing, and loading returns an empty string when the subkey or value is absent.
 */
using System.Collections.Generic;
using System.Text;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Microsoft.Win32;

namespace Autodesk.Civil.IDDA.Service;

public static class RegistryInteractor
{
    public static void SaveItem(RegistryInteractorEntry entry, string jsonString)
    {
        // An entry that is not in _keyMap makes the indexer throw KeyNotFoundException.
        var (keyName, path) = _keyMap[entry];
        var value = Encoding.UTF8.GetBytes(jsonString);
        SaveToRegistry(path, keyName, value);
    }

    public static string LoadItem(RegistryInteractorEntry entry)
    {
        var (keyName, path) = _keyMap[entry];
        // LoadFromRegistry yields null for a missing value and an empty string for a missing
        // subkey; neither is byte[], so both end up as string.Empty here.
        if (LoadFromRegistry(path, keyName) is not byte[] value)
        {
            return string.Empty;
        }

        return Encoding.UTF8.GetString(value);
    }

    private static void SaveToRegistry(string path, string key, object value)
    {
        using (RegistryKey subKey = Registry.CurrentUser.OpenSubKey(path, true) ??
                           Registry.CurrentUser.CreateSubKey(path))
        {
            subKey.SetValue(key, value, RegistryValueKind.Binary);
        }
    }

    private static object LoadFromRegistry(string path, string key)
    {
        using (RegistryKey subKey = Registry.CurrentUser.OpenSubKey(path, true))
        {
            if (subKey == null)
            {
                return string.Empty;
            }
            return subKey.GetValue(key);
        }
    }

    /// <summary>
    /// Built once by the static initializer, so each path records the profile that was active when
    /// the class was first used; switching profiles later does not change these paths.
    /// </summary>
    private static readonly Dictionary<RegistryInteractorEntry, (string, string)> _keyMap =
        new()
        {
            [RegistryInteractorEntry.DATablesSettings] =
                ("TablesSettings", BuildDAPluginRegistryPath("TablesSettings")),
            [RegistryInteractorEntry.DALastSelectedExportDirectory] = (
                "LaseSelectedExportDirectory",
                BuildDAPluginRegistryPath("LaseSelectedExportDirectory")
            ),
            [RegistryInteractorEntry.DAReportPanelSettings] = (
                "ReportPanelSettings", BuildDAPluginRegistryPath("ReportPanelSettings")
            ),
            [RegistryInteractorEntry.RMUISettings] =
                ("RMUISettings", BuildDAPluginRegistryPath("RMUISettings")),
        };

    private static string BuildDAPluginRegistryPath(string keyName)
    {
        var productKey = HostApplicationServices.Current.UserRegistryProductRootKey;
        var profile = Application.GetSystemVariable("CPROFILE").ToString() ?? "<<C3D_Metric>>";
        // For keyName RMUISettings the subkey is
        // <productKey>\Profiles\<profile>\Dialogs\IDDAPlugin\RMUISettings, and the value inside it
        // has the same name.
        return $@"{productKey}\Profiles\{profile}\Dialogs\IDDAPlugin\{keyName}";
    }
}
