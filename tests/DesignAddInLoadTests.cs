using System;
using System.IO;
using System.Reflection;
using HostProgram;
using HostStandIn;
using Xunit;

// The drainage design add-in (BelretecDrainageDesignUI) as the host program loads it: Main.Initialize checks the
// stormwater UI service; with it the load message is printed, without it nothing is printed.
public class DesignAddInLoadTests
{
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void TheLoadMessageIsPrintedOnlyWithTheStormwaterUiService(bool stormwater)
    {
        var output = new StringWriter();
        HostSession.Output = output;
        HostSession.StormwaterServices = stormwater;
        try
        {
            HostSession.OpenDrawing("sample.dwg.json");
            new CommandHost().Load(Assembly.LoadFrom(Path.Combine(AppContext.BaseDirectory, "BelretecDrainageDesignUI.dll")));
        }
        finally
        {
            HostSession.StormwaterServices = true;
            HostSession.Output = Console.Out;
            HostSession.CloseAll();
        }

        Assert.Equal(stormwater, output.ToString().Contains("BelretecDrainageDesignUI Loaded."));
        Assert.DoesNotContain("Exception", output.ToString());
    }

    // Loaded while no drawing is open, the add-in initializes and its load message, with no command line to go to, is skipped.
    [Fact]
    public void TheAddInLoadsWithNoDrawingOpen()
    {
        var output = new StringWriter();
        HostSession.Output = output;
        try
        {
            HostSession.CloseAll();
            new CommandHost().Load(Assembly.LoadFrom(Path.Combine(AppContext.BaseDirectory, "BelretecDrainageDesignUI.dll")));
        }
        finally
        {
            HostSession.Output = Console.Out;
        }

        Assert.DoesNotContain("Exception", output.ToString());
    }
}
