/*
 * Adds a row panel of drainage design split buttons (ponds, underground storage, channels) to the
 * Create Design panel of the Civil 3D Home ribbon tab. Initialize subscribes to palette set
 * creation and also runs that handler at once if the palette set already exists. The creation
 * handler hooks workspace load and unload and, when a ribbon control is present, hooks Activated
 * on every tab. Whenever the Home tab is activated, or is already active when hooked,
 * OnTabActivated finds the Create Design panel and inserts the row panel, which is looked up by id
 * so it is added only once. Uninitialize detaches the palette set and tab handlers.
 */
using Autodesk.AutoCAD.Ribbon;
using Autodesk.AutoCAD.Runtime;
using Autodesk.Windows;
using System;
using System.Linq;
using Autodesk.Civil.BelretecDrainageDesignUI.Resources;
using Orientation = System.Windows.Controls.Orientation;

namespace Autodesk.Civil.BelretecDrainageDesignUI
{
    /// <summary>
    /// Holds no instance state; the only shared state is the event subscriptions made on the ribbon
    /// palette set and its tabs, so Initialize and Uninitialize are expected to be called as a
    /// pair.
    /// </summary>
    public static class Ribbon
    {
        /// <summary>
        /// Matched with EndsWith rather than equality because a tab id carries a prefix before this
        /// id.
        /// </summary>
        private const string HomeTabID = "ID_Civil3DHome";
        /// <summary>
        /// Passed to RibbonTab.FindPanel to locate the panel that receives the drainage row panel.
        /// </summary>
        private const string CreateDesignPanelID = "ID_PanelCivil3DHomeCreateDesign";

        /// <summary>
        /// Subscribes before checking the current palette set, so the tab hookup happens whether
        /// the palette set is created after this call or already exists when it runs.
        /// </summary>
        public static void Initialize()
        {
            RibbonServices.RibbonPaletteSetCreated += RibbonPaletteSet_Created;
            var ribbonPaletteSet = RibbonServices.RibbonPaletteSet;
            if (ribbonPaletteSet != null)
            {
                // The handler ignores its arguments and reads RibbonServices.RibbonPaletteSet
                // again, so an empty EventArgs is enough here.
                RibbonPaletteSet_Created(ribbonPaletteSet, new EventArgs());
            }
        }

