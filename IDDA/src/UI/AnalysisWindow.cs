/*
 * Keeps at most one drainage analysis palette, tied to the document that was current when it
 * opened. Open builds the palette, records that document and subscribes to three document-manager
 * events. Their handlers show or hide the palette as documents switch, raise OnCleanState when the
 * linked document is deactivated, and call Destroy when it is destroyed. Destroy disposes the
 * palette, unsubscribes, clears the link and raises OnCleanState.
 */
using System;
using System.Drawing;

using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;

using Autodesk.Civil.IDDA.Mgd;
using Autodesk.Civil.IDDA.Resources;

using Autodesk.Civil.IDDA.Client;

using Ac = Autodesk.AutoCAD.ApplicationServices;

namespace Autodesk.Civil.IDDA.UI
{
    public static class AnalysisWindow
    {
        private static HtmlPaletteSet gAnalysisPalette;
        static Document linkedDocument = null;
        /// <summary>
        /// X and Y hold the palette's default left and top; in windowDefaultSize they hold width
        /// and height.
        /// </summary>
        static Point windowDefaultPosition = new Point(519, 291);
        static Point windowDefaultSize = new Point(892, 722);

        /// <summary>
        /// Reads false when no palette exists; setting it with no palette does nothing.
        /// </summary>
        public static bool Visible
        {
            get
            {
                if (gAnalysisPalette == null)
                {
                    return false;
                }
                return gAnalysisPalette.Visible;
            }
            private set
            {
                if (gAnalysisPalette != null)
                {
                    gAnalysisPalette.Visible = value;
                }
            }
        }

        public static void Open()
        {
            Document currentDocument = Ac.Core.Application.DocumentManager.CurrentDocument;

            // Do not support multi doc. Analysis Window will be closed while document is destroyed.
            // Just prevent opening at this version.
            if (linkedDocument != null && linkedDocument != currentDocument ||
                linkedDocument == currentDocument)
            {
                var msg = Resources.Resources.PROMPT_ANALYSIS_WINDOW_ALREADY_OPEN;
                var fileName = System.IO.Path.GetFileName(linkedDocument.Name);
                Ac.Core.Application.DocumentManager.MdiActiveDocument.Editor.WriteMessage(msg + " " + fileName);
                return;
            }

            gAnalysisPalette = new HtmlPaletteSet(
                Resources.Resources.DRAINAGE_ANALYSIS,
                Utils.GetWebUIUri(Utils.ApplicationType.DrainageAnalysis),
                windowDefaultPosition.X,
                windowDefaultPosition.Y,
                windowDefaultSize.X,
                windowDefaultSize.Y
            );

            linkedDocument = currentDocument;

            Visible = true;
            new Client.DrainageWaypoints.AnalysisWindow().Reached();
            // Destroy removes these same three handlers, which keeps one subscription per open
            // window.
            Ac.Core.Application.DocumentManager.DocumentBecameCurrent += OnDocumentBecameCurrent;
            Ac.Core.Application.DocumentManager.DocumentToBeDestroyed += OnDocumentToBeDestroyed;
            Ac.Core.Application.DocumentManager.DocumentToBeDeactivated += OnDocumentToBeDeactivated;
        }

        public static void Destroy()
        {
            if (gAnalysisPalette != null)
            {
                // Hidden before disposal, then nulled so Visible and a later Open see no window.
                Visible = false;
                gAnalysisPalette.Dispose();
                gAnalysisPalette = null;
            }

            Ac.Core.Application.DocumentManager.DocumentBecameCurrent -= OnDocumentBecameCurrent;
            Ac.Core.Application.DocumentManager.DocumentToBeDestroyed -= OnDocumentToBeDestroyed;
            Ac.Core.Application.DocumentManager.DocumentToBeDeactivated -= OnDocumentToBeDeactivated;
            linkedDocument = null;

            // Raised even when no palette existed, so listeners can reset on every Destroy call.
            OnCleanState?.Invoke();
        }

        private static void OnDocumentBecameCurrent(object sender, DocumentCollectionEventArgs e)
        {
            // Switching to another drawing hides the palette without closing it; switching back
            // shows it again.
            if (e.Document == linkedDocument)
            {
                Visible = true;
            }
            else
            {
                Visible = false;
            }
        }

        private static void OnDocumentToBeDestroyed(object sender, DocumentCollectionEventArgs e)
        {
            if (e.Document == linkedDocument)
            {
                Destroy();
            }
        }

        private static void OnDocumentToBeDeactivated(object sender, DocumentCollectionEventArgs e)
        {
            // Deactivation only raises OnCleanState; the palette and its link stay in place.
            if (e.Document == linkedDocument)
            {
                OnCleanState?.Invoke();
            }
        }

        public static Action OnCleanState { get; set; }
    }
}
