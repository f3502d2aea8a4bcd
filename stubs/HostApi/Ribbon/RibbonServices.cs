// Stand-in for the host's ribbon services (Autodesk.AutoCAD.Ribbon): the ribbon palette set and its events.
using System;
using System.Collections.Generic;
using Autodesk.Windows;

namespace Autodesk.AutoCAD.Ribbon
{
    public static partial class RibbonServices
    {
        /// <summary>The ribbon palette set; null while the host has no ribbon (the host program has none).</summary>
        public static RibbonPaletteSet RibbonPaletteSet { get; }

#pragma warning disable 67
        public static event EventHandler RibbonPaletteSetCreated;
#pragma warning restore 67
    }

    public partial class RibbonPaletteSet
    {
        public RibbonControl RibbonControl { get; }

#pragma warning disable 67
        public event EventHandler WorkspaceLoaded;
        public event EventHandler WorkspaceUnloading;
        public event EventHandler<ContextualTabEventArgs> ContextualTabDisplayed;
#pragma warning restore 67
    }

    public partial class ContextualTabEventArgs : EventArgs
    {
        public ContextualTabEventArgs(IEnumerable<object> displayedTabs)
        {
            DisplayedTabs = displayedTabs;
        }

        public IEnumerable<object> DisplayedTabs { get; }
    }
}