        /// <summary>
        /// Detaches the palette set creation handler, the workspace handlers and the tab handlers.
        /// </summary>
        public static void Uninitialize()
        {
            RibbonServices.RibbonPaletteSetCreated -= RibbonPaletteSet_Created;
            RibbonPaletteSet ribbonPaletteSet = RibbonServices.RibbonPaletteSet;
            if (ribbonPaletteSet != null)
            {
                // Removing a delegate that was never added is a no-op for .NET events, so these
                // lines are harmless if the palette set never raised its events.
                ribbonPaletteSet.WorkspaceLoaded -= RibbonPaletteSet_Loaded;
                ribbonPaletteSet.WorkspaceUnloading -= RibbonPaletteSet_Unloading;
                // RibbonPaletteSet_Unloading reads RibbonControl.Tabs without a null check, so it
                // is only called when the control exists.
                if (ribbonPaletteSet.RibbonControl != null)
                {
                    // The palette set is passed as the sender because the handler casts the sender
                    // to find the tabs to unhook.
                    RibbonPaletteSet_Unloading(ribbonPaletteSet, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Handles both the real creation event and the direct call from Initialize; it works from
        /// RibbonServices.RibbonPaletteSet rather than from its arguments.
        /// </summary>
        private static void RibbonPaletteSet_Created(object sender, EventArgs e)
        {
            RibbonPaletteSet ribbonPaletteSet = RibbonServices.RibbonPaletteSet;
            if (ribbonPaletteSet != null)
            {
                // Without a ribbon control there are no tabs yet; the WorkspaceLoaded handler
                // added below hooks them once a workspace loads.
                if (ribbonPaletteSet.RibbonControl != null)
                {
                    OnRibbonPaletteSetLoaded(RibbonServices.RibbonPaletteSet);
                }
                ribbonPaletteSet.WorkspaceLoaded += RibbonPaletteSet_Loaded;
                ribbonPaletteSet.WorkspaceUnloading += RibbonPaletteSet_Unloading;
            }
        }

        /// <summary>
        /// Runs on each workspace load and rehooks the tabs of the newly loaded ribbon; any sender
        /// that is not a palette set is ignored.
        /// </summary>
        private static void RibbonPaletteSet_Loaded(object sender, EventArgs e)
        {
            RibbonPaletteSet ribbonPaletteSet = sender as RibbonPaletteSet;
            if (ribbonPaletteSet != null)
            {
                OnRibbonPaletteSetLoaded(ribbonPaletteSet);
            }
        }

        /// <summary>
        /// Unhooks Tab_Activated from every tab so that no handlers remain on tabs of a workspace
        /// that is going away.
        /// </summary>
        private static void RibbonPaletteSet_Unloading(object sender, EventArgs e)
        {
            RibbonPaletteSet ribbonPaletteSet = sender as RibbonPaletteSet;
            if (ribbonPaletteSet != null)
            {
                foreach (var tab in ribbonPaletteSet.RibbonControl.Tabs)
                {
                    tab.Activated -= Tab_Activated;
                }
            }
        }

        /// <summary>
        /// Forwards only RibbonTab senders; anything else is ignored.
        /// </summary>
        private static void Tab_Activated(object sender, EventArgs e)
        {
            RibbonTab tab = sender as RibbonTab;
            if (tab != null)
            {
                OnTabActivated(tab);
            }
        }

        /// <summary>
        /// Hooks Activated on each non-null tab; a tab that is already active is handled right away
        /// instead of waiting for a later activation.
        /// </summary>
        private static void OnRibbonPaletteSetLoaded(RibbonPaletteSet ribbon)
        {
            foreach (RibbonTab tab in ribbon.RibbonControl.Tabs)
            {
                if (tab != null)
                {
                    tab.Activated += Tab_Activated;
                    if (tab.IsActive)
                    {
                        OnTabActivated(tab);
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing for tabs other than the Home tab, or when the Home tab has no Create Design
        /// panel.
        /// </summary>
        private static void OnTabActivated(RibbonTab tab)
        {
            if (tab == null) return;

            // Check if the current tab is the Civil3d Home tab
            if (tab.Id.EndsWith(HomeTabID)) // <TabType>.<TabID>"
            {
                // Find the Create Design Panel from Civil3d Home tab
                RibbonPanel createDesignPanel = tab.FindPanel(CreateDesignPanelID); // <TabType>.<TabID>.<PanelID>
                if (createDesignPanel != null)
                {
                    AddDrainagePanelsToCreateDesignPanel(createDesignPanel);
                }
            }
        }


        /// <summary>
        /// Because the tab handler fires on every activation of the Home tab, the lookup by the row
        /// panel's id keeps this from adding a second copy; when the row panel is found the method
        /// returns without changes.
        /// </summary>
        private static void AddDrainagePanelsToCreateDesignPanel(RibbonPanel createDesignPanel)
        {
            RibbonRowPanel rowPanel = createDesignPanel.Source.Items.
                                      FirstOrDefault(i => i.Id == "drainageDesignSubPanelID") 
                                      as RibbonRowPanel;
            if (rowPanel == null)
            {
                // This id must match the one searched for above, or a new row panel would be added
                // on each activation.
                rowPanel = new RibbonRowPanel() { Id = "drainageDesignSubPanelID" };

                RibbonSplitButton ribBtnPonds = AddPondButtons();
                RibbonSplitButton ribBtnUnderGrndStorage = AddUndergroundStorageButtons();
                // Channel Split Drop down commands
                RibbonSplitButton ribBtnChannels = AddChannelButtons();
                // Split buttons are stacked in this order, ponds on top and channels at the
                // bottom.
                AddSplitButtonsToPanel(rowPanel, ribBtnPonds, ribBtnUnderGrndStorage, ribBtnChannels);

                createDesignPanel.Source.Items.Add(rowPanel);
                // The row panel is appended and then moved from the last index to index 3, making
                // it the fourth item. Example: with six items present, Add makes seven, and
                // Move(6, 3) puts the row panel at index 3 and shifts the former items 3 to 5 up
                // to 4 to 6. Index 3 is only in range if the panel source held at least three
                // items before the add.
                createDesignPanel.Source.Items.Move(createDesignPanel.Source.Items.Count-1, 3);
            }
        }
        /// <summary>
        /// Builds the pond split button and its three drop-down commands: create pond, pond from
        /// object and pond from surface. Unlike the other two split buttons, it also passes three
        /// further arguments to CreateRibbonSplitButton, ending with a help id.
        /// </summary>
        private static RibbonSplitButton AddPondButtons()
        {
            RibbonSplitButton rbnSpBtnPonds = RibbonHelper.CreateRibbonSplitButton(
                                                             Resources.Resources.DD_POND_SPLIT_DISPLAY_TEXT,
                                                             "Images[POND_CREATION_16]",
                                                             "Images[POND_CREATION_32]",
                                                             Resources.Resources.DD_POND_SPLIT_BUTTON_DISPLAY_TEXT,
                                                             Resources.Resources.DD_POND_SPLIT_BUTTON_TOOLTIP,
                                                             Orientation.Horizontal, RibbonItemSize.Standard,
                                                             false, null, true, "IDH_BELRETEC_IDDA_PONDS");
            RibbonButton rbnBtnCreatePond = RibbonHelper.CreateRibbonBtn(
                                                            "DD_POND_BUTTON_ID",
                                                             Resources.Resources.DD_CREATE_POND_TITLE,
                                                             "Images[CREATE_POND_16]",
                                                             "Images[CREATE_POND_32]",
                                                             Resources.Resources.DD_CREATE_POND_TITLE,
                                                             Resources.Resources.DD_CREATE_POND_TOOLTIP,
                                                             "BelretecCreatePond",
                                                             Resources.Resources.DD_POND_BUTTON_COMMAND,
                                                             "IDH_BELRETEC_SWC_CREATE_POND");
            RibbonButton rbnBtnPondFromObject = RibbonHelper.CreateRibbonBtn(
                                                             "DD_POND_FROM_OBJECT_BUTTON_ID",
                                                             Resources.Resources.DD_CREATE_POND_FROM_OBJECT_TITLE,
                                                             "Images[CREATE_POND_FROM_OBJECT_16]",
                                                             "Images[CREATE_POND_FROM_OBJECT_32]",
                                                             Resources.Resources.DD_CREATE_POND_FROM_OBJECT_TITLE,
                                                             Resources.Resources.DD_POND_BUTTON_FROM_OBJECT_TOOLTIP,
                                                             "BelretecCreatePondFromObject",
                                                             Resources.Resources.DD_POND_BUTTON_FROM_OBJECT_COMMAND,
                                                             "IDH_BELRETEC_SWC_CREATE_POND_FROM_OBJECT");

            RibbonButton rbnBtnPondFromSurface = RibbonHelper.CreateRibbonBtn(
                                                             "DD_POND_FROM_SURFACE_BUTTON_ID",
                                                             Resources.Resources.DD_CREATE_POND_FROM_SURFACE_TITLE,
                                                             "Images[CREATE_POND_FROM_SURFACE_16]",
                                                             "Images[CREATE_POND_FROM_SURFACE_32]",
                                                             Resources.Resources.DD_CREATE_POND_FROM_SURFACE_TITLE,
                                                             Resources.Resources.DD_POND_BUTTON_FROM_SURFACE_TOOLTIP,
                                                             "BelretecCreatePondFromSurface",
                                                             Resources.Resources.DD_POND_BUTTON_FROM_SURFACE_COMMAND,
                                                             "IDH_BELRETEC_SWC_CREATE_POND_FROM_SURFACE");

            // The order of these Add calls is the order of the commands in the drop-down list.
            rbnSpBtnPonds.Items.Add(rbnBtnCreatePond);
            rbnSpBtnPonds.Items.Add(rbnBtnPondFromObject);
            rbnSpBtnPonds.Items.Add(rbnBtnPondFromSurface);

            return rbnSpBtnPonds;
        }

        /// <summary>
        /// Builds the underground storage split button with two commands, create and create from
        /// object; both reuse the split button's own 16 and 32 pixel images.
        /// </summary>
        private static RibbonSplitButton AddUndergroundStorageButtons()
        {
            // Underground Storage Split Drop down commands
            RibbonSplitButton rbnSpBtnUnderGrndStorages = RibbonHelper.CreateRibbonSplitButton(
                                                                       Resources.Resources.DD_UNDERGROUND_STORAGE_SPLIT_DISPLAY_TEXT,
                                                                       "Images[UNDERGROUND_STORAGE_16]",
                                                                       "Images[UNDERGROUND_STORAGE_32]",
                                                                       Resources.Resources.DD_UNDERGROUND_STORAGE_SPLIT_BUTTON_DISPLAY_TEXT,
                                                                       Resources.Resources.DD_UNDERGROUND_STORAGE_SPLIT_BUTTON_TOOLTIP,
                                                                       Orientation.Horizontal, RibbonItemSize.Standard,
                                                                       false);
            RibbonButton rbnBtnUnderGrndStorage = RibbonHelper.CreateRibbonBtn(
                                                               "DD_UNDERGROUND_STORAGE_BUTTON_ID",
                                                               Resources.Resources.DD_CREATE_UNDERGROUND_STORAGE_TITLE,
                                                               "Images[UNDERGROUND_STORAGE_16]",
                                                               "Images[UNDERGROUND_STORAGE_32]",
                                                               Resources.Resources.DD_CREATE_UNDERGROUND_STORAGE_TITLE,
                                                               Resources.Resources.DD_CREATE_UNDERGROUND_STORAGE_TOOLTIP,
                                                               "BelretecCreateUGS",
                                                               Resources.Resources.DD_UNDERGROUND_STORAGE_BUTTON_COMMAND,
                                                               "IDH_BELRETEC_SWC_CREATE_UNDER_STORAGE");

            RibbonButton rbnBtnUnderGrndStorageFrmObject = RibbonHelper.CreateRibbonBtn(
                                                                       "DD_UNDERGROUND_STORAGE_FROM_OBJ_BUTTON_ID",
                                                                       Resources.Resources.DD_CREATE_UNDERGROUND_STORAGE_FROM_OBJECT_TITLE,
                                                                       "Images[UNDERGROUND_STORAGE_16]",
                                                                       "Images[UNDERGROUND_STORAGE_32]",
                                                                       Resources.Resources.DD_CREATE_UNDERGROUND_STORAGE_FROM_OBJECT_TITLE,
                                                                       Resources.Resources.DD_CREATE_UNDERGROUND_STORAGE_FROM_OBJECT_TOOLTIP,
                                                                       "BelretecCreateUGSFromObj",
                                                                       Resources.Resources.DD_UNDERGROUND_STORAGE_FROM_OBJ_BUTTON_COMMAND,
                                                                       "IDH_BELRETEC_SWC_CREATE_UNDER_STORAGE_FROM_OBJECT");

            rbnSpBtnUnderGrndStorages.Items.Add(rbnBtnUnderGrndStorage);
            rbnSpBtnUnderGrndStorages.Items.Add(rbnBtnUnderGrndStorageFrmObject);
            return rbnSpBtnUnderGrndStorages;
        }

        /// <summary>
        /// Builds the channel split button, which holds a single create channel command.
        /// </summary>
        private static RibbonSplitButton AddChannelButtons()
        {
            // Channel Split Drop down commands
            RibbonSplitButton rbnSpBtnChannels = RibbonHelper.CreateRibbonSplitButton(
                                                              Resources.Resources.DD_CHANNEL_SPLIT_DISPLAY_TEXT,
                                                              "Images[CHANNEL_16]",
                                                              "Images[CHANNEL_32]",
                                                              Resources.Resources.DD_CHANNEL_SPLIT_BUTTON_DISPLAY_TEXT,
                                                              Resources.Resources.DD_CHANNEL_SPLIT_BUTTON_TOOLTIP,
                                                              Orientation.Horizontal, RibbonItemSize.Standard,
                                                              false);


            RibbonButton rbnBtnCreateChannel = RibbonHelper.CreateRibbonBtn(
                                                              "ID_createChannelButton",
                                                              Resources.Resources.DD_CREATE_CHANNEL_FROM_OBJECT_TITLE,
                                                              "Images[CHANNEL_16]",
                                                              "Images[CHANNEL_32]",
                                                              Resources.Resources.DD_CREATE_CHANNEL_FROM_OBJECT_TITLE,
                                                              Resources.Resources.DD_CREATE_CHANNEL_FROM_OBJECT_TOOLTIP,
                                                              "BelretecCreateChannel",
                                                              Resources.Resources.DD_CHANNEL_BUTTON_COMMAND,
                                                              "IDH_BELRETEC_SWC_CREATE_CHANNEL");


            rbnSpBtnChannels.Items.Add(rbnBtnCreateChannel);
            return rbnSpBtnChannels;
        }

        /// <summary>
        /// Puts a row break after each split button so every button sits on its own row, then
        /// removes the trailing break. Example: three buttons give six items, and RemoveAt(5)
        /// leaves button, break, button, break, button.
        /// </summary>
        private static void AddSplitButtonsToPanel(RibbonRowPanel panel, params RibbonSplitButton[] splitButtons)
        {
            foreach (RibbonSplitButton button in splitButtons)
            {
                panel.Items.Add(button);
                panel.Items.Add(new RibbonRowBreak());
            }
            // Callers must pass at least one split button, because with none this index would be
            // -1.
            panel.Items.RemoveAt(panel.Items.Count - 1);
        }

    }
}
