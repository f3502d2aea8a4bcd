/*
 * Adds a Drainage Analysis button to two Civil 3D ribbon panels and an About entry to the help
 * menu, and supplies the themed icons and command handler they use. Ribbon.Initialize hooks the
 * ribbon palette set, its workspace and contextual-tab events, and each tab's Activated event.
 * Whenever a tab with one of two known ids becomes active, the button is inserted once into that
 * tab's panel. The About entry waits, through an Idle handler, until the built-in About item is in
 * the help menu and a drawing is active. ObservableThemedImageSource and ThemedResourceImageSource
 * pick light or dark resource images from the COLORTHEME system variable, and RibbonCommandHandler
 * sends the clicked item's command string to the active drawing.
 */
#nullable enable
using System;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;
using System.ComponentModel;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Interop;
using System.Runtime.InteropServices;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Internal;
using Autodesk.AutoCAD.Runtime;
using Autodesk.AutoCAD.Ribbon;
using Autodesk.AutoCAD.Windows.Data;
using Autodesk.Windows;
using Autodesk.Civil.IDDA.Client;
using System.Collections.Specialized;

namespace Autodesk.Civil.IDDA.UI
{
    public static class Ribbon
    {
        /// <summary>
        /// Tab ids are matched with EndsWith, so these ids only need to be the tail of the full tab
        /// id.
        /// </summary>
        private const string NetworkTabID = "ID_ContextPipeNetworkSelect";
        private const string NetworkAnalyzePanelID = "ID_PanelContextPipeNetworkAnalyze";
        private const string AnalyzeTabID = "ID_Civil3DAnalyze";
        private const string AnalyzeDesignPanelID = "ID_PanelCivil3DAnalyzeDesign";

        /// <summary>
        /// Set once the About item has been seen in the help menu but the entry is not yet added;
        /// it keeps the Idle handler from being subscribed more than once and is cleared when the
        /// entry is added.
        /// </summary>
        private static bool ReadyToAddAboutBoxMenu = false;

        /// <summary>
        /// Help topic opened from the analysis button's tooltip.
        /// </summary>
        private const string helpContextId = "IDH_BELRETEC_IDDA_DRAINAGE_ANALYSIS";

        /// <summary>
        /// Call once at load; Uninitialize removes the two handlers subscribed here. The created
        /// event is hooked before the current palette set is read, and an existing palette set is
        /// handled directly, so the ribbon is covered whether it appears before or after this call.
        /// </summary>
        public static void Initialize()
        {
            // Check if the Ribbon is already available 
            RibbonServices.RibbonPaletteSetCreated += RibbonPaletteSet_Created;

            RibbonPaletteSet paletteSet = RibbonServices.RibbonPaletteSet;
            if (paletteSet != null)
            {
                RibbonPaletteSet_Created(paletteSet, new EventArgs());
            }

            // If the About item is already present, the entry is added now; otherwise
            // OnHelpItemsChanged waits for it to be added.
            ComponentManager.HelpButton.Items.CollectionChanged += OnHelpItemsChanged;
            if (ComponentManager.HelpButton.Items.Any(item => IsAboutCivilMenuItem(item)))
            {
                AddAboutBoxToHelpMenu();
            }
        }

        /// <summary>
        /// Removes the help-menu and palette-set-created handlers that Initialize added.
        /// </summary>
        public static void Uninitialize() {
            ComponentManager.HelpButton.Items.CollectionChanged -= OnHelpItemsChanged;
            RibbonServices.RibbonPaletteSetCreated -= RibbonPaletteSet_Created;
        }

        /// <summary>
        /// Tabs already present are processed at once when the ribbon control exists; later
        /// workspace loads, unloads and contextual tabs are handled through the three subscribed
        /// events.
        /// </summary>
        private static void RibbonPaletteSet_Created(object? sender, EventArgs e)
        {
            RibbonPaletteSet? paletteSet = RibbonServices.RibbonPaletteSet;
            if (paletteSet != null)
            {
                // Load initial state for already open documents.
                if (paletteSet.RibbonControl != null)
                {
                    OnRibbonPaletteSetLoaded(paletteSet);
                }

                paletteSet.WorkspaceLoaded += RibbonPaletteSet_Loaded;
                paletteSet.WorkspaceUnloading += RibbonPaletteSet_Unloading;
                paletteSet.ContextualTabDisplayed += RibbonPaletteSet_ContextualTabDisplayed;
            }
        }

