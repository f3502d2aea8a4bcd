using System;
using System.IO;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.IDDA.Service;
using HostStandIn;
using Xunit;

/// <summary>The drainage analysis plug-in (006) on the sample drawing, through its own classes as the host program calls them.</summary>
public class AnalysisPlugInTests : IDisposable
{
    private readonly StringWriter _output = new StringWriter();
    private readonly Document _document;

    public AnalysisPlugInTests()
    {
        HostSession.Output = _output;
        _document = HostSession.OpenDrawing("sample.dwg.json");
    }

    public void Dispose()
    {
        HostSession.Output = Console.Out;
        HostSession.Input = Console.In;
        HostSession.CloseAll();
    }

    private ObjectId Id(long handle) => _document.Database.GetObjectId(false, new Handle(handle), 0);

    [Fact]
    public void ZoomToObjectCentresTheViewOnThePipeWithTwiceItsSizeAndAMargin()
    {
        // P-1 runs from (60, 230) to (100, 200).
        ObjectNavigator.ZoomToObject(Id(0x1B0));

        var view = _document.Editor.CurrentView;
        Assert.Equal((80.0, 215.0, 130.0, 110.0), (view.CenterPoint.X, view.CenterPoint.Y, view.Width, view.Height));
    }
}
