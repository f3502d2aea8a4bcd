using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Civil.IDDA.Client;
using Autodesk.Civil.IDDA.Data;
using Autodesk.Civil.IDDA.Resources;
using System.Globalization;
using System.IO;
using System.Threading;

namespace Autodesk.Civil.IDDA.Command
{
    /// <summary>
    /// class containing the debug and testing commands
    /// </summary>
    public class DebugCommand
    {
        /// <summary>
        /// Dump the model data on a given DS
        /// </summary>
        [CommandMethod("DrainageIntegrationTest", "BelretecDrainageDumpModel", CommandFlags.NoHistory)]
        public void DrainageDumpModel()
        {
            // Pick a drainage object
            ObjectId drainageObjectId = Utils.SelectDrainageObject();
            // A null id ends the command before anything is read or written.
            if (drainageObjectId.IsNull) return;

            // Read netowkr
            DrainageSystemReader reader = new DrainageSystemReader();
            // The id maps are shared by every reader: an earlier read is cleared, or its ids would be added twice.
            reader.clearReader();
            // The network must be read before it is logged and its DS is used.
            reader.readFromDatabase(drainageObjectId);
            Utils.LogDrainageSystemInfo(reader);

            // Write result to Json
            DrainageSite ds = reader.DS;
            Autodesk.AutoCAD.Windows.SaveFileDialog saveFileDialog = new Autodesk.AutoCAD.Windows.SaveFileDialog("Save Input Json File...", "", "json", "", 
                Autodesk.AutoCAD.Windows.SaveFileDialog.SaveFileDialogFlags.DefaultIsFolder);
            // ShowModal returns a nullable bool; only an explicit true writes the file.
            if (saveFileDialog.ShowModal() == true)
            {
                // WriteAllText replaces any existing file at the chosen path.
                File.WriteAllText(saveFileDialog.Filename, ds.GetServiceInput());
            }
        }

        /// <summary>
        /// Analyze an Json model file using the service API
        /// </summary>
        [CommandMethod("DrainageIntegrationTest", "BelretecDrainageAnalyzeFile", CommandFlags.NoHistory)]
        public void DrainageAnalyzeFile()
        {
            Autodesk.AutoCAD.Windows.OpenFileDialog fileDialog = new Autodesk.AutoCAD.Windows.OpenFileDialog("Open Input Json File...", "", "json", "", 
                Autodesk.AutoCAD.Windows.OpenFileDialog.OpenFileDialogFlags.DefaultIsFolder);
            if (fileDialog.ShowModal() == true)
            {
                // The file text goes to the service unchecked; a null response leaves the command line
                // silent.
                string response = IDDAClient.StartAnalysis(File.ReadAllText(fileDialog.Filename));
                if (response != null)
                    Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage(response);
            }
        }

        /// <summary>
        /// Analyze drainage model using the service API without showing the UI
        /// </summary>
        [CommandMethod("DrainageIntegrationTest", "BelretecDrainageAnalyzeNetworkNoUI", CommandFlags.NoHistory)]
        public void DrainageAnalyzeNetworkNoUI()
        {
            // Pick a drainage object
            ObjectId drainageObjectId = Utils.SelectDrainageObject();
            if (drainageObjectId.IsNull) return;

            // Read netowkr
            DrainageSystemReader reader = new DrainageSystemReader();
            reader.clearReader();
            reader.readFromDatabase(drainageObjectId);
            Utils.LogDrainageSystemInfo(reader);

            // Analyze network
            string response = IDDAClient.StartAnalysis(reader.DS.GetServiceInput());
            if (response != null)
                Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage(response);
        }

        /// <summary>
        /// Get analysis status
        /// </summary>
        [CommandMethod("DrainageIntegrationTest", "BelretecDrainageGetAnalysisStatus", CommandFlags.NoHistory)]
        public static void DrainageGetAnalysisStatus()
        {
            // GetString ends input at a space by default, so ids cannot contain spaces.
            PromptResult res = Application.DocumentManager.MdiActiveDocument.Editor.GetString(new PromptStringOptions("Analysis Id: "));
            // Cancelling the prompt sends no request.
            if (res.Status == PromptStatus.OK)
            {
                string status = IDDAClient.GetAnalysis(res.StringResult);
                if (status != null)
                    Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage(status);
            }
        }

        /// <summary>
        /// Get analysis result
        /// </summary>
        [CommandMethod("DrainageIntegrationTest", "BelretecDrainageGetAnalysisResult", CommandFlags.NoHistory)]
        public static void DrainageGetAnalysisResult()
        {
            PromptResult res = Application.DocumentManager.MdiActiveDocument.Editor.GetString(new PromptStringOptions("Analysis Id: "));
            if (res.Status == PromptStatus.OK)
            {
                string result = IDDAClient.GetAnalysisResult(res.StringResult);
                if (result != null)
                    Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage(result);
            }
        }

        /// <summary>
        /// Get analysis result and dump to file for testing
        /// </summary>
        [CommandMethod("DrainageIntegrationTest", "BelretecDrainageDumpAnalysisResult", CommandFlags.NoHistory)]
        public static void DrainageDumpAnalysisResult()
        {
            PromptResult res = Application.DocumentManager.MdiActiveDocument.Editor.GetString(new PromptStringOptions("Analysis Id: "));
            if (res.Status == PromptStatus.OK)
            {
                string result = IDDAClient.GetAnalysisResult(res.StringResult);

                if (result != null)
                {
                    // Write result to Json
                    Autodesk.AutoCAD.Windows.SaveFileDialog saveFileDialog = new Autodesk.AutoCAD.Windows.SaveFileDialog("Save Input Json File...", "", "json", "",
                        Autodesk.AutoCAD.Windows.SaveFileDialog.SaveFileDialogFlags.DefaultIsFolder);
                    if (saveFileDialog.ShowModal() == true)
                    {
                        File.WriteAllText(saveFileDialog.Filename, result);
                    }
                }
            }
        }

        /// <summary>
        /// Change the locale
        /// </summary>
        [CommandMethod("DrainageIntegrationTest", "BelretecOverrideLanguage", CommandFlags.NoHistory)]
        public void OverrideLanguage()
        {
            PromptResult res = Application.DocumentManager.MdiActiveDocument.Editor.GetString(new PromptStringOptions("Locale: "));
            if (res.Status == PromptStatus.OK)
            {
                // An unknown locale name is reported, and no culture is changed.
                CultureInfo ci;
                try
                {
                    ci = CultureInfo.GetCultureInfo(res.StringResult);
                }
                catch (CultureNotFoundException)
                {
                    Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage("Unknown locale: " + res.StringResult);
                    return;
                }
                CultureInfo.CurrentCulture = ci;
                System.Threading.Thread.CurrentThread.CurrentUICulture = ci;
                CultureInfo.CurrentUICulture = ci;
                // The Current settings affect only this thread; the DefaultThread settings apply
                // to later threads that have not set their own culture.
                CultureInfo.DefaultThreadCurrentCulture = ci;
                CultureInfo.DefaultThreadCurrentUICulture = ci;
                // When set, the generated resource class looks strings up with this culture
                // instead of the thread's UI culture, so it must match the one above.
                Resources.Resources.Culture = ci;
            }
            // This runs even when the prompt is cancelled, then reporting the unchanged culture.
            Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage("Locale Updated: " + CultureInfo.CurrentUICulture.Name);
        }
    }
}
