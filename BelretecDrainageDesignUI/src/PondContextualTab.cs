/*
 * Builds the pond contextual ribbon tab. Initialize registers AddPondPannels as the callback for
 * "BelretecDbPond"; the callback takes the tab and a nullable conceptual flag. The builder appends
 * the general tools, Modify, optional Edit Geometry, Launch Pad and analyze panels in that order.
 * Buttons come from RibbonHelper, and each carries a command name, a command parameter from the
 * resource strings, a help topic and images named in the Images[...] form that
 * ThemedResourceImageSource's indexer answers. CreateGeometryButton and AddButtonRow lay out the
 * Edit Geometry panel as three row panels of standard horizontal buttons.
 */
using Autodesk.Civil.BelretecDrainageDesignUI.Resources;
using Autodesk.Windows;
using System.Windows.Controls;

namespace Autodesk.Civil.BelretecDrainageDesignUI
{
    /// <summary>
    /// Builds the contextual ribbon panels shown for pond objects.
    /// </summary>
    public static class PondContextualTab
    {
        /// <summary>
        /// Register the calling function used for building the ribbon.
        /// </summary>
        public static void Initialize()
        {
            // The key must match the object type name the contextual tab handler looks up.
            DrainageDesignContextualTabHandler.RegisterCallBack(
                "BelretecDbPond",
                AddPondPannels);
        }

        /// <summary>
        /// Adds the panels into the ribbon tab. A conceptual pond has no contour geometry, so it
        /// gets no Edit Geometry panel; the handler rebuilds the panels when the flag changes.
        /// </summary>
        private static void AddPondPannels(RibbonTab ribTab, bool? isConceptual)
        {
            // Each builder appends to ribTab.Panels, so the call order here sets the order in
            // which the panels are added to the tab.
            RibbonHelper.AddGeneralToolsPanel(ribTab);
            AddPondPropertiesPanel(ribTab);
            // Both false and null add the panel, and only an explicit true skips it, so a pond
            // whose conceptual state is null still gets Edit Geometry.
            if (isConceptual != true)
            {
                AddPondEditGeometryPanel(ribTab);
            }
            AddLaunchPadPanel(ribTab);
            // Analyze is added last, after Launch Pad, whether or not Edit Geometry was added.
            RibbonHelper.AddAnalyzePanel(ribTab);
        }

