/*
 * Holds the analysis-model form of a drainage link and fills it from a Civil pipe. For each end,
 * readFromDatabase first looks for a storm water control that lists the pipe as an outflow (start)
 * or inflow (end) pipe. If none is found, it falls back to the pipe's own structures, swapped when
 * the flow direction is negative. It then copies losses, invert elevations (swapped the same way),
 * the cross section, length, a point for curved pipes and the Manning coefficient, all through
 * PropertyNames setters. GetConnectedElements gathers the pipe's structures plus every storm water
 * control that reports this pipe.
 */
using System;
using System.Collections.Generic;
using System.Linq;


using Autodesk.AutoCAD.Geometry;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.DatabaseServices;

using Autodesk.Civil.IDDA.Data.Utils;
using Autodesk.Civil.IDDA.Data.AnalysisModel;
using Autodesk.Civil.ApplicationServices;
using Autodesk.AutoCAD.Runtime;
using System.ComponentModel.DataAnnotations;


namespace Autodesk.Civil.IDDA.Data.AnalysisModel
{
    /// <summary>
    /// Property initialisers act as defaults for anything a read does not overwrite; neither
    /// readFromDatabase sets noBarrels, so it stays 1.
    /// </summary>
    public class Connection : BaseModel
    {
        /// <summary>
        /// Numeric attribute ids passed to DatabaseUtils.GetAttribute to read the pipe's start and
        /// end invert elevations.
        /// </summary>
        private const uint kAttrIdStartInvertElevation = 33923394;
        private const uint kAttrIdEndInvertElevation = 33923396;
        /// <summary>
        /// Factor from metres to millimetres; it is protected so Channel scales its section sizes
        /// the same way.
        /// </summary>
        protected const double kM_TO_MM = 1000.0;
        public string startStructure { get; set; } = string.Empty;
        public string endStructure { get; set; } = string.Empty;
        public double entryLoss { get; set; } = 0.1;
        public double exitLoss { get; set; } = 0.1;
        public double averageLoss { get; set; } = 0.1;
        public int noBarrels { get; set; } = 1;
        /// <summary>
        /// Replaced on each successful read by a section matching the drawing object's shape.
        /// </summary>
        public ICrossSection crossSection { get; set; } = new CircularCrossSection();

        public Manningsn velocityCalculation { get; set; } = new Manningsn();

        public Connection(ObjectId oidObject) : base(oidObject) { }

        public double usil { get; set; }

        public double dsil { get; set; }

        /// <summary>
        /// Stays null for straight pipes; for curved pipes it holds a plan point in metres.
        /// </summary>
        public Point2D? curved { get; set; }

        public double length { get; set; }


