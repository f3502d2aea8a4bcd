/*
 * Checks that a channel's CrossSectionData yields the cross-section class matching its stored
 * type. The drawing used is a throwaway file with six channels, one per type, including Undefined.
 * The constructor writes the file under a unique temp name and opens it as the active drawing.
 * SectionOf reads a channel by handle from the active document inside a transaction. Dispose
 * closes all drawings and deletes the file.
 */
using System;
using System.IO;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Civil.DatabaseServices;
using HostStandIn;
using Xunit;

/// <summary>The factory picks the wrapper class from the native type code; an undefined code gives no section.</summary>
public class ChannelCrossSectionTests : IDisposable
{
    /// <summary>
    /// A fresh GUID per test instance gives each test its own file to write and delete.
    /// </summary>
    private readonly string _path = Path.Combine(Path.GetTempPath(), "sections-" + Guid.NewGuid().ToString("N") + ".dwg.json");

    public ChannelCrossSectionTests()
    {
        // Handles are hex strings, so "10" here is the 0x10 the tests pass to SectionOf. Each
        // shape carries only the fields its type reads; for example, Triangular has Height,
        // SideSlope and Side.
        File.WriteAllText(_path, @"{ ""objects"": [
            { ""handle"": ""10"", ""type"": ""Channel"", ""Name"": ""T"", ""CrossSection"": { ""Type"": ""Trapezoidal"", ""BottomWidth"": 1.0, ""SideSlope"": 3.0, ""Depth"": 0.8 } },
            { ""handle"": ""11"", ""type"": ""Channel"", ""Name"": ""C"", ""CrossSection"": { ""Type"": ""Circular"", ""Diameter"": 1.2 } },
            { ""handle"": ""12"", ""type"": ""Channel"", ""Name"": ""V"", ""CrossSection"": { ""Type"": ""Triangular"", ""Height"": 0.5, ""SideSlope"": 2.0, ""Side"": ""Right"" } },
            { ""handle"": ""13"", ""type"": ""Channel"", ""Name"": ""R"", ""CrossSection"": { ""Type"": ""Rectangular"", ""Width"": 2.0, ""Height"": 0.7 } },
            { ""handle"": ""14"", ""type"": ""Channel"", ""Name"": ""X"", ""CrossSection"": { ""Type"": ""Customed"", ""Points"": [[0, 1], [1, 0], [2, 1]] } },
            { ""handle"": ""15"", ""type"": ""Channel"", ""Name"": ""U"", ""CrossSection"": { ""Type"": ""Undefined"" } } ] }");
        HostSession.OpenDrawing(_path);
    }

    public void Dispose()
    {
        HostSession.CloseAll();
        File.Delete(_path);
    }

    private static ChannelDesignCrossSection SectionOf(long handle)
    {
        var database = Application.DocumentManager.MdiActiveDocument.Database;
        using var transaction = database.TransactionManager.StartTransaction();
        var id = database.GetObjectId(false, new Handle(handle), 0);
        // The cast to Channel means a handle of any other object type throws InvalidCastException.
        return ((Channel)transaction.GetObject(id, OpenMode.ForRead)).CrossSectionData;
    }

    [Theory]
    [InlineData(0x10, typeof(ChannelDesignCrossSectionTrapezoidal), CrossSectionType.Trapezoidal)]
    [InlineData(0x11, typeof(ChannelDesignCrossSectionCircular), CrossSectionType.Circular)]
    [InlineData(0x12, typeof(ChannelDesignCrossSectionTriangular), CrossSectionType.Triangular)]
    [InlineData(0x13, typeof(ChannelDesignCrossSectionRectangular), CrossSectionType.Rectangular)]
    [InlineData(0x14, typeof(ChannelDesignCrossSectionCustomed), CrossSectionType.Customed)]
    public void FactoryPicksTheClassOfTheNativeTypeCode(long handle, Type expected, CrossSectionType type)
    {
        var section = SectionOf(handle);
        Assert.IsType(expected, section);
        Assert.Equal(type, section.CrossSectionType);
    }

    [Fact]
    public void UndefinedTypeGivesNoSection()
    {
        // An Undefined type gives null rather than an instance of the base class.
        Assert.Null(SectionOf(0x15));
    }

    [Fact]
    public void ShapeValuesComeFromTheMatchingNativeAccessors()
    {
        var triangular = (ChannelDesignCrossSectionTriangular)SectionOf(0x12);
        Assert.Equal((0.5, 2.0, CrossSectionTriangularSide.Right), (triangular.Height, triangular.SideSlope, triangular.Side));
        var custom = (ChannelDesignCrossSectionCustomed)SectionOf(0x14);
        // All three points of the custom section must be kept.
        Assert.Equal(3, custom.SectionPoints.Count);
    }
}
