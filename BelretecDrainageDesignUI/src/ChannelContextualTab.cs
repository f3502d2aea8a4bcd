/*
 * Builds the contextual ribbon content for channel objects. Initialize registers AddChannelPannels
 * with the tab handler under the class name BelretecDbChannel. When exactly one object of that
 * class is selected, the handler creates or reuses the tab and calls AddChannelPannels to fill it
 * with a general tools panel, the channel modify panel and an analyze panel, in that order. The
 * modify panel holds a split button whose default action is the channel properties command and
 * whose second entry edits the channel style, followed by the data-reference buttons.
 */
using Autodesk.AutoCAD.Windows;
using System.Windows.Controls;
using Autodesk.Civil.BelretecDrainageDesignUI.Resources;
using Autodesk.Windows;

namespace Autodesk.Civil.BelretecDrainageDesignUI
{
    public static class ChannelContextualTab
    {

        public static void Initialize()
        {
            // The key must equal the selected object's runtime class name, because the handler
            // looks callbacks up by ObjectId.ObjectClass.Name. A second registration under the
            // same key is ignored.
            DrainageDesignContextualTabHandler.RegisterCallBack("BelretecDbChannel", AddChannelPannels);
        }


        /// <summary>
        /// Called whenever the handler builds the tab, either new or with its panels just cleared,
        /// so panels are never appended twice. isConceptual is not read here; the handler passes
        /// null for anything but a pond.
        /// </summary>
        private static void AddChannelPannels(RibbonTab ribTab, bool? isConceptual)
        {
            RibbonHelper.AddGeneralToolsPanel(ribTab);
            AddChannelPropertiesPanel(ribTab);
            RibbonHelper.AddAnalyzePanel(ribTab);
        }


        private static void AddChannelPropertiesPanel(RibbonTab ribTab)
        {
            // DisplayContextualTab reads this Tag. For reference objects it shows the
            // data-reference buttons and hides the data-shortcut button, and the reverse for other
            // objects. It enables promotion only for references, and it hides the panel when no
            // top-level or row button is left visible.
            var pannelSrc = new RibbonPanelSource()
            {
                Title = Autodesk.Civil.BelretecDrainageDesignUI.Resources.Resources.DD_RIBBON_PANEL_MODIFY,
                Id = "ID_DD_RIBBON_PANEL_MODIFY_CHANNEL",
                Tag = DrainageDesignContextualTabHandler.HandleVisibleSomeButtonsForReadOnlyObject,
            };
            var panel = new RibbonPanel { Source = pannelSrc };
            ribTab.Panels.Add(panel);

            // Large split button; its drop-down receives the two standard-size buttons created
            // below.
            var channelPropertiesButton = RibbonHelper.CreateRibbonSplitButton(
                Autodesk.Civil.BelretecDrainageDesignUI.Resources.Resources.DD_PANEL_BTN_CHANNEL_PROPERTIES_DISPLAYTEXT,
                "Images[CHANNEL_PROPERTIES_MENU_16]",
                "Images[CHANNEL_PROPERTIES_MENU_32]",
                Autodesk.Civil.BelretecDrainageDesignUI.Resources.Resources.DD_PANEL_BTN_CHANNEL_PROPERTIES_DISPLAYTEXT,
                Autodesk.Civil.BelretecDrainageDesignUI.Resources.Resources.DD_PANEL_BTN_CHANNEL_PROPERTIES_TOOLTIP,
                Orientation.Vertical,
                RibbonItemSize.Large,
                true,
                Autodesk.Civil.BelretecDrainageDesignUI.Resources.Resources.DD_PANEL_BTN_CHANNEL_PROPERTIES_TOOLTIP_EXPANDED,
                true,
                "IDH_BELRETEC_IDDA_DIALOG_BOX_CHANNEL_PROP_INFO");

            var channelPropertyButton = RibbonHelper.CreateRibbonBtn("ID_DD_UGS_Property", 
                Autodesk.Civil.BelretecDrainageDesignUI.Resources.Resources.DD_PANEL_BTN_CHANNEL_PROPERTIES_DISPLAYTEXT,
                "Images[CHANNEL_PROPERTIES_MENU_16]",
                "Images[CHANNEL_PROPERTIES_MENU_32]",
                Autodesk.Civil.BelretecDrainageDesignUI.Resources.Resources.DD_PANEL_BTN_CHANNEL_PROPERTIES_DISPLAYTEXT,
                Autodesk.Civil.BelretecDrainageDesignUI.Resources.Resources.DD_PANEL_BTN_CHANNEL_PROPERTIES_TOOLTIP,
                "BelretecEditChannelProperties",
                Autodesk.Civil.BelretecDrainageDesignUI.Resources.Resources.DD_PANEL_BTN_CHANNEL_PROPERTIES_CMDPARAM,
                "IDH_BELRETEC_IDDA_DIALOG_BOX_CHANNEL_PROP_INFO",
                Orientation.Vertical,
                RibbonItemSize.Standard,
                false,
                Autodesk.Civil.BelretecDrainageDesignUI.Resources.Resources.DD_PANEL_BTN_CHANNEL_PROPERTIES_TOOLTIP_EXPANDED);

            var channelStyleButton = RibbonHelper.CreateRibbonBtn("ID_DD_UGS_Style",
                Autodesk.Civil.BelretecDrainageDesignUI.Resources.Resources.DD_PANEL_BTN_CHANNEL_STYLE_DISPLAYTEXT,
                "Images[CHANNEL_STYLE_16]",
                "Images[CHANNEL_STYLE_32]",
                Autodesk.Civil.BelretecDrainageDesignUI.Resources.Resources.DD_PANEL_BTN_CHANNEL_STYLE_DISPLAYTEXT,
                Autodesk.Civil.BelretecDrainageDesignUI.Resources.Resources.DD_PANEL_BTN_CHANNEL_STYLE_TOOLTIP,
                "BelretecEditChannelStyle",
                Autodesk.Civil.BelretecDrainageDesignUI.Resources.Resources.DD_PANEL_BTN_CHANNEL_STYLE_CMDPARAM,
                "IDH_BELRETEC_IDDA_EDIT_CHANNEL_STYLE",
                Orientation.Vertical,
                RibbonItemSize.Standard,
                false,
                Autodesk.Civil.BelretecDrainageDesignUI.Resources.Resources.DD_PANEL_BTN_CHANNEL_STYLE_TOOLTIP_EXPANDED);

            channelPropertiesButton.Items.Add(channelPropertyButton);
            // Copying the properties entry's handler and parameter makes a click on the split
            // button itself run the same command as its first entry. This must come after
            // channelPropertyButton is created, since its values are read here.
            channelPropertiesButton.CommandHandler = channelPropertyButton.CommandHandler;
            channelPropertiesButton.CommandParameter = channelPropertyButton.CommandParameter;
            channelPropertiesButton.Items.Add(channelStyleButton);

            // Adding the split button before the data-reference buttons makes it the first item of
            // the panel source.
            pannelSrc.Items.Add(channelPropertiesButton);
            // The data-reference buttons the tab handler shows or hides for reference objects.
            RibbonDRefHelper.AddDrefButtonsToPanel(pannelSrc);
        }
    }
}
