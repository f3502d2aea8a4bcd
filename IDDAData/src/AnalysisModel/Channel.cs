/*
 * Reads a Civil channel object into the same analysis model that Connection fills from a pipe. The
 * read pulls in the name, start and end connection GUIDs, the three loss values and the invert
 * elevations in metres. It then builds a cross section whose sizes are in millimetres, and
 * finishes with the plan length in metres and the Manning coefficient. Every value is written
 * through PropertyNames setters keyed by entries of connectionPropertyNames, so the model property
 * names come from that shared map. GetConnectedElements returns the channel's end connections,
 * which are the same ids the read converts to GUIDs.
 */
using System;
using System.Collections.Generic;
using System.Linq;


using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.DatabaseServices;
using Autodesk.Civil.IDDA.Data.Utils;
using Autodesk.Civil.IDDA.Data.AnalysisModel;

namespace Autodesk.Civil.IDDA.Data.AnalysisModel
{
    /// <summary>
    /// Shares Connection's properties, defaults and kM_TO_MM factor, so a channel ends up in the
    /// same shape of model as a pipe and only the reading of the drawing object differs.
    /// </summary>
    public class Channel : Connection
    {
        public Channel(ObjectId oidObject) : base(oidObject) { }

        public override void readFromDatabase()
        {

            // A null cast throws InvalidDataException, so an id that is not a channel stops the
            // read before any property is written.
            Autodesk.Civil.DatabaseServices.Channel? channelObject = oid.GetObject(OpenMode.ForRead) as Autodesk.Civil.DatabaseServices.Channel;
            if (channelObject == null)
                throw new System.IO.InvalidDataException();
            PropertyNames.SetPropertyFromProperty(this,
                PropertyNames.connectionPropertyNames["name"],
                channelObject
                );
            ObjectId connectionStart = channelObject.StartConnectionId;
            ObjectId connectionEnd = channelObject.EndConnectionId;

            // A null end connection is stored as an empty string, matching the property's default,
            // rather than a GUID.
            string structureStart = connectionStart.IsNull ? string.Empty : DrainageSystemReader.getGuidFromObject(connectionStart);
            PropertyNames.SetPropertyFromValue(this,
                PropertyNames.connectionPropertyNames["startStructure"],
                structureStart);
            
            string structureEnd = connectionEnd.IsNull ? string.Empty : DrainageSystemReader.getGuidFromObject(connectionEnd);
            PropertyNames.SetPropertyFromValue(this,
                PropertyNames.connectionPropertyNames["endStructure"],
                structureEnd);

            PropertyNames.SetPropertyFromValue(this,
                PropertyNames.connectionPropertyNames["entryLoss"],
                channelObject.EntryLoss);

            PropertyNames.SetPropertyFromValue(this,
                PropertyNames.connectionPropertyNames["exitLoss"],
                channelObject.ExistLoss);

            PropertyNames.SetPropertyFromValue(this,
                PropertyNames.connectionPropertyNames["averageLoss"],
                channelObject.AverageLoss);

            // Elevations stop at metres, while the cross-section sizes below are further scaled to
            // millimetres; e.g. a width converting to 0.6 m is stored as 600.
            double invertElStart = UnitConversion.ConvertValueToMetres(channelObject.StartElevation);
            double invertElEnd = UnitConversion.ConvertValueToMetres(channelObject.EndElevation);

            PropertyNames.SetPropertyFromValue(this,
                PropertyNames.connectionPropertyNames["startInvertElevation"],
                invertElStart);
            PropertyNames.SetPropertyFromValue(this,
                PropertyNames.connectionPropertyNames["endInvertElevation"],
                invertElEnd);

            // Each case replaces the inherited crossSection with a new object, and the cast in
            // each case relies on CrossSectionType matching the runtime type of CrossSectionData.
            switch (channelObject.CrossSectionData.CrossSectionType)
            {
                case CrossSectionType.Trapezoidal:
                    ChannelDesignCrossSectionTrapezoidal? csTrapezoid =
                    channelObject.CrossSectionData as ChannelDesignCrossSectionTrapezoidal;
                    // Bottom width and depth become inner width and height in millimetres, and the
                    // side slope is a ratio, so it is passed through without unit conversion.
                    crossSection = new RectangularCrossSection();
                    PropertyNames.SetPropertyFromValue(crossSection,
                    PropertyNames.connectionPropertyNames["innerWidth"],
                    UnitConversion.ConvertValueToMetres(csTrapezoid.BottomWidth) * kM_TO_MM);
                    PropertyNames.SetPropertyFromValue(crossSection,
                    PropertyNames.connectionPropertyNames["innerHeight"],
                    UnitConversion.ConvertValueToMetres(csTrapezoid.Depth) * kM_TO_MM);
                    PropertyNames.SetPropertyFromValue(crossSection,
                    PropertyNames.connectionPropertyNames["sideSlope"],
                    csTrapezoid.SideSlope);
                    
                    break;
                case CrossSectionType.Rectangular:
                    ChannelDesignCrossSectionRectangular? csRect =
                    channelObject.CrossSectionData as ChannelDesignCrossSectionRectangular;
                    crossSection = new RectangularCrossSection();
                    PropertyNames.SetPropertyFromValue(crossSection,
                    PropertyNames.connectionPropertyNames["innerWidth"],
                    UnitConversion.ConvertValueToMetres(csRect.Width) * kM_TO_MM);
                    PropertyNames.SetPropertyFromValue(crossSection,
                    PropertyNames.connectionPropertyNames["innerHeight"],
                    UnitConversion.ConvertValueToMetres(csRect.Height) * kM_TO_MM);
                    
                    break;
                case CrossSectionType.Triangular:
                    ChannelDesignCrossSectionTriangular? csTri =
                    channelObject.CrossSectionData as ChannelDesignCrossSectionTriangular;
                    // Only height and side slope are set for this shape; no width is read.
                    crossSection = new TriangularCrossSection();
                    PropertyNames.SetPropertyFromValue(crossSection,
                    PropertyNames.connectionPropertyNames["innerHeight"],
                    UnitConversion.ConvertValueToMetres(csTri.Height) * kM_TO_MM);
                    PropertyNames.SetPropertyFromValue(crossSection,
                    PropertyNames.connectionPropertyNames["sideSlope"],
                    csTri.SideSlope);
                    
                    break;
                case CrossSectionType.Customed:
                    ChannelDesignCrossSectionCustomed? csCust =
                        channelObject.CrossSectionData as  ChannelDesignCrossSectionCustomed;
                    // The custom shape is stored as an open profile, and its section points are
                    // reduced to X and Y in millimetres, so the Z value of each point is dropped.
                    crossSection = new CustomCrossSection();
                    PropertyNames.SetPropertyFromValue(crossSection,
                        PropertyNames.connectionPropertyNames["closed"],
                        false);
                    Point3dCollection points = csCust.SectionPoints;
                    List<Point2D> modelPoints = new List<Point2D>();
                    foreach(Point3d point in points)
                    {
                        Point2D modelPoint = new Point2D();
                        modelPoint.x = UnitConversion.ConvertValueToMetres(point.X) * kM_TO_MM;
                        modelPoint.y = UnitConversion.ConvertValueToMetres(point.Y) * kM_TO_MM;
                        modelPoints.Add(modelPoint);
                    }
                    // Height is computed from the already converted points, so it is in
                    // millimetres as well.
                    PropertyNames.SetPropertyFromValue(crossSection,
                        PropertyNames.connectionPropertyNames["height"],
                        getHeight(modelPoints));
                    PropertyNames.SetPropertyFromValue(crossSection,
                        PropertyNames.connectionPropertyNames["points"],
                        modelPoints);
                    
                    break;
                default:
                    // Any other section type stops the whole read with an exception that names the
                    // channel.
                    throw new NotSupportedException("Cross sectional shape of channel: " + channelObject.Name + "is not supported, could not continue.");
            }

            // Length2D is the plan length; it is converted to metres without the millimetre
            // factor.
            PropertyNames.SetPropertyFromValue(this,
                    PropertyNames.connectionPropertyNames["length"],
                    UnitConversion.ConvertValueToMetres(channelObject.Length2D));

            // Get the manning's coeffecient for the channel:
            PropertyNames.SetPropertyFromValue(
                    this.velocityCalculation,
                    PropertyNames.connectionPropertyNames["manningCoefficient"],
                    channelObject.ManningCoefficient);
        }
        /// <summary>
        /// Returns at most two ids, the start and end connections that are not null; an id that
        /// does not open as a channel gives an empty collection rather than the exception
        /// readFromDatabase throws.
        /// </summary>
        public override ObjectIdCollection GetConnectedElements()
        {
            ObjectIdCollection ids = new ObjectIdCollection();
            var channel = oid.GetObject(OpenMode.ForRead) as Autodesk.Civil.DatabaseServices.Channel;

            if (channel != null)
            {
                ObjectId start = channel.StartConnectionId;
                if (start != ObjectId.Null)
                {
                    ids.Add(start);
                }
                ObjectId end = channel.EndConnectionId;
                if (end != ObjectId.Null)
                {
                    ids.Add(end);
                }
            }
            return ids;
        }

        /// <summary>
        ///  Estimates the height of custom cross-section points based on the minimum and maximum vertical distances.
        /// </summary>
        /// <param name="points"> A list of Point2D representing the custom cross-section points.</param>
        /// <returns> The estimated height of the custom cross-section.</returns>
        private double getHeight(List<Point2D> points)
        {
            // Fewer than three points are treated as having no height; e.g. two points give 0 even
            // when their Y values differ.
            if (points.Count < 3)
            {
                return 0;
            }
            else
            {
                double maxY = points[0].y;
                double minY = points[0].y;

                foreach(Point2D point in points)
                {
                    if(point.y > maxY)
                    {
                        maxY = point.y;
                    }
                    if(point.y < minY)
                    {
                        minY = point.y;
                    }
                }

                // The first point seeds both extremes, so no sentinel values are needed; e.g. Y
                // values 0, 1500 and 300 give 1500 - 0 = 1500.
                return maxY - minY;

            }
        }
    }
}
