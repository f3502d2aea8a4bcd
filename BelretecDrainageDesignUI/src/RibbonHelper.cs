using System;
using System.Windows;
using System.Windows.Data;
using System.Linq;
using System.Windows.Controls;
using System.Resources;
using Autodesk.Windows;
using System.IO;
using acApp = Autodesk.AutoCAD.ApplicationServices.Application;
using ResourceStrings = Autodesk.Civil.BelretecDrainageDesignUI.Resources.Resources;
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.Civil.BelretecDrainageDesignUI
{
    /// <summary>
    /// Static helpers that build the drainage design ribbon tab. Button images are bound to
    /// ObservableThemedImageSource.Instance by property path, so an icon is looked up through that
    /// path when the binding resolves and can follow the theme, rather than being loaded here.
    /// </summary>
    public static class RibbonHelper
    {

        /// <summary>
        /// Creates a ribbon split button
        /// </summary>
        /// <param name="displayText">Ribbon Button Display Text</param>
        /// <param name="smallImage">Image to be used in the small size size e.g. "Image[smallSplitButtonImage]"</param>
        /// <param name="largeImage">Image to be used in the medium/large size  e.g. "Image[largerImage]"</param>
        /// <param name="btnDisplayText">Tooltip Title Text</param>
        /// <param name="btnToolTip">Tooltip Content Text</param>
        /// <param name="btnOrientation">Orientation of the Ribbon Button</param>
        /// <param name="size">Size of the Ribbon Button</param>
        /// <param name="isSplit">Specify if the button will be part of a split item</param>
        /// <returns></returns>
        public static RibbonSplitButton CreateRibbonSplitButton(string displayText, string smallImage, string largeImage, string btnDisplayText, string btnToolTip, System.Windows.Controls.Orientation btnOrientation, RibbonItemSize size, bool isSplit)
        {
            // Shortest overload: an empty expanded tooltip, help turned off and an empty help
            // topic. Because the expanded text is string.Empty and not null, the tooltip is still
            // marked progressive.
            return CreateRibbonSplitButton(displayText, smallImage, largeImage, btnDisplayText, btnToolTip, btnOrientation, size, isSplit, string.Empty, false, string.Empty);
        }

        /// <summary>
        /// Creates a ribbon split button
        /// </summary>
        /// <param name="displayText">Ribbon Button Display Text</param>
        /// <param name="smallImage">Image to be used in the small size size e.g. "Image[smallSplitButtonImage]"</param>
        /// <param name="largeImage">Image to be used in the medium/large size  e.g. "Image[largerImage]"</param>
        /// <param name="btnDisplayText">Tooltip Title Text</param>
        /// <param name="btnToolTip">Tooltip Content Text</param>
        /// <param name="btnOrientation">Orientation of the Ribbon Button</param>
        /// <param name="size">Size of the Ribbon Button</param>
        /// <param name="isSplit">Specify if the button will be part of a split item</param>
        /// <param name="btnToolTipExpanded">Tooltip text for when the user hovers for long on this button</param>
        /// <returns></returns>
        public static RibbonSplitButton CreateRibbonSplitButton(string displayText, string smallImage, string largeImage, string btnDisplayText, string btnToolTip, System.Windows.Controls.Orientation btnOrientation, RibbonItemSize size, bool isSplit, string btnToolTipExpanded)
        {
            // Passes the expanded tooltip through and keeps help turned off with an empty help
            // topic.
            return CreateRibbonSplitButton(displayText, smallImage, largeImage, btnDisplayText, btnToolTip, btnOrientation, size, isSplit, btnToolTipExpanded, false, string.Empty);
        }

        /// <summary>
        ///  Creates a ribbon split button
        /// </summary>
        /// <param name="displayText">Ribbon Button Display Text</param>
        /// <param name="smallImage">Image to be used in the small size size e.g. "Image[smallSplitButtonImage]"</param>
        /// <param name="largeImage">Image to be used in the medium/large size  e.g. "Image[largerImage]"</param>
        /// <param name="btnDisplayText">Tooltip Title Text</param>
        /// <param name="btnToolTip">Tooltip Content Text</param>
        /// <param name="btnOrientation">Orientation of the Ribbon Button</param>
        /// <param name="size">Size of the Ribbon Button</param>
        /// <param name="isSplit">Specify if the button will be part of a split item</param>
        /// <param name="btnToolTipExpanded">Tooltip text for when the user hovers for long on this button</param>
        /// <param name="isHelpEnabled">Specify if the Help is enabled for this button</param>
        /// <returns></returns>
        public static RibbonSplitButton CreateRibbonSplitButton(string displayText, string smallImage, string largeImage, string btnDisplayText, string btnToolTip, System.Windows.Controls.Orientation btnOrientation, RibbonItemSize size, bool isSplit, string btnToolTipExpanded, bool isHelpEnabled)
        {
            // Passes the help flag through with an empty help topic.
            return CreateRibbonSplitButton(displayText, smallImage, largeImage, btnDisplayText, btnToolTip, btnOrientation, size, isSplit, btnToolTipExpanded, isHelpEnabled, string.Empty);
        }
        /// <summary>
        ///  Creates a ribbon split button
        /// </summary>
        /// <param name="displayText">Ribbon Button Display Text</param>
        /// <param name="smallImage">Image to be used in the small size size e.g. "Image[smallSplitButtonImage]"</param>
        /// <param name="largeImage">Image to be used in the medium/large size  e.g. "Image[largerImage]"</param>
        /// <param name="btnDisplayText">Tooltip Title Text</param>
        /// <param name="btnToolTip">Tooltip Content Text</param>
        /// <param name="btnOrientation">Orientation of the Ribbon Button</param>
        /// <param name="size">Size of the Ribbon Button</param>
        /// <param name="isSplit">Specify if the button will be part of a split item</param>
        /// <param name="btnToolTipExpanded">Tooltip text for when the user hovers for long on this button</param>
        /// <param name="isHelpEnabled">Specify if the Help is enabled for this button</param>
        /// <param name="helpTopic">The link to the help topic</param>
        /// <returns></returns>
        public static RibbonSplitButton CreateRibbonSplitButton(string displayText, string smallImage, string largeImage, string btnDisplayText, string btnToolTip, System.Windows.Controls.Orientation btnOrientation, RibbonItemSize size, bool isSplit, string btnToolTipExpanded, bool isHelpEnabled, string helpTopic)
        {
            // The split button gets no command handler and no Id, so clicks are left to the items
            // added to it later. ResizeStyle NoResize keeps it at the given size when the ribbon
            // shrinks.
            // create split button
            return new RibbonSplitButton
            {
                Text = displayText,
                Orientation = btnOrientation,
                Size = size,
                ShowText = true, //determines if button text is shown

                IsSplit = isSplit,
                IsSynchronizedWithCurrentItem = false,
                CommandHandler = null,
                ResizeStyle = RibbonItemResizeStyles.NoResize,

                ImageBinding = new Binding() { Source = ObservableThemedImageSource.Instance, Path = new PropertyPath(smallImage) },
                LargeImageBinding = new Binding() { Source = ObservableThemedImageSource.Instance, Path = new PropertyPath(largeImage) },
                IsToolTipEnabled = true,

                // Command Tool tips
                ToolTip = new RibbonToolTip
                {
                    Title = btnDisplayText,
                    Content = btnToolTip,
                    IsHelpEnabled = isHelpEnabled,
                    HelpTopic = helpTopic,
                    // Command tool tips can be progressive, meaning
                    // they have some basic content, and then, after
                    // a delay, show a more expanded content
                    IsProgressive = btnToolTipExpanded != null,
                    ExpandedContent = btnToolTipExpanded,
                }
            };
        }

        /// <summary>
        /// Creates Ribbon Button
        /// </summary>
        /// <param name="createID">Create an ID for the ribbon button using this variable</param>
        /// <param name="displayText">Ribbon Button Display Text</param>
        /// <param name="smallImage">Image to be used in the small size Binding path e.g. "Image[smallButtonImage]"</param>
        /// <param name="largeImage">Image to be used in the medium/large size Binding path e.g. "Image[largerImage]"</param>
        /// <param name="btnDisplayText">Tooltip Title Text</param>
        /// <param name="btnToolTip">Tooltip Content Text</param>
        /// <param name="btnGlobalCommandParam">Global Command Param if used instead of the command parameter</param>
        /// <param name="btnCommandParam">Command Param, if passing a command use _global modifier instead of the GlobalCommandParam</param>
        /// <param name="helpTopic">F1 Help Topic</param>
        /// <param name="btnOrientation">Orientation of the Ribbon Button</param>
        /// <param name="size">Size of the Ribbon Button</param>
        /// <returns></returns>
        public static RibbonButton CreateRibbonBtn(string createID, string displayText, string smallImage, string largeImage, string btnDisplayText, string btnToolTip, string btnGlobalCommandParam, string btnCommandParam, string helpTopic, System.Windows.Controls.Orientation btnOrientation, RibbonItemSize size, bool enableClearCMD, string btnToolTipExpanded = null)
        {
            // Id and UID both take createID, so two buttons built with the same createID share
            // both identifiers. The command run on click is CommandParameter, which is
            // btnGlobalCommandParam. btnCommandParam only fills the tooltip's Command field. Help
            // is always turned on here, whatever the caller wants.
            return new RibbonButton
            {
                Id = createID,
                UID = createID,

                Size = size,
                Orientation = btnOrientation,
                Text = displayText,
                CommandHandler = new RibbonCommandHandler(enableClearCMD),
                CommandParameter = btnGlobalCommandParam,
                ShowText = true, //determines if button text is shown
                ImageBinding = new Binding() { Source = ObservableThemedImageSource.Instance, Path = new PropertyPath(smallImage) },
                LargeImageBinding = new Binding() { Source = ObservableThemedImageSource.Instance, Path = new PropertyPath(largeImage) },
                IsToolTipEnabled = true,
                // Command Tool tips
                ToolTip = new RibbonToolTip
                {
                    Title = btnDisplayText,
                    Content = btnToolTip,
                    IsHelpEnabled = true,    // command help integration
                    Command = btnCommandParam,
                    HelpTopic = helpTopic,
                    // Command tool tips can be progressive, meaning
                    // they have some basic content, and then, after
                    // a delay, show a more expanded content
                    IsProgressive = btnToolTipExpanded != null,
                    ExpandedContent = btnToolTipExpanded,
                }
            };
            
        }
        /// <summary>
        /// Creates Ribbon Button AddCmdHandler is set by default to true
        /// </summary>
        /// <param name="createID">Create an ID for the ribbon button using this variable</param>
        /// <param name="displayText">Ribbon Button Display Text</param>
        /// <param name="smallImage">Image to be used in the small size Binding path e.g. "Image[smallButtonImage]"</param>
        /// <param name="largeImage">Image to be used in the medium/large size Binding path e.g. "Image[largerImage]"</param>
        /// <param name="btnDisplayText">Tooltip Title Text</param>
        /// <param name="btnToolTip">Tooltip Content Text</param>
        /// <param name="btnGlobalCommandParam">Global Command Param if used instead of the command parameter</param>
        /// <param name="btnCommandParam">Command Param, if passing a command use _global modifier instead of the GlobalCommandParam</param>
        /// <param name="helpTopic">F1 Help Topic</param>
        /// <param name="btnOrientation">Orientation of the Ribbon Button</param>
        /// <param name="size">Size of the Ribbon Button</param>
        /// <returns></returns>
        public static RibbonButton CreateRibbonBtn(string createID, string displayText, string smallImage, string largeImage, string btnDisplayText, string btnToolTip, string btnGlobalCommandParam, string btnCommandParam, string helpTopic, System.Windows.Controls.Orientation btnOrientation, RibbonItemSize size, string btnToolTipExpanded = null)
        {
            // Overload that always passes true for enableClearCMD to RibbonCommandHandler. Only
            // the 9-argument overload below reaches it; every other call in this file passes an
            // explicit false after size, so it binds to the other overload.
            return CreateRibbonBtn(createID, displayText, smallImage, largeImage, btnDisplayText, btnToolTip, btnGlobalCommandParam, btnCommandParam, helpTopic, btnOrientation, size, true, btnToolTipExpanded);
        }
        /// <summary>
        /// Creates a standard-size horizontal Ribbon Button, as the split buttons of the Create Design
        /// row hold them; AddCmdHandler is set to true
        /// </summary>
        public static RibbonButton CreateRibbonBtn(string createID, string displayText, string smallImage, string largeImage, string btnDisplayText, string btnToolTip, string btnGlobalCommandParam, string btnCommandParam, string helpTopic)
        {
            return CreateRibbonBtn(createID, displayText, smallImage, largeImage, btnDisplayText, btnToolTip, btnGlobalCommandParam, btnCommandParam, helpTopic, System.Windows.Controls.Orientation.Horizontal, RibbonItemSize.Standard);
        }
        /// <summary>
        /// Create Analyze Panel
        /// </summary>
        /// <param name="ribTab"></param>
        public static void AddAnalyzePanel(Autodesk.Windows.RibbonTab ribTab)
        {
            //create analyze panel for ribbon
            RibbonPanelSource panelAnalyze = new RibbonPanelSource();
            panelAnalyze.Title = ResourceStrings.DD_RIBBON_PANEL_ANALYZE;
            // The Id and the Tag set below tie this panel to DrainageDesignContextualTabHandler,
            // which can then find it and act on the DisableForReadOnlyObject setting.
            panelAnalyze.Id = DrainageDesignContextualTabHandler.ID_RibbonPanelAnalyze;
            RibbonPanel ribAnalyzePanel = new RibbonPanel();
            ribAnalyzePanel.Source = panelAnalyze;

            //add analyze panel to ribTab
            ribTab.Panels.Add(ribAnalyzePanel);

            //add panel analyze drainage system button
            RibbonButton ribPanelBtnAnalyzeDS = CreateRibbonBtn(
                                               "PondPropertyID",
                                               ResourceStrings.DD_PANEL_BTN_ANALYZE_DRAINAGE_SYSTEM_NAME,   //Ribbon Button Name
                                               "Images[DRAINAGE_ANALYSIS_16]",                           //SImage
                                               "Images[DRAINAGE_ANALYSIS_32]",                           //LImage
                                               ResourceStrings.DD_PANEL_BTN_ANALYZE_DRAINAGE_SYSTEM_DISPLAYTEXT,
                                               ResourceStrings.DD_PANEL_BTN_ANALYZE_DRAINAGE_SYSTEM_TOOLTIP,
                                               ResourceStrings.DD_PANEL_BTN_ANALYZE_DRAINAGE_SYSTEM_CMDPARAM, // btnGlobalCommandParam
                                               ResourceStrings.DD_PANEL_BTN_ANALYZE_DRAINAGE_SYSTEM_CMDPARAM, // btnCommandParam
                                               "IDH_BELRETEC_IDDA_DRAINAGE_ANALYSIS",
                                               System.Windows.Controls.Orientation.Vertical,
                                               RibbonItemSize.Large,
                                               false);
            panelAnalyze.Items.Add(ribPanelBtnAnalyzeDS);
            // The Tag is set after the item is added. Code that reads the Tag does so later, so
            // the order here has no effect.
            panelAnalyze.Tag = DrainageDesignContextualTabHandler.DisableForReadOnlyObject;
        }

        /// <summary>
        /// Create general Tools Panel
        /// </summary>
        /// <param name="ribTab"></param>
        public static void AddGeneralToolsPanel(Autodesk.Windows.RibbonTab ribTab)
        {
            //create general tools panel for ribbon
            RibbonPanelSource panelGeneralTools = new RibbonPanelSource();
            panelGeneralTools.Title = ResourceStrings.DD_RIBBON_PANEL_GENERAL_TOOLS;
            RibbonPanel ribGeneralToolsPanel = new RibbonPanel();
            ribGeneralToolsPanel.Source = panelGeneralTools;

            // add panel 1
            AddGeneralToolsPenel1(ribGeneralToolsPanel);

            //add panel2
            AddGeneralToolsPenel2(ribGeneralToolsPanel);

            //add panel3
            AddGeneralToolsPenel3(ribGeneralToolsPanel);

            // The panel is added to the tab only after all three sub-panels are filled, so the tab
            // never shows a partly built general tools panel.
            ribTab.Panels.Add(ribGeneralToolsPanel);            
        }

        /// <summary>
        /// Add first Panel containing, properties, Object Viewer and Isolate Objects
        /// </summary>
        /// <param name="ribGeneralToolsPanel"></param>
        public static void AddGeneralToolsPenel1(Autodesk.Windows.RibbonPanel ribGeneralToolsPanel)
        {
            // Reuses a row panel already present in the panel source with this Id, so calling this
            // again on the same panel adds buttons to the existing row instead of creating a
            // second one; a fresh row panel is created only when none matches.
            RibbonRowPanel panelGeneralTools1 = ribGeneralToolsPanel.Source.Items.FirstOrDefault(i => i.Id == "generalToolsSubPanel") as RibbonRowPanel;
            if (panelGeneralTools1 == null)
                panelGeneralTools1 =  new RibbonRowPanel { Id = "generalToolsSubPanel" };

            //add panel general tools 1 button Properties
            ribGeneralToolsPanel.Source.IsSlideOutPanelVisible = true;//allow slide panel for button Isolate Objects
            RibbonButton ribPanelBtnProperties = CreateRibbonBtn(
                                               "PropertiesID",
                                               ResourceStrings.DD_PANEL_BTN_PROPERTIES_DISPLAYTEXT,   //Ribbon Button Name
                                               "Images[PROPERTIES_COMMAND_16]",                           //SImage
                                               "Images[PROPERTIES_COMMAND_32]",                           //LImage
                                               ResourceStrings.DD_PANEL_BTN_PROPERTIES_DISPLAYTEXT,
                                               ResourceStrings.DD_PANEL_BTN_PROPERTIES_TOOLTIP,
                                               ResourceStrings.DD_PANEL_BTN_PROPERTIES_CMDPARAM, // btnGlobalCommandParam
                                               ResourceStrings.DD_PANEL_BTN_PROPERTIES_CMDPARAM, // btnCommandParam
                                               "PROPERTIESPALETTE",
                                               System.Windows.Controls.Orientation.Horizontal,
                                               RibbonItemSize.Standard,
                                               false,
                                               ResourceStrings.DD_PANEL_BTN_PROPERTIES_TOOLTIP_EXPANDED); 


            //add panel general tools 1 button Object Viewer
            RibbonButton ribPanelBtnObjectViewer = CreateRibbonBtn(
                                              "ObjectViewerID",
                                              ResourceStrings.DD_PANEL_BTN_OBJECT_VIEWER_DISPLAYTEXT,   //Ribbon Button Name
                                              "Images[OBJECT_VIEWER_16]",                           //SImage
                                              "Images[OBJECT_VIEWER_32]",                           //LImage
                                              ResourceStrings.DD_PANEL_BTN_OBJECT_VIEWER_DISPLAYTEXT,
                                              ResourceStrings.DD_PANEL_BTN_OBJECT_VIEWER_TOOLTIP,
                                              ResourceStrings.DD_PANEL_BTN_OBJECT_VIEWER_CMDPARAM, // btnGlobalCommandParam
                                              ResourceStrings.DD_PANEL_BTN_OBJECT_VIEWER_CMDPARAM, // btnCommandParam
                                              "AECID_AECOBJECTVIEWER",
                                              System.Windows.Controls.Orientation.Horizontal,
                                              RibbonItemSize.Standard,
                                              false,
                                              ResourceStrings.DD_PANEL_BTN_OBJECT_VIEWER_TOOLTIP_EXPANDED);

            //add panel general tools 1 button Isolate Objects
            RibbonButton ribPanelBtnIsolateObjects = CreateRibbonBtn(
                                               "IsolateObjectsID",
                                               ResourceStrings.DD_PANEL_BTN_ISOLATE_OBJECTS_DISPLAYTEXT,   //Ribbon Button Name
                                               "Images[ISOLATE_OBJECTS_16]",                           //SImage
                                               "Images[ISOLATE_OBJECTS_32]",                           //LImage
                                               ResourceStrings.DD_PANEL_BTN_ISOLATE_OBJECTS_DISPLAYTEXT,
                                               ResourceStrings.DD_PANEL_BTN_ISOLATE_OBJECTS_TOOLTIP,
                                               ResourceStrings.DD_PANEL_BTN_ISOLATE_OBJECTS_CMDPARAM, // btnGlobalCommandParam
                                               ResourceStrings.DD_PANEL_BTN_ISOLATE_OBJECTS_CMDPARAM, // btnCommandParam
                                               "AECID_AECISOLATEOBJECTS",
                                               System.Windows.Controls.Orientation.Horizontal,
                                               RibbonItemSize.Standard,
                                               false,
                                               ResourceStrings.DD_PANEL_BTN_ISOLATE_OBJECTS_TOOLTIP_EXPANDED);

            // Each RibbonRowBreak starts a new row, so the three standard-size horizontal buttons
            // stack one above another: Properties, then Object Viewer, then Isolate Objects.
            panelGeneralTools1.Items.Add(ribPanelBtnProperties);
            panelGeneralTools1.Items.Add(new RibbonRowBreak());
            panelGeneralTools1.Items.Add(ribPanelBtnObjectViewer);
            panelGeneralTools1.Items.Add(new RibbonRowBreak());
            panelGeneralTools1.Items.Add(ribPanelBtnIsolateObjects);
            // The row panel is appended to the source even when it was found there already, so a
            // second call on the same panel leaves the row panel in the item list twice, with six
            // buttons instead of three.
            ribGeneralToolsPanel.Source.Items.Add(panelGeneralTools1);

            // The panel break ends the always-visible part of the panel, so every item added after
            // it by the second and third sub-panel methods goes into the slide-out area enabled
            // above. Moving this line changes which buttons stay on the ribbon.
            ribGeneralToolsPanel.Source.Items.Add(new RibbonPanelBreak());
        }

        /// <summary>
        /// Adds 2nd panel to ribbon containing Select similar, send to back and bring to front
        /// </summary>
        /// <param name="ribGeneralToolsPanel"></param>
        public static void AddGeneralToolsPenel2(Autodesk.Windows.RibbonPanel ribGeneralToolsPanel)
        {
            // Same find-or-create pattern as the first sub-panel, under the Id
            // "generalToolsSubPanel2". This row panel goes after the panel break, so it sits in
            // the slide-out area.
            RibbonRowPanel panelGeneralTools2 = ribGeneralToolsPanel.Source.Items.FirstOrDefault(i => i.Id == "generalToolsSubPanel2") as RibbonRowPanel;
            if (panelGeneralTools2 == null)
                panelGeneralTools2 = new RibbonRowPanel { Id = "generalToolsSubPanel2" };

            //add panel general tools 2 button Select Similar
            RibbonButton ribPanelBtnSelectSimilar = CreateRibbonBtn(
                                                 "SelectSimilarID",
                                                 ResourceStrings.DD_PANEL_BTN_SELECT_SIMILAR_DISPLAYTEXT,   //Ribbon Button Name
                                                 "Images[SELECT_SIMILAR_16]",                           //SImage
                                                 "Images[SELECT_SIMILAR_32]",                           //LImage
                                                 ResourceStrings.DD_PANEL_BTN_SELECT_SIMILAR_DISPLAYTEXT,
                                                 ResourceStrings.DD_PANEL_BTN_SELECT_SIMILAR_TOOLTIP,
                                                 ResourceStrings.DD_PANEL_BTN_SELECT_SIMILAR_CMDPARAM, // btnGlobalCommandParam
                                                 ResourceStrings.DD_PANEL_BTN_SELECT_SIMILAR_CMDPARAM, // btnCommandParam
                                                 "SELECTSIMILARSETTINGSDLG",
                                                 System.Windows.Controls.Orientation.Horizontal,
                                                 RibbonItemSize.Standard,
                                                 false);

            //add panel general tools 2 button Bring to front
            RibbonButton ribPanelBtnBringToFront = CreateRibbonBtn(
                                                 "BringToFrontID",
                                                 ResourceStrings.DD_PANEL_BTN_BRING_TO_FRONT_DISPLAYTEXT,   //Ribbon Button Name
                                                 "Images[BRING_TO_FRONT_16]",                           //SImage
                                                 "Images[BRING_TO_FRONT_32]",                           //LImage
                                                 ResourceStrings.DD_PANEL_BTN_BRING_TO_FRONT_DISPLAYTEXT,
                                                 ResourceStrings.DD_PANEL_BTN_BRING_TO_FRONT_TOOLTIP,
                                                 "_ai_draworder _Front", // btnGlobalCommandParam
                                                 "_ai_draworder _Front", // btnCommandParam
                                                 "DRAWORDER",
                                                 System.Windows.Controls.Orientation.Horizontal,
                                                 RibbonItemSize.Standard,
                                                 false,
                                                 ResourceStrings.DD_PANEL_BTN_DRAWORDER_TOOLTIP_EXPANDED);

            //add panel general tools 2 button Send To back
            RibbonButton ribPanelBtnSendToBack = CreateRibbonBtn(
                                               "SendToBackID",
                                               ResourceStrings.DD_PANEL_BTN_SEND_TO_BACK_DISPLAYTEXT,   //Ribbon Button Name
                                               "Images[SEND_TO_BACK_16]",                           //SImage
                                               "Images[SEND_TO_BACK_32]",                           //LImage
                                               ResourceStrings.DD_PANEL_BTN_SEND_TO_BACK_DISPLAYTEXT,
                                               ResourceStrings.DD_PANEL_BTN_SEND_TO_BACK_TOOLTIP,
                                               "_ai_draworder _Back", // btnGlobalCommandParam
                                               "_ai_draworder _Back", // btnCommandParam
                                               "DRAWORDER",
                                               System.Windows.Controls.Orientation.Horizontal,
                                               RibbonItemSize.Standard,
                                               false,
                                               ResourceStrings.DD_PANEL_BTN_DRAWORDER_TOOLTIP_EXPANDED);

            // Stacks Select Similar, Bring to Front and Send to Back as three rows. Unlike the
            // first sub-panel, no panel break is added after this one.
            panelGeneralTools2.Items.Add(ribPanelBtnSelectSimilar);
            panelGeneralTools2.Items.Add(new RibbonRowBreak());
            panelGeneralTools2.Items.Add(ribPanelBtnBringToFront);
            panelGeneralTools2.Items.Add(new RibbonRowBreak());
            panelGeneralTools2.Items.Add(ribPanelBtnSendToBack);
            ribGeneralToolsPanel.Source.Items.Add(panelGeneralTools2);
        }

        /// <summary>
        /// Add 3rd panel to ribbon containing, quick select, bring above object and send under object
        /// </summary>
        /// <param name="ribGeneralToolsPanel"></param>
        public static void AddGeneralToolsPenel3(Autodesk.Windows.RibbonPanel ribGeneralToolsPanel)
        {
            // Find-or-create under the Id "generalToolsSubPanel3". This row panel is also in the
            // slide-out area, after the second one.
            RibbonRowPanel panelGeneralTools3 = ribGeneralToolsPanel.Source.Items.FirstOrDefault(i => i.Id == "generalToolsSubPanel3") as RibbonRowPanel;
            if (panelGeneralTools3 == null)
                panelGeneralTools3 = new RibbonRowPanel { Id = "generalToolsSubPanel3" };

            //add panel general tools 3 button Quick Select
            RibbonButton ribPanelBtnQuickSelect = CreateRibbonBtn(
                                                 "QuickSelectID",
                                                 ResourceStrings.DD_PANEL_BTN_QUICK_SELECT_DISPLAYTEXT,   //Ribbon Button Name
                                                 "Images[QUICK_SELECT_16]",                           //SImage
                                                 "Images[QUICK_SELECT_32]",                           //LImage
                                                 ResourceStrings.DD_PANEL_BTN_QUICK_SELECT_DISPLAYTEXT,
                                                 ResourceStrings.DD_PANEL_BTN_QUICK_SELECT_TOOLTIP,
                                                 ResourceStrings.DD_PANEL_BTN_QUICK_SELECT_CMDPARAM, // btnGlobalCommandParam
                                                 ResourceStrings.DD_PANEL_BTN_QUICK_SELECT_CMDPARAM, // btnCommandParam
                                                 "QUICK_SELECT_DIALOG",
                                                 System.Windows.Controls.Orientation.Horizontal,
                                                 RibbonItemSize.Standard,
                                                 false,
                                                 ResourceStrings.DD_PANEL_BTN_QUICK_SELECT_TOOLTIP_EXPANDED);

            //add panel general tools 3 button Bring Above Object
            RibbonButton ribPanelBtnBringAboveObject = CreateRibbonBtn(
                                                 "BringAboveObjectID",
                                                 ResourceStrings.DD_PANEL_BTN_BRING_ABOVE_OBJECT_DISPLAYTEXT,   //Ribbon Button Name
                                                 "Images[BRING_ABOVE_OBJECT_16]",                           //SImage
                                                 "Images[BRING_ABOVE_OBJECT_32]",                           //LImage
                                                 ResourceStrings.DD_PANEL_BTN_BRING_ABOVE_OBJECT_DISPLAYTEXT,
                                                 ResourceStrings.DD_PANEL_BTN_BRING_ABOVE_OBJECT_TOOLTIP,
                                                 "_ai_draworder _Above", // btnGlobalCommandParam
                                                 "_ai_draworder _Above", // btnCommandParam
                                                 "DRAWORDER",
                                                 System.Windows.Controls.Orientation.Horizontal,
                                                 RibbonItemSize.Standard,
                                                 false,
                                                 ResourceStrings.DD_PANEL_BTN_DRAWORDER_TOOLTIP_EXPANDED);

            //add panel general tools 3 button Send Under Object
            RibbonButton ribPanelBtnSendUnderObject = CreateRibbonBtn(
                                               "SendUnderObjectID",
                                               ResourceStrings.DD_PANEL_BTN_SEND_UNDER_OBJECT_DISPLAYTEXT,   //Ribbon Button Name
                                               "Images[SEND_UNDER_OBJECT_16]",                           //SImage
                                               "Images[SEND_UNDER_OBJECT_32]",                           //LImage
                                               ResourceStrings.DD_PANEL_BTN_SEND_UNDER_OBJECT_DISPLAYTEXT,
                                               ResourceStrings.DD_PANEL_BTN_SEND_UNDER_OBJECT_TOOLTIP,
                                               "_ai_draworder _Under", // btnGlobalCommandParam
                                               "_ai_draworder _Under", // btnCommandParam
                                               "DRAWORDER",
                                               System.Windows.Controls.Orientation.Horizontal,
                                               RibbonItemSize.Standard,
                                               false,
                                               ResourceStrings.DD_PANEL_BTN_DRAWORDER_TOOLTIP_EXPANDED);

            // Stacks Quick Select, Bring Above Object and Send Under Object as three rows, in the
            // same layout as the other two sub-panels.
            panelGeneralTools3.Items.Add(ribPanelBtnQuickSelect);
            panelGeneralTools3.Items.Add(new RibbonRowBreak());
            panelGeneralTools3.Items.Add(ribPanelBtnBringAboveObject);
            panelGeneralTools3.Items.Add(new RibbonRowBreak());
            panelGeneralTools3.Items.Add(ribPanelBtnSendUnderObject);
            ribGeneralToolsPanel.Source.Items.Add(panelGeneralTools3);
        }
        /// <summary>
        /// Create Compatibility Panel with upgrade drainage project button
        /// </summary>
        /// <param name="tab"></param>
        public static void AddCompatibilityPanel(Autodesk.Windows.RibbonTab tab)
        {
            // create a panel
            RibbonPanelSource Panel = new RibbonPanelSource();
            Panel.Title = ResourceStrings.DD_RIBBON_PANEL_COMPATIBILITY;
            // A literal Id, unlike the analyze panel, which takes its Id from
            // DrainageDesignContextualTabHandler. It gets no Tag, so the read-only setting applied
            // to the analyze panel does not reach this panel through a Tag.
            Panel.Id = "ID_DD_RIBBON_PANEL_COMPATIBILITY";

            // Upgrade drainage project.
            RibbonButton ribPanelBtnUpgradeDrainage = CreateRibbonBtn(
                                               "ID_UpgradeDDEntities",
                                               ResourceStrings.DD_PANEL_BTN_DRAINAGE_UPGRADE_NAME,	// Ribbon Button Name
                                               "Images[UPGRADE_DRAINAGE_OBJECTS_16]",			// SImage
                                               "Images[UPGRADE_DRAINAGE_OBJECTS_32]",			// LImage
                                               ResourceStrings.DD_PANEL_BTN_DRAINAGE_UPGRADE_NAME,	// Button Tooltip Display Name
                                               ResourceStrings.DD_PANEL_BTN_DRAINAGE_UPGRADE_TOOLTIP,
                                               "BelretecDrainageDesignUpgrade",
                                               "BelretecDrainageDesignUpgrade",
                                               "IDH_BELRETEC_IDDA_UPGRADE_DRAINAGE_OBJECTS",
                                               System.Windows.Controls.Orientation.Vertical,
                                               RibbonItemSize.Large,
                                               false);
            Panel.Items.Add(ribPanelBtnUpgradeDrainage);


            //Add a ribbon panel in the ribbon tab and add the custom panel
            RibbonPanel ribsPanel = new RibbonPanel();
            ribsPanel.Source = Panel;
            // Unlike the analyze panel, this panel is added to the tab after its button is in
            // place. The tab order follows the order in which the Add… methods are called.
            tab.Panels.Add(ribsPanel);

        }
    }
}