        private static void RibbonPaletteSet_Loaded(object? sender, EventArgs e)
        {
            RibbonPaletteSet? paletteSet = sender as RibbonPaletteSet;
            if (paletteSet != null)
            {
                OnRibbonPaletteSetLoaded(paletteSet);
            }
        }

        /// <summary>
        /// Detaches Tab_Activated from every tab before the workspace goes away;
        /// RibbonPaletteSet_Loaded attaches it again on the next load.
        /// </summary>
        private static void RibbonPaletteSet_Unloading(object? sender, EventArgs e)
        {
            RibbonPaletteSet? paletteSet = sender as RibbonPaletteSet;
            if (paletteSet != null)
            {
                foreach (RibbonTab tab in paletteSet.RibbonControl.Tabs)
                {
                    tab.Activated -= Tab_Activated;
                }
            }
        }

        /// <summary>
        /// Contextual tabs are hooked as they are displayed, and a tab that is already active is
        /// handled at once rather than waiting for its Activated event.
        /// </summary>
        private static void RibbonPaletteSet_ContextualTabDisplayed(object? sender, ContextualTabEventArgs e)
        {
            foreach (var tab in e.DisplayedTabs)
            {
                if (tab is RibbonTab ribbtab)
                {
                    ribbtab.Activated += Tab_Activated;
                    if (ribbtab.IsActive)
                    {
                        OnTabActivated(ribbtab);
                    }
                }
            }
        }

        private static void Tab_Activated(object? sender, EventArgs e)
        {
            RibbonTab? tab = sender as RibbonTab;
            if (tab != null)
            {
                OnTabActivated(tab);
            }
        }

        /// <summary>
        /// Only Add actions are examined, and only while no Idle wait is pending. The first new
        /// item that is the About item arms the flag and subscribes OnApplicationIdle, and the loop
        /// stops there. Each new item is cast to RibbonItem.
        /// </summary>
        private static void OnHelpItemsChanged(object? sender, NotifyCollectionChangedEventArgs e)
        {
            if (!ReadyToAddAboutBoxMenu
                && e.Action == NotifyCollectionChangedAction.Add
                && e.NewItems != null)
            {
                foreach (object item in e.NewItems)
                {
                    if (IsAboutCivilMenuItem((RibbonItem)item))
                    {
                        ReadyToAddAboutBoxMenu = true;
                        Autodesk.AutoCAD.ApplicationServices.Core.Application.Idle += OnApplicationIdle;
                        return;
                    }
                }
            }
        }

        private static void OnApplicationIdle(object? sender, EventArgs e)
        {
            // While no drawing is open the handler stays subscribed, as the entry needs an active
            // document; it is added on the first Idle once one is open.
            if (ReadyToAddAboutBoxMenu && Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument != null)
            {
                // Unsubscribing before adding keeps the entry from being added again on later Idle
                // events.
                Autodesk.AutoCAD.ApplicationServices.Core.Application.Idle -= OnApplicationIdle;
                ReadyToAddAboutBoxMenu = false;
                AddAboutBoxToHelpMenu();
            }
        }

        /// <summary>
        /// Hooks every tab and handles the one already active, so the button appears without the
        /// user switching tabs.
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
        /// Picks the panel and insert position by tab: position 1 in the network tab's analyze
        /// panel and position 3 in the analyze tab's design panel. A tab with neither id, or
        /// without the panel, is left unchanged.
        /// </summary>
        private static void OnTabActivated(RibbonTab tab)
        {
            if (tab == null) return;

            if (tab.Id.EndsWith(NetworkTabID))
            {
                RibbonPanel panel = tab.FindPanel(NetworkAnalyzePanelID);
                if (panel != null)
                {
                    AddAnalysisButton(panel, 1);
                }
            }
            else if (tab.Id.EndsWith(AnalyzeTabID))
            {
                RibbonPanel panel = tab.FindPanel(AnalyzeDesignPanelID);
                if (panel != null)
                {
                    AddAnalysisButton(panel, 3);
                }
            }
        }

