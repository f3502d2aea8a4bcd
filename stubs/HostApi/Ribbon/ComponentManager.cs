// Stand-in for the host's ribbon component manager (Autodesk.Windows): the ribbon control and the help menu button.
namespace Autodesk.Windows
{
    public static partial class ComponentManager
    {
        /// <summary>The host's ribbon; null while the host has no ribbon (the host program has none).</summary>
        public static RibbonControl Ribbon { get; set; }

        /// <summary>The help menu button; its items are the help menu entries.</summary>
        public static RibbonSplitButton HelpButton { get; } = new RibbonSplitButton();
    }
}
