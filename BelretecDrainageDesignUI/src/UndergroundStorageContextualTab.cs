/*
 * Builds the contents of the underground storage contextual ribbon tab. Initialize registers a
 * callback with DrainageDesignContextualTabHandler under the key "BelretecDbUndergroundStorage".
 * When the handler invokes that callback with a tab, three panels are added to the tab: general
 * tools, a modify panel built here, and analyze. The modify panel holds one large split button
 * that drops down to the edit-properties and edit-style buttons, followed by data-reference
 * buttons. Until Initialize runs, the handler has no callback registered under this key.
 */
using Autodesk.Civil.BelretecDrainageDesignUI.Resources;
using Autodesk.Windows;
using System.Windows.Controls;

namespace Autodesk.Civil.BelretecDrainageDesignUI
{
    public static class UndergroundStorageContextualTab
    {
        /// <summary>
        /// Register the calling function used for building the ribbon..
        /// </summary>
        public static void Initialize()
        {
            // Passes the panel builder as a method group; the handler later calls it with the tab
            // to fill and a nullable flag.
            DrainageDesignContextualTabHandler.RegisterCallBack(
                "BelretecDbUndergroundStorage",
                AddUndergroundStoragePannels);
        }

        /// <summary>
        /// Adds the panels into the ribbon tab.
        /// </summary>
        private static void AddUndergroundStoragePannels(RibbonTab ribTab, bool? isConceptual)
        {
            // The call order sets the panel order, provided each helper appends as
            // AddUndergroundStoragePropertiesPanel does with Panels.Add; reordering these calls
            // reorders the tab.
            RibbonHelper.AddGeneralToolsPanel(ribTab);
            AddUndergroundStoragePropertiesPanel(ribTab);
            RibbonHelper.AddAnalyzePanel(ribTab);
        }

        /// <summary>
        /// Create the Underground Storage panel
        /// </summary>
        private static void AddUndergroundStoragePropertiesPanel(RibbonTab ribTab)
        {
            // create panel
            RibbonPanelSource ribPanelSource = new RibbonPanelSource();
            ribPanelSource.Title = Resources.Resources.DD_RIBBON_PANEL_MODIFY;
            ribPanelSource.Id = "ID_DD_RIBBON_PANEL_MODIFY_UNDERGROUND_STORAGE";
            // The Tag carries the handler's read-only visibility method along with this panel
            // source, so code that reads the Tag can reach it.
            ribPanelSource.Tag = DrainageDesignContextualTabHandler.HandleVisibleSomeButtonsForReadOnlyObject;
            RibbonPanel ribPanel = new RibbonPanel();
            ribPanel.Source = ribPanelSource;
            // The panel joins the tab while its source is still empty; because ribPanel.Source
            // refers to the same ribPanelSource object, items added to that source below still
            // show in this panel.
            ribTab.Panels.Add(ribPanel);
            
            // create underground storage properties split button
            RibbonSplitButton ugsPropertiesSplitButton =
                RibbonHelper.CreateRibbonSplitButton(
                    Resources.Resources.DD_PANEL_BTN_UGS_PROPERTIES_DISPLAYTEXT_2LINE,
                    @"Images[UGS_PROPERTIES_MENU_16]",
                    @"Images[UGS_PROPERTIES_MENU_32]",
                    Resources.Resources.DD_PANEL_BTN_UGS_PROPERTIES_DISPLAYTEXT_1LINE,
                    Resources.Resources.DD_PANEL_BTN_UGS_PROPERTIES_TOOLTIP,
                    Orientation.Vertical,
                    RibbonItemSize.Large,
                    true,
                    Resources.Resources.DD_PANEL_BTN_UGS_PROPERTIES_TOOLTIP_EXPANDED,
                    true,
                    "IDH_BELRETEC_IDDA_DIALOG_BOX_UNDER_STORAGE_PROP_INFO");

            // edit underground storage properties
            RibbonButton ribBtn_EditUgsProperties =
                RibbonHelper.CreateRibbonBtn(
                    "ID_DD_UGS_Property",
                    Resources.Resources.DD_PANEL_BTN_UGS_PROPERTIES_DISPLAYTEXT_1LINE,
                    @"Images[UGS_PROPERTIES_MENU_16]",
                    @"Images[UGS_PROPERTIES_MENU_32]",
                    Resources.Resources.DD_PANEL_BTN_UGS_PROPERTIES_DISPLAYTEXT_1LINE,
                    Resources.Resources.DD_PANEL_BTN_UGS_PROPERTIES_TOOLTIP,
                    "BelretecEditUGSProperties",
                    Resources.Resources.DD_PANEL_BTN_UGS_PROPERTIES_CMDPARAM,
                    "IDH_BELRETEC_IDDA_DIALOG_BOX_UNDER_STORAGE_PROP_INFO",
                    Orientation.Vertical,
                    RibbonItemSize.Standard,
                    false,
                    Resources.Resources.DD_PANEL_BTN_UGS_PROPERTIES_TOOLTIP_EXPANDED);

            // edit underground storage style
            RibbonButton ribBtn_Style =
                RibbonHelper.CreateRibbonBtn(
                    "ID_DD_UGS_Style",
                    Resources.Resources.DD_PANEL_BTN_UGS_STYLE_DISPLAYTEXT,
                    @"Images[UNDERGROUND_STORAGE_STYLE_16]",
                    @"Images[UNDERGROUND_STORAGE_STYLE_32]",
                    Resources.Resources.DD_PANEL_BTN_UGS_STYLE_DISPLAYTEXT,
                    Resources.Resources.DD_PANEL_BTN_UGS_STYLE_TOOLTIP,
                    Resources.Resources.DD_PANEL_BTN_UGS_STYLE_CMDPARAM,
                    Resources.Resources.DD_PANEL_BTN_UGS_STYLE_CMDPARAM,
                    "IDH_BELRETEC_IDDA_EDIT_UNDER_STORAGE_STYLE",
                    Orientation.Vertical,
                    RibbonItemSize.Standard,
                    false,
                    Resources.Resources.DD_PANEL_BTN_UGS_STYLE_TOOLTIP_EXPANDED);

            // The edit-properties button becomes the first drop-down item, and the split button's
            // own CommandHandler and CommandParameter are copied from it, so clicking the split
            // button's main face runs the same command as that item.
            ugsPropertiesSplitButton.Items.Add(ribBtn_EditUgsProperties);
            ugsPropertiesSplitButton.CommandHandler = ribBtn_EditUgsProperties.CommandHandler;
            ugsPropertiesSplitButton.CommandParameter = ribBtn_EditUgsProperties.CommandParameter;
            // The style button is added second, so it appears below edit properties in the
            // drop-down.
            ugsPropertiesSplitButton.Items.Add(ribBtn_Style);
            // The split button goes into the panel source only after both items are in place, and
            // the data-reference buttons are appended after it.
            ribPanelSource.Items.Add(ugsPropertiesSplitButton);
            // The data-reference buttons the tab handler shows or hides for reference objects.
            RibbonDRefHelper.AddDrefButtonsToPanel(ribPanelSource);
        }
    }
}
