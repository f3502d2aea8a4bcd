/*
 * Loads the design add-in into a command host, with the sample drawing open and a ribbon holding a
 * pre-built channel contextual tab. SELECT commands then pick objects by handle, to see the tab
 * shown, titled and hidden, and its reference-only buttons toggled. Each test installs its ribbon
 * and an output writer before loading. finally resets the ribbon, the output and the open
 * drawings, because they are shared host state. Output is checked for "Exception" after the
 * finally, so an error the add-in writes instead of throwing still fails the test.
 */
using System;
using System.IO;
using System.Reflection;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Windows;
using HostProgram;
using HostStandIn;
using Xunit;

// The contextual tab for the selected drainage object (the design add-in's DrainageDesignContextualTabHandler): one
// selected object of a registered class shows its tab, titled "<DisplayName> : <Name>"; any other
// selection hides it. The tab is one left from an earlier selection, so that its panels (WPF) are not
// built again here.
public class DesignContextualTabTests
{
    [Fact]
    public void SelectingAChannelShowsItsTabAndAPipeHidesIt()
    {
        // The id must match the tab the add-in looks up. The tab starts hidden, so showing it is
        // observable.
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

            // Each Run reads a command name and then a handle in hex. The title is the channel's
            // display name "Channel - (CH-1)", a colon, and its name.
            host.Run(new StringReader("SELECT\n1E0\n"));
            Assert.True(tab.IsVisible);
            Assert.Same(tab, ribbon.ActiveTab);
            Assert.Equal("Channel - (CH-1) : CH-1", tab.Title);

            // A second selection of an object that is not a channel must hide the tab again.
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

    // A data reference shows the reference buttons (promote among them, usable) and hides the data-shortcut button.
    [Fact]
    public void SelectingAReferenceChannelShowsAUsablePromoteButton()
    {
        var promote = new RibbonButton { Id = "ID_DD_PromoteReference" };
        var dataShortcut = new RibbonButton { Id = "ID_DD_DataShortcut" };
        var row = new RibbonRowPanel();
        row.Items.Add(promote);
        row.Items.Add(dataShortcut);
        // The Tag names the handling the add-in applies to this panel for read-only objects. The
        // row holds the two buttons whose visibility it sets.
        var source = new RibbonPanelSource { Tag = "HandleVisibleSomeButtonsForReadOnlyObject" };
        source.Items.Add(row);
        var tab = new RibbonTab { Id = "BelretecDbChannelContextualTab", IsContextualTab = true, IsVisible = false };
        tab.Panels.Add(new RibbonPanel { Source = source });
        var ribbon = new RibbonControl();
        ribbon.Tabs.Add(tab);
        var output = new StringWriter();
        HostSession.Output = output;
        ComponentManager.Ribbon = ribbon;
        try
        {
            var database = HostSession.OpenDrawing("sample.dwg.json").Database;
            using (var tx = database.TransactionManager.StartTransaction())
            {
                var channel = (Autodesk.Civil.DatabaseServices.Entity)tx.GetObject(database.GetObjectId(false, new Handle(0x1E0), 0), OpenMode.ForWrite);
                // Committed before the add-in loads, so the channel is already a reference object
                // when it is selected.
                channel.IsReferenceObject = true;
                tx.Commit();
            }
            var host = new CommandHost();
            host.Load(Assembly.LoadFrom(Path.Combine(AppContext.BaseDirectory, "BelretecDrainageDesignUI.dll")));

            host.Run(new StringReader("SELECT\n1E0\n"));
            Assert.True(tab.IsVisible);
            Assert.True(promote.IsVisible);
            Assert.True(promote.IsEnabled);
            Assert.False(dataShortcut.IsVisible);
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