        public override void readFromDatabase()
        {
            Pipe? pipeObject = oid.GetObject(OpenMode.ForRead) as Pipe;
            if (pipeObject == null)
                throw new System.IO.InvalidDataException();
            PropertyNames.SetPropertyFromProperty(this, 
                PropertyNames.connectionPropertyNames["name"],
                pipeObject
                );

            // A storm water control found here takes precedence over the pipe's structure for that
            // end.
            ObjectId startConnectionId = GetPipeConnectedSWC(true);
            ObjectId endConnectionId = GetPipeConnectedSWC(false);

            // Reads the pipe's own start structure id through its mapped property name, calling
            // the getter once to test for null and again to convert; a null id becomes an empty
            // string.
            string structureStart = ((ObjectId)(PropertyNames.GetPropValue(pipeObject,
                PropertyNames.connectionPropertyNames["startStructure"].c3dPropertyName)))
                .IsNull ? string.Empty : DrainageSystemReader.getGuidFromObject(((ObjectId)(PropertyNames.GetPropValue(pipeObject,
                PropertyNames.connectionPropertyNames["startStructure"].c3dPropertyName))));

            string structureEnd = ((ObjectId)(PropertyNames.GetPropValue(pipeObject,
                PropertyNames.connectionPropertyNames["endStructure"].c3dPropertyName)))
                .IsNull ? string.Empty : DrainageSystemReader.getGuidFromObject(((ObjectId)(PropertyNames.GetPropValue(pipeObject,
                PropertyNames.connectionPropertyNames["endStructure"].c3dPropertyName))));

            if (!startConnectionId.IsNull)
            {
                PropertyNames.SetPropertyFromValue(this,
                    PropertyNames.connectionPropertyNames["startStructure"],
                    DrainageSystemReader.getGuidFromObject(startConnectionId));
            }
            else
            {
                // With negative flow direction the drawn ends are exchanged; e.g. a pipe drawn
                // from A to B with negative flow gets startStructure B and endStructure A.
                PropertyNames.SetPropertyFromValue(this,
                PropertyNames.connectionPropertyNames["startStructure"],
                pipeObject.FlowDirection == FlowDirectionType.Negative ?
                structureEnd :
                structureStart
                );
            }

            if (!endConnectionId.IsNull)
            {
                PropertyNames.SetPropertyFromValue(this,
                    PropertyNames.connectionPropertyNames["endStructure"],
                    DrainageSystemReader.getGuidFromObject(endConnectionId));
            }
            else
            {
                PropertyNames.SetPropertyFromValue(this,
                    PropertyNames.connectionPropertyNames["endStructure"],
                    pipeObject.FlowDirection == FlowDirectionType.Negative ?
                    structureStart :
                    structureEnd
                    );
            }


            PropertyNames.SetPropertyFromProperty(this,
                PropertyNames.connectionPropertyNames["entryLoss"],
                pipeObject);
            PropertyNames.SetPropertyFromProperty(this,
                PropertyNames.connectionPropertyNames["exitLoss"],
                pipeObject);
            PropertyNames.SetPropertyFromProperty(this,
                PropertyNames.connectionPropertyNames["averageLoss"],
                pipeObject);

            // The attribute is cast to double and converted to metres; like the structures, the
            // two elevations are swapped below when flow is negative.
            double invertElStart = UnitConversion.ConvertValueToMetres((double)
                    DatabaseUtils.GetAttribute(pipeObject, kAttrIdStartInvertElevation));
            double invertElEnd = UnitConversion.ConvertValueToMetres((double)
                    DatabaseUtils.GetAttribute(pipeObject, kAttrIdEndInvertElevation));

            if (pipeObject.FlowDirection == FlowDirectionType.Negative)
            {
                PropertyNames.SetPropertyFromValue(this,
                    PropertyNames.connectionPropertyNames["startInvertElevation"],
                    invertElEnd);
                PropertyNames.SetPropertyFromValue(this,
                    PropertyNames.connectionPropertyNames["endInvertElevation"],
                    invertElStart);
            }
            else
            {
                PropertyNames.SetPropertyFromValue(this,
                    PropertyNames.connectionPropertyNames["startInvertElevation"],
                    invertElStart);
                PropertyNames.SetPropertyFromValue(this,
                    PropertyNames.connectionPropertyNames["endInvertElevation"],
                    invertElEnd);
            }

            switch (pipeObject.CrossSectionalShape)
            {
                case SweptShapeType.Circular:
                    // The point at parameter 0.5 along the pipe, converted to metres, becomes the
                    // circular section's centre point.
                    Point3d midpoint = pipeObject.GetPointAtParam(0.5);
                    crossSection = new CircularCrossSection()
                    {
                        centrePoint = new Point2D()
                        {
                            x = UnitConversion.ConvertValueToMetres(midpoint.X),
                            y = UnitConversion.ConvertValueToMetres(midpoint.Y)
                        }
                    };
                    // The inner diameter is read by its mapped name, converted to metres, then
                    // scaled by 1000; e.g. 0.45 m becomes 450.
                    PropertyNames.SetPropertyFromValue(crossSection,
                    PropertyNames.connectionPropertyNames["innerDiameter"],
                    UnitConversion.ConvertValueToMetres((double)
                        PropertyNames.GetPropValue(pipeObject,
                        PropertyNames.connectionPropertyNames["innerDiameter"].c3dPropertyName)) * kM_TO_MM);
                    break;
                case SweptShapeType.Rectangular:
                    crossSection = new RectangularCrossSection();
                    PropertyNames.SetPropertyFromValue(crossSection,
                    PropertyNames.connectionPropertyNames["innerWidth"],
                    UnitConversion.ConvertValueToMetres((double)
                        PropertyNames.GetPropValue(pipeObject,
                        PropertyNames.connectionPropertyNames["innerWidth"].c3dPropertyName)) * kM_TO_MM);
                    PropertyNames.SetPropertyFromValue(crossSection,
                    PropertyNames.connectionPropertyNames["innerHeight"],
                    UnitConversion.ConvertValueToMetres((double)
                        PropertyNames.GetPropValue(pipeObject,
                        PropertyNames.connectionPropertyNames["innerHeight"].c3dPropertyName))* kM_TO_MM);
                    break;
                default:
                    // Shapes other than circular and rectangular abort the read, naming the pipe.
                    throw new NotSupportedException("Cross sectional shape of pipe: " + pipeObject.Name + "is not Circular or Rectangular, could not continue.");
            }

            PropertyNames.SetPropertyFromValue(this,
                    PropertyNames.connectionPropertyNames["length"],
                    UnitConversion.ConvertValueToMetres((double)
                        PropertyNames.GetPropValue(pipeObject,
                        PropertyNames.connectionPropertyNames["length"].c3dPropertyName)));

            // Only curved pipes record the point at parameter 0.5; for straight pipes curved is
            // left unchanged.
            if (pipeObject.SubEntityType == PipeSubEntityType.Curved)
            {
                Point3d midpoint = pipeObject.GetPointAtParam(0.5);
                curved = new Point2D()
                {
                    x = UnitConversion.ConvertValueToMetres(midpoint.X),
                    y = UnitConversion.ConvertValueToMetres(midpoint.Y)
                };
            }

            // Get the manning's coeffecient for the pipe:
            if (pipeObject.HasManningCoefficient)
            {
                PropertyNames.SetPropertyFromProperty(this.velocityCalculation,
                    PropertyNames.connectionPropertyNames["manningCoefficient"],
                    pipeObject);
            }
            else
            {
                // Without a Manning coefficient on the pipe, 0 is written explicitly instead of
                // leaving the Manningsn default.
                PropertyNames.SetPropertyFromValue(this.velocityCalculation, PropertyNames.connectionPropertyNames["manningCoefficient"], 0);
            }
        }

