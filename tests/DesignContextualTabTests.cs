using System;
using System.IO;
using System.Reflection;
using Autodesk.Windows;
using HostProgram;
using HostStandIn;
using Xunit;

// The contextual tab for the selected drainage object (002's DrainageDesignContextualTabHandler): one
// selected object of a registered class shows its tab, titled "<DisplayName> : <Name>"; any other
// selection hides it. The tab is one left from an earlier selection, so that its panels (WPF) are not
// built again here.
public class DesignContextualTabTests
{
    [Fact]
    public void SelectingAChannelShowsItsTabAndAPipeHidesIt()
    {
        var tab = new RibbonTab { Id = "BelretecDbChannelContextualTab", IsContextualTab = true, IsVisible = false };
        var ribbon = new RibbonControl();
        ribbon.Tabs.Add(tab);
        var output = new StringWriter();
        HostSession.Output = output;
        ComponentManager.Ribbon = ribbon;
        try
        {
            HostSession.OpenDrawing("sample.dwg.json");
            var host = new CommandHost();
            host.Load(Assembly.LoadFrom(Path.Combine(AppContext.BaseDirectory, "BelretecDrainageDesignUI.dll")));

            host.Run(new StringReader("SELECT\n1E0\n"));
            Assert.True(tab.IsVisible);
            Assert.Same(tab, ribbon.ActiveTab);
            Assert.Equal("Channel - (CH-1) : CH-1", tab.Title);

            host.Run(new StringReader("SELECT\n1B0\n"));
            Assert.False(tab.IsVisible);
        }
        finally
        {
            ComponentManager.Ribbon = null;
            HostSession.Output = Console.Out;
            HostSession.CloseAll();
        }
        Assert.DoesNotContain("Exception", output.ToString());
    }
}
