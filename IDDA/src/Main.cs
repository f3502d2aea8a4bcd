/*
 * Serves as the AutoCAD extension entry point: on load it sets up the ribbon and logs a loaded
 * message only when the required module is registered; unloading does nothing.
 */
using System.Windows.Forms;

using Autodesk.AutoCAD.Runtime;

using Autodesk.Civil.IDDA.Client;
using Autodesk.Civil.IDDA.Data;
using Autodesk.Civil.IDDA.Data.DataApi;
using Autodesk.Civil.IDDA.Data.Result;
using Autodesk.Civil.IDDA.Data.Utils;
using Autodesk.Civil.IDDA.Resources;
using Autodesk.Civil.IDDA.UI;

namespace Autodesk.Civil.IDDA
{
    public class Main : IExtensionApplication
    {
        public void Initialize()
        {
            // Without that module no ribbon is created and nothing is logged.
            if (Utils.CheckRequiredModules())
            {
                Ribbon.Initialize();
                Logger.LogInfo(string.Format(Resources.Resources.DRAINAGE_INTEGRATION_LOADED, typeof(Main).Assembly.GetName().Version,
                    Autodesk.AutoCAD.DatabaseServices.HostApplicationServices.Current.releaseMarketVersion));
            }
        }

        public void Terminate()
        {

        }
    }
}