        /// <summary>
        /// Create the Pond Modify panel
        /// </summary>
        private static void AddPondPropertiesPanel(RibbonTab ribTab)
        {
            // Each panel pairs a RibbonPanelSource, which holds the title, Id, Tag and items, with
            // a RibbonPanel that shows that source.
            RibbonPanelSource ribPanelSource = new RibbonPanelSource();
            ribPanelSource.Title = Resources.Resources.DD_RIBBON_PANEL_MODIFY;
            ribPanelSource.Id = "ID_DD_RIBBON_PANEL_MODIFY_POND";
            // The Tag takes a value from DrainageDesignContextualTabHandler for read-only objects.
            // This panel gets HandleVisibleSomeButtonsForReadOnlyObject, Edit Geometry gets
            // DisableForReadOnlyObject, and Launch Pad sets no Tag at all.
            ribPanelSource.Tag = DrainageDesignContextualTabHandler.HandleVisibleSomeButtonsForReadOnlyObject;
            RibbonPanel ribPanel = new RibbonPanel();
            ribPanel.Source = ribPanelSource;
            ribTab.Panels.Add(ribPanel);

            // create pond properties split button
            RibbonSplitButton pondPropertiesSplitButton =
                RibbonHelper.CreateRibbonSplitButton(
                    Resources.Resources.DD_PANEL_BTN_POND_PROPERTIES_SPLIT,
                    @"Images[POND_PROPERTIES_MENU_16]",
                    @"Images[POND_PROPERTIES_MENU_32]",
                    Resources.Resources.DD_PANEL_BTN_POND_PROPERTIES_DISPLAYTEXT,
                    Resources.Resources.DD_PANEL_BTN_POND_PROPERTIES_TOOLTIP,
                    Orientation.Vertical,
                    RibbonItemSize.Large,
                    true,
                    Resources.Resources.DD_PANEL_BTN_POND_PROPERTIES_TOOLTIP_EXPANDED,
                    true,
                    "IDH_BELRETEC_IDDA_DIALOG_BOX_POND_PROP_INFO");

            // edit pond properties
            RibbonButton ribBtn_EditPondProperties =
                RibbonHelper.CreateRibbonBtn(
                    "ID_DD_Pond_Property",
                    Resources.Resources.DD_PANEL_BTN_POND_PROPERTIES_DISPLAYTEXT,
                    @"Images[POND_PROPERTIES_MENU_16]",
                    @"Images[POND_PROPERTIES_MENU_32]",
                    Resources.Resources.DD_PANEL_BTN_POND_PROPERTIES_DISPLAYTEXT,
                    Resources.Resources.DD_PANEL_BTN_POND_PROPERTIES_TOOLTIP,
                    "BelretecEditPondProperties",
                    Resources.Resources.DD_PANEL_BTN_POND_PROPERTIES_CMDPARAM,
                    "IDH_BELRETEC_IDDA_DIALOG_BOX_POND_PROP_INFO",
                    Orientation.Vertical,
                    RibbonItemSize.Standard,
                    false,
                    Resources.Resources.DD_PANEL_BTN_POND_PROPERTIES_TOOLTIP_EXPANDED);

            // edit pond style
            RibbonButton ribBtn_Style =
                RibbonHelper.CreateRibbonBtn(
                    "ID_DD_Pond_Style",
                    Resources.Resources.DD_PANEL_BTN_POND_STYLE_DISPLAYTEXT,
                    @"Images[POND_STYLE_16]",
                    @"Images[POND_STYLE_32]",
                    Resources.Resources.DD_PANEL_BTN_POND_STYLE_DISPLAYTEXT,
                    Resources.Resources.DD_PANEL_BTN_POND_STYLE_TOOLTIP,
                    "BelretecEditPondStyle",
                    Resources.Resources.DD_PANEL_BTN_POND_STYLE_CMDPARAM,
                    "IDH_BELRETEC_IDDA_EDIT_POND_STYLE",
                    Orientation.Vertical,
                    RibbonItemSize.Standard,
                    false,
                    Resources.Resources.DD_PANEL_BTN_POND_STYLE_TOOLTIP_EXPANDED);

            // The split button's face runs the same command as its first item.
            pondPropertiesSplitButton.Items.Add(ribBtn_EditPondProperties);
            // These values are copied after CreateRibbonBtn has built ribBtn_EditPondProperties,
            // so the face gets whatever handler and parameter that call assigned; changing the
            // first item's command changes the face as well.
            pondPropertiesSplitButton.CommandHandler = ribBtn_EditPondProperties.CommandHandler;
            pondPropertiesSplitButton.CommandParameter = ribBtn_EditPondProperties.CommandParameter;
            // Style goes second in the split button's list, after the properties item.
            pondPropertiesSplitButton.Items.Add(ribBtn_Style);
            // The split button is added before the data-reference buttons, so it is the first item
            // in the panel.
            ribPanelSource.Items.Add(pondPropertiesSplitButton);
            // The data-reference buttons the tab handler shows or hides for reference objects.
            RibbonDRefHelper.AddDrefButtonsToPanel(ribPanelSource);
        }