        private static void AddAnalysisButton(RibbonPanel panel, int index)
        {
            // The button is looked up by UID, so repeated activations or repeated Activated
            // subscriptions insert it only once per panel.
            var button = panel.Source.Items.FirstOrDefault(i => i.UID == "ID_ButtonDrainageAnalysis");
            if (button != null)
            {
                return;
            }

            // Both images are bound to the theme-aware source. A COLORTHEME change raises
            // PropertyChanged for Images, the bindings read the indexer again, and the _DARK
            // variant is shown in the dark theme.
            var item = new RibbonButton
            {
                UID = "ID_ButtonDrainageAnalysis",
                Size = RibbonItemSize.Large,
                Orientation = System.Windows.Controls.Orientation.Vertical,
                Text = Resources.Resources.DRAINAGE_ANALYSIS_NAME,
                ShowText = true,
                CommandHandler = new RibbonCommandHandler(),
                CommandParameter = "_BelretecDrainageAnalysis",
                ImageBinding = new System.Windows.Data.Binding()
                {
                    Source = ObservableThemedImageSource.Instance,
                    Path = new System.Windows.PropertyPath("Images[DRAINAGE_ANALYSIS_16]"),
                },
                LargeImageBinding = new System.Windows.Data.Binding()
                {
                    Source = ObservableThemedImageSource.Instance,
                    Path = new System.Windows.PropertyPath("Images[DRAINAGE_ANALYSIS_32]"),
                },
                ToolTip = new RibbonToolTip
                {
                    Title = Resources.Resources.DRAINAGE_ANALYSIS_TITLE,
                    Content = Resources.Resources.DRAINAGE_ANALYSIS_TOOLTIP,
                    IsHelpEnabled = true,
                    Command = "DrainageAnalysis",
                    HelpTopic = helpContextId
                }
            };
            panel.Source.Items.Insert(index, item);
        }

        private static bool IsAboutCivilMenuItem(RibbonItem menuItem)
        {
            // Recognises the built-in About item by its id, ignoring case.
            return menuItem.Id.Equals("AcHelpAbout", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Adds the entry only while a document is active and only if no item with this id exists,
        /// so repeated calls leave a single entry. With no active document it returns without
        /// adding anything and schedules no retry; only the Idle path waits for a document.
        /// </summary>
        private static void AddAboutBoxToHelpMenu()
        {
            string menuId = "BelretecDrainageAnalysisAboutBox";
            if (Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument != null && !ComponentManager.HelpButton.Items.Any(item => item.Id.Equals(menuId)))
            {
                var item = new ApplicationMenuItem
                {
                    Id = menuId,
                    Text = Resources.Resources.ABOUT_BOX_MENU_DRAINAGE_TOOLS,
                    IsToolTipEnabled = false,
                    CommandHandler = new RibbonCommandHandler(),
                    CommandParameter = "_BelretecOpenDrainageAnalysisAboutBox"
                };

                ComponentManager.HelpButton.Items.Add(item);
            }
        }
    }

    /// <summary>
    /// Singleton that the image bindings use as their source; it tracks COLORTHEME and raises
    /// PropertyChanged for Images when the theme changes.
    /// </summary>
    class ObservableThemedImageSource : INotifyPropertyChanged
    {
        private static ObservableThemedImageSource? mInstance = null;
        private ColorThemeEnum mCurrentTheme;
        private ThemedResourceImageSource? mThemedImageSource = null;

        public static ObservableThemedImageSource Instance
        {
            get
            {
                if (mInstance == null)
                {
                    mInstance = new ObservableThemedImageSource();
                }
                return mInstance;
            }
        }

        private ObservableThemedImageSource()
        {
            // If COLORTHEME is not available as a SystemVariable, the theme keeps its default
            // value and no change is tracked.
            if (Autodesk.AutoCAD.ApplicationServices.Application.UIBindings.SystemVariables["COLORTHEME"] is SystemVariable colorThemeSV)
            {
                // The boxed value is unboxed as short before the enum conversion, and unboxing
                // throws if it holds another type.
                mCurrentTheme = (ColorThemeEnum)(short)colorThemeSV.Value;
                colorThemeSV.PropertyChanged += NotifyColorThemeChanged;
            }
        }

        public ColorThemeEnum CurrentTheme
        {
            get { return mCurrentTheme; }
        }

        /// <summary>
        /// The notice for Images is raised even though the cached ThemedResourceImageSource stays
        /// the same object; its indexer reads CurrentTheme on every access, so rebinding yields the
        /// other theme's image.
        /// </summary>
        private void NotifyColorThemeChanged(object? sender, PropertyChangedEventArgs e)
        {
            if (sender is SystemVariable sysVar)
            {
                mCurrentTheme = (ColorThemeEnum)(short)sysVar.Value;
            }
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs("Images"));
            }
        }

