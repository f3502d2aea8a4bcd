/*
 * Shows the rainfall manager web page in a single HTML dialog, replacing any dialog already held,
 * and can open it on one rainfall id.
 */
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;

using Autodesk.Civil.IDDA.Mgd;
using Autodesk.Civil.DatabaseServices;

namespace Autodesk.Civil.IDDA.UI
{
    public static class RainfallDialog
    {
        private static HtmlDialog gRainfallDialog;
        private const int _width = 1090;
        private const int _height = 760;

        /// <summary>
        /// A null or empty rainfallId gives a URI with no query; the dialog is shown at 1090 by
        /// 760, then RestoreSizeAndPosition runs under the fixed DialogId.
        /// </summary>
        public static void Open(string rainfallId)
        {
            if (gRainfallDialog != null)
            {
                Destroy();
            }

            var uriStr = Utils.GetWebUIUri(Utils.ApplicationType.RainfallManager, rainfallId).ToString();

            gRainfallDialog = new HtmlDialog() { DialogId = "ID_RainfallManager" };
            gRainfallDialog.ShowDialog(uriStr, _width, _height, false);
            gRainfallDialog.RestoreSizeAndPosition();
        }

        public static void Open()
        {
            Open(null);
        }

        public static void Destroy()
        {
            if (gRainfallDialog != null)
            {
                gRainfallDialog.EndDialog(true);
            }
        }
    }
}
