// Stand-in for the host's ribbon items (Autodesk.Windows ribbon object model): buttons, row panels, tooltips.
using System.Windows.Data;
using System.Windows.Input;

namespace Autodesk.Windows
{
    public enum RibbonItemSize
    {
        Standard,
        Large
    }

    public enum RibbonItemResizeStyles
    {
        NoResize
    }

    public partial class RibbonItem
    {
        public string Id { get; set; }
        public string UID { get; set; }
        public string Text { get; set; }
        public bool ShowText { get; set; }
        public RibbonItemSize Size { get; set; }
        public bool IsEnabled { get; set; } = true;
        public bool IsVisible { get; set; } = true;
        public bool IsToolTipEnabled { get; set; }
        public object ToolTip { get; set; }
        public RibbonItemResizeStyles ResizeStyle { get; set; }
        public Binding ImageBinding { get; set; }
        public Binding LargeImageBinding { get; set; }
    }

    public partial class RibbonCommandItem : RibbonItem
    {
        /// <summary>Its Execute receives the clicked item.</summary>
        public ICommand CommandHandler { get; set; }
        public object CommandParameter { get; set; }
    }

    public partial class RibbonButton : RibbonCommandItem
    {
        // Held as a number so that the class loads where the WPF assemblies are absent; the
        // property keeps the host's WPF type.
        private int orientation;

        public System.Windows.Controls.Orientation Orientation
        {
            get { return (System.Windows.Controls.Orientation)orientation; }
            set { orientation = (int)value; }
        }
    }

    public partial class RibbonSplitButton : RibbonButton
    {
        public RibbonItemCollection Items { get; } = new RibbonItemCollection();
        public bool IsSynchronizedWithCurrentItem { get; set; }
        public bool IsSplit { get; set; }
    }

    public partial class RibbonRowPanel : RibbonItem
    {
        public RibbonItemCollection Items { get; } = new RibbonItemCollection();
    }

    public partial class RibbonRowBreak : RibbonItem
    {
    }

    public partial class RibbonPanelBreak : RibbonItem
    {
    }

    public partial class ApplicationMenuItem : RibbonCommandItem
    {
    }

    public partial class RibbonToolTip
    {
        public string Title { get; set; }
        public object Content { get; set; }
        public bool IsHelpEnabled { get; set; }
        public string HelpTopic { get; set; }
        public bool IsProgressive { get; set; }
        public object ExpandedContent { get; set; }
        public string Command { get; set; }
    }
}