        /// <summary>
        /// Create the Edit Geometry panel; its buttons are disabled for reference objects.
        /// </summary>
        private static void AddPondEditGeometryPanel(RibbonTab ribTab)
        {
            RibbonPanelSource ribPanelSource = new RibbonPanelSource();
            ribPanelSource.Title = Resources.Resources.DD_RIBBON_PANEL_EDIT_GEOMETRY;
            ribPanelSource.Id = DrainageDesignContextualTabHandler.ID_RibbonPanelEditGeometry;
            ribPanelSource.Tag = DrainageDesignContextualTabHandler.DisableForReadOnlyObject;
            RibbonPanel ribPanel = new RibbonPanel();
            ribPanel.Source = ribPanelSource;
            ribTab.Panels.Add(ribPanel);

            // First row, three buttons. AddButtonRow puts a break before every button but the
            // first, giving add contour, break, delete contour, break, add side slope: five items
            // in one row panel.
            AddButtonRow(ribPanelSource,
                CreateGeometryButton("ID_DD_AddPondContour", "ADD_POND_CONTOUR", "BelretecPondAddContourCmd",
                    Resources.Resources.DD_PANEL_BTN_ADD_POND_CONTOUR_NAME,
                    Resources.Resources.DD_PANEL_BTN_ADD_POND_CONTOUR_DISPLAYTEXT,
                    Resources.Resources.DD_PANEL_BTN_ADD_POND_CONTOUR_TOOLTIP,
                    Resources.Resources.DD_PANEL_BTN_ADD_POND_CONTOUR_CMDPARAM,
                    Resources.Resources.DD_PANEL_BTN_ADD_POND_CONTOUR_TOOLTIP_EXPANDED),
                CreateGeometryButton("ID_DD_DeletePondContour", "DELETE_CONTOUR", "BelretecPondRemoveContourCmd",
                    Resources.Resources.DD_PANEL_BTN_DELETE_CONTOUR_NAME,
                    Resources.Resources.DD_PANEL_BTN_DELETE_CONTOUR_DISPLAYTEXT,
                    Resources.Resources.DD_PANEL_BTN_DELETE_CONTOUR_TOOLTIP,
                    Resources.Resources.DD_PANEL_BTN_DELETE_CONTOUR_CMDPARAM,
                    Resources.Resources.DD_PANEL_BTN_DELETE_CONTOUR_TOOLTIP_EXPANDED),
                CreateGeometryButton("ID_DD_AddPondSideSlope", "ADD_SIDE_SLOPE", "BelretecPondAddSideSlopeCmd",
                    Resources.Resources.DD_PANEL_BTN_ADD_SIDE_SLOPE_NAME,
                    Resources.Resources.DD_PANEL_BTN_ADD_SIDE_SLOPE_DISPLAYTEXT,
                    Resources.Resources.DD_PANEL_BTN_ADD_SIDE_SLOPE_TOOLTIP,
                    Resources.Resources.DD_PANEL_BTN_ADD_SIDE_SLOPE_CMDPARAM,
                    Resources.Resources.DD_PANEL_BTN_ADD_SIDE_SLOPE_TOOLTIP_EXPANDED));

            // Second row, fillet and quick edit: three items with one break between them.
            AddButtonRow(ribPanelSource,
                CreateGeometryButton("ID_DD_FilletPond", "FILLET_POND", "BelretecPondFilletCmd",
                    Resources.Resources.DD_PANEL_BTN_FILLET_POND_NAME,
                    Resources.Resources.DD_PANEL_BTN_FILLET_POND_DISPLAYTEXT,
                    Resources.Resources.DD_PANEL_BTN_FILLET_POND_TOOLTIP,
                    Resources.Resources.DD_PANEL_BTN_FILLET_POND_CMDPARAM,
                    Resources.Resources.DD_PANEL_BTN_FILLET_POND_TOOLTIP_EXPANDED),
                CreateGeometryButton("ID_DD_QuickEditPond", "QUICK_EDIT_POND", "BelretecPondQuickEditCmd",
                    Resources.Resources.DD_PANEL_BTN_QUICK_EDIT_POND_NAME,
                    Resources.Resources.DD_PANEL_BTN_QUICK_EDIT_POND_DISPLAYTEXT,
                    Resources.Resources.DD_PANEL_BTN_QUICK_EDIT_POND_TOOLTIP,
                    Resources.Resources.DD_PANEL_BTN_QUICK_EDIT_POND_CMDPARAM,
                    Resources.Resources.DD_PANEL_BTN_QUICK_EDIT_POND_TOOLTIP_EXPANDED));

            // Third row, redefine from surface and feature lines. Each button's help topic is
            // built from its image key, for example IDH_BELRETEC_SWC_REDEFINE_POND_FROM_SURFACE.
            AddButtonRow(ribPanelSource,
                CreateGeometryButton("ID_DD_RedefinePondFromSurface", "REDEFINE_POND_FROM_SURFACE", "BelretecConvertImpPondToStdPondCmd",
                    Resources.Resources.DD_PANEL_BTN_REDEFINE_POND_FROM_SURFACE_NAME,
                    Resources.Resources.DD_PANEL_BTN_REDEFINE_POND_FROM_SURFACE_DISPLAY_TEXT,
                    Resources.Resources.DD_PANEL_BTN_REDEFINE_POND_FROM_SURFACE_TOOLTIP,
                    Resources.Resources.DD_PANEL_BTN_REDEFINE_POND_FROM_SURFACE_CMDPARAM,
                    Resources.Resources.DD_PANEL_BTN_REDEFINE_POND_FROM_SURFACE_TOOLTIP_EXPANDED),
                CreateGeometryButton("ID_DD_FeatureLinesFromPond", "FEATURE_LINES_FROM_POND", "BelretecPondCreateByPolylineCmd",
                    Resources.Resources.DD_PANEL_BTN_FEATURE_LINES_FROM_POND_NAME,
                    Resources.Resources.DD_PANEL_BTN_FEATURE_LINES_FROM_POND_DISPLAYTEXT,
                    Resources.Resources.DD_PANEL_BTN_FEATURE_LINES_FROM_POND_TOOLTIP,
                    Resources.Resources.DD_PANEL_BTN_FEATURE_LINES_FROM_POND_CMDPARAM,
                    Resources.Resources.DD_PANEL_BTN_FEATURE_LINES_FROM_POND_TOOLTIP_EXPANDED));
        }

