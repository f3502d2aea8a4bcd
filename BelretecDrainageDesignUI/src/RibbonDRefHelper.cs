/*
 * Builds a stacked row panel of data-reference and data-shortcut buttons and appends it, followed
 * by a panel break, to a panel source supplied by the caller. A row panel is found by its id
 * before anything is built, so repeated calls on the same source add nothing more. Each button is
 * made with RibbonHelper.CreateRibbonBtn under an id taken from
 * DrainageDesignContextualTabHandler, which ties these buttons to that handler.
 */
using Autodesk.Windows;
using System.Linq;
using Orientation = System.Windows.Controls.Orientation;

namespace Autodesk.Civil.BelretecDrainageDesignUI
{
    /// <summary>
    /// Fills a given panel source with three data-reference buttons and the data-shortcut button
    /// stacked in one row panel; the contextual tab handler shows either the three (reference
    /// objects) or the data-shortcut button (other objects).
    /// </summary>
    public static class RibbonDRefHelper
    {
        /// <summary>
        /// Adds nothing and changes nothing on a source that already holds the row panel, so it can
        /// be called each time the panel is prepared.
        /// </summary>
        public static void AddDrefButtonsToPanel(RibbonPanelSource ribPanelsrc)
        {
            // A row panel with this id was filled, added and followed by its panel break in an
            // earlier call, so the source is left as it is; otherwise a new one is created.
            RibbonRowPanel rowPnl = ribPanelsrc.Items.FirstOrDefault(i => i.Id == "ID_DRefSubPanel") 
                                                   as RibbonRowPanel;
            if (rowPnl != null)
            {
                return;
            }
            rowPnl = new RibbonRowPanel() { Id = "ID_DRefSubPanel" };
            // Turns on the panel's slide-out area; this is set only when the row panel is first
            // created.
            ribPanelsrc.IsSlideOutPanelVisible = true;
            // The button ids are constants from DrainageDesignContextualTabHandler, so that class
            // can find these buttons by id later; changing an id here without changing it there
            // would break that link.
            var synchronizeReferencesButton = RibbonHelper.CreateRibbonBtn(
                                                            DrainageDesignContextualTabHandler.ID_DD_SynchronizeReferences,
                                                            Resources.Resources.DD_PANEL_BTN_SYNCHRONIZEREFERENCES_DISPLAYTEXT,
                                                            "Images[DD_SYNCHRONIZE_REFERENCE_16]",
                                                            "Images[DD_SYNCHRONIZE_REFERENCE_32]",
                                                            Resources.Resources.DD_PANEL_BTN_SYNCHRONIZEREFERENCES_DISPLAYTEXT,
                                                            Resources.Resources.DD_PANEL_BTN_SYNCHRONIZEREFERENCES_TOOLTIP,
                                                            "_BelretecSynchronizeReferences",
                                                            Resources.Resources.DD_PANEL_BTN_SYNCHRONIZEREFERENCES_CMDPARAM,
                                                            "SYNCHRONIZEREFERENCES",
                                                            Orientation.Horizontal,
                                                            RibbonItemSize.Standard,
                                                            false, 
                                                            Resources.Resources.DD_PANEL_BTN_SYNCHRONIZEREFERENCES_TOOLTIP_EXPANDED);

            // Same argument pattern as the synchronize button: id, display text, 16 and 32 pixel
            // images, text, tooltip, name, command parameter, a further string, orientation, size,
            // a flag and an expanded tooltip.
            var openSourceDrawingButton = RibbonHelper.CreateRibbonBtn(
                                                            DrainageDesignContextualTabHandler.ID_DD_OpenSourceDrawing,
                                                            Resources.Resources.DD_PANEL_BTN_OPENSOURCEDRAWING_DISPLAYTEXT,
                                                            "Images[DD_OPEN_SOURCE_DRAWING_16]",
                                                            "Images[DD_OPEN_SOURCE_DRAWING_32]",
                                                            Resources.Resources.DD_PANEL_BTN_OPENSOURCEDRAWING_DISPLAYTEXT,
                                                            Resources.Resources.DD_PANEL_BTN_OPENSOURCEDRAWING_TOOLTIP,
                                                            "_BelretecOpenSourceDrawing",
                                                            Resources.Resources.DD_PANEL_BTN_OPENSOURCEDRAWING_CMDPARAM,
                                                            "OPENSOURCEDRAWING",
                                                            Orientation.Horizontal,
                                                            RibbonItemSize.Standard,
                                                            false, 
                                                            Resources.Resources.DD_PANEL_BTN_OPENSOURCEDRAWING_TOOLTIP_EXPANDED);

            // Third of the three data-reference buttons, built the same way as the two above.
            var promoteReferenceButton = RibbonHelper.CreateRibbonBtn(
                                                            DrainageDesignContextualTabHandler.ID_DD_PromoteReference,
                                                            Resources.Resources.DD_PANEL_BTN_PROMOTEREFERENCE_DISPLAYTEXT,
                                                            "Images[DD_PROMOTE_REFERENCE_16]",
                                                            "Images[DD_PROMOTE_REFERENCE_32]",
                                                            Resources.Resources.DD_PANEL_BTN_PROMOTEREFERENCE_DISPLAYTEXT,
                                                            Resources.Resources.DD_PANEL_BTN_PROMOTEREFERENCE_TOOLTIP,
                                                            "_BelretecPromoteReference",
                                                            Resources.Resources.DD_PANEL_BTN_PROMOTEREFERENCE_CMDPARAM,
                                                            "PROMOTEREFERENCE",
                                                            Orientation.Horizontal,
                                                            RibbonItemSize.Standard,
                                                            false, 
                                                            Resources.Resources.DD_PANEL_BTN_PROMOTEREFERENCE_TOOLTIP_EXPANDED);

            // Unlike the three buttons above, this one uses a separate name resource rather than
            // its display text and a name without the underscore-prefixed form the others use.
            var dataShortcutButton = RibbonHelper.CreateRibbonBtn(
                                                            DrainageDesignContextualTabHandler.ID_DD_DataShortcut,
                                                            Resources.Resources.DD_PANEL_BTN_DATASHORTCUT_DISPLAYTEXT,
                                                            "Images[DD_DATA_SHORTCUT_16]",
                                                            "Images[DD_DATA_SHORTCUT_32]",
                                                            Resources.Resources.DD_PANEL_BTN_DATASHORTCUT_NAME,
                                                            Resources.Resources.DD_PANEL_BTN_DATASHORTCUT_TOOLTIP,
                                                            "DataShortcutsCmd",
                                                            Resources.Resources.DD_PANEL_BTN_DATASHORTCUT_CMDPARAM,
                                                            "DATASHORTCUTS",
                                                            Orientation.Horizontal,
                                                            RibbonItemSize.Standard,
                                                            false,
                                                            Resources.Resources.DD_PANEL_BTN_DATASHORTCUT_TOOLTIP_EXPANDED);

            // Row breaks separate the buttons so they stack vertically. No break follows the
            // last one.
            rowPnl.Items.Add(synchronizeReferencesButton);
            // Three row breaks between four buttons give four rows.
            rowPnl.Items.Add(new RibbonRowBreak());
            rowPnl.Items.Add(openSourceDrawingButton);
            rowPnl.Items.Add(new RibbonRowBreak());
            rowPnl.Items.Add(promoteReferenceButton);
            rowPnl.Items.Add(new RibbonRowBreak());
            rowPnl.Items.Add(dataShortcutButton);

            // The new row panel is added, followed by a panel break.
            ribPanelsrc.Items.Add(rowPnl);
            // The panel break is added only together with a new row panel, so repeated calls
            // cannot stack extra breaks.
            ribPanelsrc.Items.Add(new RibbonPanelBreak());
        }
    }
}
