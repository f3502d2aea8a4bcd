/*
 * Moves the user to a drainage object in the active drawing. ZoomToObject reads a Civil entity's
 * extents and sets the current view around its center. OpenObjectProperties maps the object's
 * exact class to a properties command and runs it with the object preselected.
 */
using System;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.Runtime;

namespace Autodesk.Civil.IDDA.Service
{
    public static class ObjectNavigator
    {
        public static void ZoomToObject(ObjectId oid)
        {
            // Margin in drawing units, added once to the doubled width and height.
            double margin = 50;
            Extents3d? objectExtents;

            using (var trans = Application.DocumentManager.MdiActiveDocument.Database.TransactionManager.StartTransaction())
            {
                var obj = trans.GetObject(oid, OpenMode.ForRead);
                // Objects that are not Civil entities give null extents, and the method returns
                // without changing the view.
                objectExtents = (obj as Autodesk.Civil.DatabaseServices.Entity)?.GeometricExtents;

                trans.Commit();

                if (objectExtents == null)
                {
                    return;
                }

                var centerX = (objectExtents.Value.MinPoint.X + objectExtents.Value.MaxPoint.X) / 2;
                var centerY = (objectExtents.Value.MinPoint.Y + objectExtents.Value.MaxPoint.Y) / 2;
                // For example, extents X 0..10 and Y 0..4 give center (5, 2), width 2*10+50 = 70
                // and height 2*4+50 = 58.
                var updWidth = 2 * Math.Abs(objectExtents.Value.MinPoint.X - objectExtents.Value.MaxPoint.X) + margin;
                var updHeight = 2 * Math.Abs(objectExtents.Value.MinPoint.Y - objectExtents.Value.MaxPoint.Y) + margin;

                ZoomToPoint(centerX, centerY, updWidth, updHeight);
            }
        }

        public static void OpenObjectProperties(ObjectId oid)
        {
            string editCommand = string.Empty;
            // The comparison is against the exact runtime class, so a subclass of these types does
            // not match and leads to no command.
            if (oid.ObjectClass == RXObject.GetClass(typeof(Autodesk.Civil.DatabaseServices.Pipe)))
            {
                editCommand = "EditPipeProperties";
            }
            else if (oid.ObjectClass == RXObject.GetClass(typeof(Autodesk.Civil.DatabaseServices.Channel)))
            {
                editCommand = "EditChannelProperties";
            }
            else if (oid.ObjectClass == RXObject.GetClass(typeof(Autodesk.Civil.DatabaseServices.Structure)))
            {
                editCommand = "EditStructureProperties";
            }
            else if (oid.ObjectClass == RXObject.GetClass(typeof(Autodesk.Civil.DatabaseServices.Catchment)))
            {
                editCommand = "EditCatchmentAreaProperties";
            }
            else if (oid.ObjectClass == RXObject.GetClass(typeof(Autodesk.Civil.DatabaseServices.UndergroundStorage)))
            {
                editCommand = "EditUndergroundStorageProperties";
            }
            else if (oid.ObjectClass == RXObject.GetClass(typeof(Autodesk.Civil.DatabaseServices.Pond)))
            {
                editCommand = "EditPondProperties";
            }

            // Objects of any other class are ignored.
            if (editCommand == string.Empty)
            {
                return;
            }

            var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument.Editor
                .SetImpliedSelection([oid]);
            // The command string has no terminator; the separate "\r" submits it. Both are queued
            // to run after the current code returns, without echoing.
            doc.SendStringToExecute(editCommand, true, false, false);
            doc.SendStringToExecute("\r", true, false, false);
        }

        private static void ZoomToPoint(double x, double y, double width, double height)
        {
            var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
            // The view record is only used to describe the view and is never added to the
            // database.
            var viewTableRecord = new ViewTableRecord
            {
                CenterPoint = new Point2d(x, y), Width = width, Height = height
            };

            var editor = doc.Editor;
            editor.SetCurrentView(viewTableRecord);
        }
    }
}
