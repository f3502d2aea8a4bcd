/*
 * Opens the sample drawing and walks from its first channel to the pond at the channel's start,
 * using the Civil wrapper types inside one read transaction. It checks the channel's trapezoidal
 * section and 2D length, the pond's runtime class and its place in the stormwater-control list,
 * and the pond's storage, outlets, inflow pipes and outfall. The transaction is disposed when the
 * try block ends, before CloseAll runs in finally.
 */
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Civil.ApplicationServices;
using Autodesk.Civil.DatabaseServices;
using HostStandIn;
using Xunit;

/// <summary>The sample drawing's channel and pond, read through the DatabaseServices/CivilDatabaseServices wrappers.</summary>
public class SampleDrawingWrapperTests
{
    [Fact]
    public void ChannelAndPondReadThroughTheWrappers()
    {
        var document = HostSession.OpenDrawing("sample.dwg.json");
        try
        {
            using var transaction = document.Database.TransactionManager.StartTransaction();
            var civil = CivilApplication.ActiveDocument;

            var channel = (Channel)CivilDocumentDrainageChannelExtension.GetChannelIds(civil)[0].GetObject(OpenMode.ForRead);
            var pondId = channel.StartConnectionId;
            var pond = Assert.IsType<Pond>(pondId.GetObject(OpenMode.ForRead));
            // The section sizes are in drawing units, metres here; the input-data export shows the
            // same values as 1000 mm and 800 mm.
            var section = Assert.IsType<ChannelDesignCrossSectionTrapezoidal>(channel.CrossSectionData);
            Assert.Equal(("CH-1", "PD-1", 1.0, 0.8), (channel.Name, pond.Name, section.BottomWidth, section.Depth));
            Assert.Equal(48.85, channel.Length2D, 2);

            // The pond's runtime class derives from the stormwater-control class, so it is listed
            // among the stormwater controls, as the check on the first id shows.
            Assert.True(pondId.ObjectClass.IsDerivedFrom(RXObject.GetClass(typeof(StormWaterControl))));
            Assert.Equal("BelretecDbPond", pondId.ObjectClass.Name);
            Assert.Equal(pondId, CivilDocumentStormWaterControlExtension.GetStormWaterControlIds(civil)[0]);
            Assert.Equal(1222.5, pond.GetStageStorage().Last().Volume);
            // Exactly one outlet is a weir, and it leads into the channel the walk started from.
            var weir = pond.GetOutletDetails().Single(o => o.FlowControlType == OutletDetailFlowControlType.Weir);
            Assert.Equal(channel.ObjectId, weir.ConnectedObjectId);
            Assert.Equal("P-3", ((Pipe)pond.GetInflowPipes()[0].GetObject(OpenMode.ForRead)).Name);
            Assert.Equal(OutfallDetailOutfallType.BaseOutfall, pond.GetOutfallDetail().OutfallType);
        }
        finally
        {
            HostSession.CloseAll();
        }
    }
}