        /// <summary>
        /// Created on first use and reused afterwards; it holds no theme state of its own.
        /// </summary>
        public ThemedResourceImageSource Images
        {
            get
            {
                if (mThemedImageSource == null)
                {
                    mThemedImageSource = new ThemedResourceImageSource();
                }
                return mThemedImageSource;
            }
        }

        public event PropertyChangedEventHandler? PropertyChanged;
    }

    // Generates theme specific resource image.
    class ThemedResourceImageSource
    {
        /// <summary>
        /// Frees the GDI bitmap handle that GetHbitmap creates.
        /// </summary>
        [DllImport("gdi32.dll", EntryPoint = "DeleteObject")]
        public static extern bool DeleteObject(IntPtr hObject);

        internal static ImageSource ToImageSource(System.Drawing.Bitmap bitmap)
        {
            // GetHbitmap creates a new GDI handle that the caller must free, so it is released as
            // soon as the WPF image has been created from it.
            IntPtr hBitmap = bitmap.GetHbitmap();
            ImageSource result = Imaging.CreateBitmapSourceFromHBitmap(hBitmap, IntPtr.Zero, System.Windows.Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            DeleteObject(hBitmap);
            return result;          
        }

        internal static ImageSource ToImageSource(System.Drawing.Icon icon)
        {
            return Imaging.CreateBitmapSourceFromHIcon(icon.Handle, System.Windows.Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
        }

        /// <summary>
        /// Looks the name up in the resource culture; icons and bitmaps are converted, and anything
        /// else, including a missing name, gives null.
        /// </summary>
        internal static ImageSource? ToImageSource(string resourceName)
        {
            object? image = Resources.Resources.ResourceManager.GetObject(resourceName, Resources.Resources.Culture);
            if (image is System.Drawing.Icon)
            {
                return ToImageSource((System.Drawing.Icon)image);
            }
            else if (image is System.Drawing.Bitmap)
            {
                return ToImageSource((System.Drawing.Bitmap)image);
            }
            return null;
        }

        /// <summary>
        /// Takes a base resource name: for example, "DRAINAGE_ANALYSIS_16" reads
        /// DRAINAGE_ANALYSIS_16_DARK in the dark theme and DRAINAGE_ANALYSIS_16 otherwise. A new
        /// ImageSource is built on each access.
        /// </summary>
        public ImageSource? this[string value]
        {
            get
            {
                bool darkmode = (ObservableThemedImageSource.Instance.CurrentTheme == ColorThemeEnum.Dark);
                return ToImageSource(value + (darkmode ? "_DARK" : ""));
            }
        }
    }

    /// <summary>
    /// Shared handler for the ribbon button and the About entry; it reads the command name from the
    /// clicked item rather than storing one.
    /// </summary>
    class RibbonCommandHandler : ICommand
    {
        public bool CanExecute(object? parameter)
        {
            return true; // We are always enabled
        }

#pragma warning disable 67
        public event EventHandler? CanExecuteChanged;
#pragma warning restore 67

        /// <summary>
        /// Does nothing unless the parameter is a RibbonCommandItem and a drawing is active. The
        /// cast of CommandParameter to string throws if it holds another type.
        /// </summary>
        public void Execute(object? parameter)
        {
            RibbonCommandItem? item = parameter as RibbonCommandItem;
            if (item != null)
            {
                var doc = Autodesk.AutoCAD.ApplicationServices.Core.Application.DocumentManager.MdiActiveDocument;
                // The newline appended when sending acts as Enter so the command runs.
                if (doc != null)
                {
                    // Get the command name from the command item, and trim it incase theres a trailing whitespace
                    string cmdname = ((string)item.CommandParameter).TrimEnd();

                    // Send the command to be executed in AutoCAD
                    doc.SendStringToExecute(string.Format("{0}\n", cmdname), true, false, true);
                }
            }
        }
    }
}
