// Stand-in for the civil host's lookup of the catchments of a document's drawing.
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.Civil.DatabaseServices
{
    public static partial class CivilDocumentCatchmentExtension
    {
        /// <summary>The catchments of the document's drawing.</summary>
        public static ObjectIdCollection GetCatchmentIds(this Autodesk.Civil.ApplicationServices.CivilDocument document) =>
            document.IdsOf("Catchment");
    }
}