        /// <summary>
        /// Structure ids are added only when valid. The storm water control scan then opens each
        /// control with Utils.Utils.CreateStormWaterControl and adds it when its own connected list
        /// contains this pipe.
        /// </summary>
        public override ObjectIdCollection GetConnectedElements()
        {
            ObjectIdCollection ids = new ObjectIdCollection();
            Pipe? pipe = oid.GetObject(OpenMode.ForRead) as Pipe;
            if(pipe != null)
            {
                if(pipe.StartStructureId.IsValid)
                {
                    ids.Add(pipe.StartStructureId);
                }
                if(pipe.EndStructureId.IsValid)
                {
                    ids.Add(pipe.EndStructureId);
                }
            }
            // Find any SWCs connected to this connection.
            foreach (ObjectId id in CivilDocumentStormWaterControlExtension
                .GetStormWaterControlIds(CivilDocument.GetCivilDocument(oid.Database)))
            {
                StormWaterControl? swc = Utils.Utils.CreateStormWaterControl(id);
                if (swc != null && swc.GetConnectedElements().Contains(oid))
                {
                    ids.Add(id);
                }
            }
            return ids;
        }

        /// <summary>
        /// Searches every storm water control in the pipe's drawing. For the start end, it looks
        /// for a control that lists this pipe among its outflow pipes, and for the end among its
        /// inflow pipes. Returns the first match in enumeration order, or a default ObjectId, which
        /// tests IsNull, when none matches.
        /// </summary>
        private ObjectId GetPipeConnectedSWC(bool bCheckStart)
        {
            ObjectId connectedSwcId = new ObjectId();
            ObjectId pipeId = this.oid;

            // Each id is opened for read and paired with its cast result; ids that are not storm
            // water controls pair with null and are skipped below.
            IEnumerable<(ObjectId id, Autodesk.Civil.DatabaseServices.StormWaterControl? swc)> swcs = CivilDocumentStormWaterControlExtension
                .GetStormWaterControlIds(CivilDocument.GetCivilDocument(pipeId.Database))
                .Cast<ObjectId>()
                .Select(id => (id: id, swc: id.GetObject(OpenMode.ForRead) as Autodesk.Civil.DatabaseServices.StormWaterControl));
            foreach ((ObjectId id, Autodesk.Civil.DatabaseServices.StormWaterControl? swc) in swcs)
            {
                if(swc != null)
                {
                    // A one-element array holding only the pipe list for the end being checked.
                    IEnumerable<ObjectIdCollection> connectionLists = new ObjectIdCollection[]
                        { bCheckStart ? swc.GetOutflowPipes() : swc.GetInflowPipes() };

                    if (connectionLists.Any(collection => collection.Contains(pipeId)))
                    {
                        connectedSwcId = id;
                        break;
                    }
                }
            }
            return connectedSwcId;
        }
    }
}