        /// <summary>
        /// Create the Launch Pad panel with the Inquiry button
        /// </summary>
        private static void AddLaunchPadPanel(RibbonTab ribTab)
        {
            RibbonPanelSource ribPanelSource = new RibbonPanelSource();
            ribPanelSource.Title = Resources.Resources.DD_RIBBON_PANEL_LAUNCH_PAD;
            // This panel's Id comes from the handler's constant. Unlike the other two pond panels,
            // it sets no Tag.
            ribPanelSource.Id = DrainageDesignContextualTabHandler.ID_RibbonPanelLaunch;
            RibbonPanel ribPanel = new RibbonPanel();
            ribPanel.Source = ribPanelSource;
            ribTab.Panels.Add(ribPanel);

            // This is the only button in the panel: large and vertical, with its help topic given
            // directly rather than built from an image key.
            RibbonButton ribBtn_Inquiry =
                RibbonHelper.CreateRibbonBtn(
                    "ID_DD_Inquiry",
                    Resources.Resources.DD_PANEL_BTN_INQUIRY_DISPLAYTEXT,
                    @"Images[INQUIRY_16]",
                    @"Images[INQUIRY_32]",
                    Resources.Resources.DD_PANEL_BTN_INQUIRY_DISPLAYTEXT,
                    Resources.Resources.DD_PANEL_BTN_INQUIRY_TOOLTIP,
                    "BelretecDrainageInquiryCmd",
                    Resources.Resources.DD_PANEL_BTN_INQUIRY_CMDPARAM,
                    "IDH_BELRETEC_IDDA_INQUIRY",
                    Orientation.Vertical,
                    RibbonItemSize.Large,
                    false,
                    Resources.Resources.DD_PANEL_BTN_INQUIRY_TOOLTIP_EXPANDED);
            ribPanelSource.Items.Add(ribBtn_Inquiry);
        }

        /// <summary>
        /// A standard-size geometry button; its images are "Images[&lt;image&gt;_16]" and "_32".
        /// </summary>
        private static RibbonButton CreateGeometryButton(string id, string image, string command, string name,
            string displayText, string toolTip, string cmdParam, string toolTipExpanded)
        {
            // The argument order follows CreateRibbonBtn as called elsewhere in this class: id,
            // name, small and large images, display text, tooltip, command, parameter, help topic,
            // orientation, size, flag, expanded tooltip. For the image "FILLET_POND", this passes
            // Images[FILLET_POND_16], Images[FILLET_POND_32] and IDH_BELRETEC_SWC_FILLET_POND.
            return RibbonHelper.CreateRibbonBtn(
                    id,
                    name,
                    $"Images[{image}_16]",
                    $"Images[{image}_32]",
                    displayText,
                    toolTip,
                    command,
                    cmdParam,
                    "IDH_BELRETEC_SWC_" + image,
                    Orientation.Horizontal,
                    RibbonItemSize.Standard,
                    false,
                    toolTipExpanded);
        }

        /// <summary>
        /// Stacks the buttons in one row panel, a row break between each two.
        /// </summary>
        private static void AddButtonRow(RibbonPanelSource ribPanelSource, params RibbonButton[] buttons)
        {
            // Each call makes a new row panel, so each call adds one row group. With no buttons,
            // an empty row panel is still added.
            RibbonRowPanel rowPanel = new RibbonRowPanel();
            foreach (RibbonButton button in buttons)
            {
                // The count covers items already in the row. For the first button it is 0, so no
                // break comes first; each later button sees at least 1 and gets a break before it.
                if (rowPanel.Items.Count > 0)
                {
                    rowPanel.Items.Add(new RibbonRowBreak());
                }
                rowPanel.Items.Add(button);
            }
            ribPanelSource.Items.Add(rowPanel);
        }
    }
}
