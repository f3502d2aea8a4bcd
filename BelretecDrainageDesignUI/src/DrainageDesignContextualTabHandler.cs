/*
 * Drives the drainage contextual ribbon tabs from the active document's pickfirst selection.
 * Object classes register a panel builder keyed by runtime class name, and Initialize hooks
 * selection events and runs each class's registration. When a selection change leaves exactly one
 * object of a registered class, its properties are read. DisplayContextualTab then hides the other
 * classes' tabs, creates or reuses this class's tab, builds panels through the callback when
 * needed and adjusts buttons for reference objects. An idle handler keeps that current tab visible
 * until a later selection hides all tabs. The callback dictionary, current tab and last conceptual
 * flag are static state shared across documents.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Forms;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.Windows;
using Application = Autodesk.AutoCAD.ApplicationServices.Core.Application;
using Entity = Autodesk.Civil.DatabaseServices.Entity;
using Pond = Autodesk.Civil.DatabaseServices.Pond;
using RibbonTab = Autodesk.Windows.RibbonTab;
using UndergroundStorage = Autodesk.Civil.DatabaseServices.UndergroundStorage;

namespace Autodesk.Civil.BelretecDrainageDesignUI
{

    public static class DrainageDesignContextualTabHandler
    {
        public static readonly string ID_RibbonPanelEditGeometry = "ID_DD_RIBBON_PANEL_EDIT_GEOMETRY";
        public static readonly string ID_RibbonPanelAnalyze = "ID_DD_RIBBON_PANEL_ANALYZE";
        public static readonly string DisableForReadOnlyObject = "DisableForReadOnlyObject";
        public static readonly string HandleVisibleSomeButtonsForReadOnlyObject = "HandleVisibleSomeButtonsForReadOnlyObject";
        public static readonly string ID_RibbonPanelLaunch = "ID_DD_RIBBON_PANEL_LAUNCH";
        public static readonly string ID_DD_SynchronizeReferences = "ID_DD_SynchronizeReferences";
        public static readonly string ID_DD_OpenSourceDrawing = "ID_DD_OpenSourceDrawing";
        public static readonly string ID_DD_PromoteReference = "ID_DD_PromoteReference";
        public static readonly string ID_DD_DataShortcut = "ID_DD_DataShortcut";
        /// <summary>
        /// Buttons shown only when the selected object is a data reference; SetRibbonButtonsVisible
        /// matches them by Id.
        /// </summary>
        private static readonly List<string> VisibleBtnForDRefObjectList = new() { ID_DD_SynchronizeReferences, ID_DD_OpenSourceDrawing, ID_DD_PromoteReference };
        /// <summary>
        /// Buttons shown only for objects that are not references, the inverse of the list above.
        /// </summary>
        private static readonly List<string> VisibleBtnForNonDRefObjectList = new() { ID_DD_DataShortcut };
        /// <summary>
        /// Holds the panel builder and the hide action for each registered class name. Its keys
        /// alone decide which selected objects get a tab at all.
        /// </summary>
        private static readonly Dictionary<string, (Action< RibbonTab, bool?> addModifyPanel, Action hideContextualTab)> dictDrainageDesignCallbacks = new ();
        /// <summary>
        /// Conceptual flag of the last panel build, shared by all classes and null for non-pond
        /// objects. A change forces a rebuild. For example, selecting a pond with IsConceptual true
        /// after a channel (null) rebuilds the pond tab even if it exists, and going back to the
        /// channel rebuilds that tab again.
        /// </summary>
        private static bool? lastTabWasConceptual = null;
        /// <summary>
        /// The tab OnIdle keeps visible; set by DisplayContextualTab and cleared by
        /// HideAllDrainageDesignContextualTab.
        /// </summary>
        private static RibbonTab current_tab;

        /// <summary>
        /// The first registration for a class name wins and later ones are dropped, so repeated
        /// Initialize calls do not add duplicate handlers.
        /// </summary>
        public static void AddCallback(string className, Action<RibbonTab, bool?> addModifyPanelAction, Action hideAction)
        {
            if (!dictDrainageDesignCallbacks.ContainsKey(className))
            {
                dictDrainageDesignCallbacks.Add(className, (addModifyPanelAction, hideAction));
            }
        }

        /// <summary>
        /// Does nothing for an unregistered class name.
        /// </summary>
        public static void ExecuteShowCallback(RibbonTab tab, string className, bool? isConceptual)
        {
            if (dictDrainageDesignCallbacks.TryGetValue(className, out var callbacks))
            {
                callbacks.addModifyPanel?.Invoke(tab, isConceptual);
            }
        }
        public static void ExecuteHideCallback(string className)
        {
            if(dictDrainageDesignCallbacks.TryGetValue(className, out var callbacks))
            {
                callbacks.hideContextualTab?.Invoke();
            }
        }

        /// <summary>
        /// Hooks the document active now, and each later document through OnDocumentCreated. The
        /// three per-class Initialize calls then register their tab builders.
        /// </summary>
        public static void Initialize()
        {
            var documentManager = Autodesk.AutoCAD.ApplicationServices.Application.DocumentManager;
            documentManager.DocumentCreated += OnDocumentCreated;
            documentManager.DocumentToBeDestroyed += OnDocumentToBeDestroyed;
            if (documentManager.MdiActiveDocument != null)
            {
                documentManager.MdiActiveDocument.ImpliedSelectionChanged += OnImpliedSelectionChanged;
            }

            PondContextualTab.Initialize();
            UndergroundStorageContextualTab.Initialize();
            ChannelContextualTab.Initialize();
        }

        public static void RegisterCallBack(string className, Action<RibbonTab, bool?> addModifyPanelMethod)
        {
            CreateNewCallback(className, addModifyPanelMethod);
        }

        /// <summary>
        /// Pairs the builder with a hide action aimed at the Id that DisplayContextualTab gives
        /// this class's tab, the class name plus ContextualTab, e.g.
        /// BelretecDbChannelContextualTab.
        /// </summary>
        private static void CreateNewCallback(string className, Action<RibbonTab, bool?> addModifyPanelMethod)
        {
            AddCallback(className, (tab, isConceptual) =>
            {
                addModifyPanelMethod(tab, isConceptual);
            }, () =>
            {
                HideDrainageDesignContextualTab($"{className}ContextualTab");
            });
        }

        public static void OnDocumentCreated(object sender, DocumentCollectionEventArgs e)
        {
            e.Document.ImpliedSelectionChanged += OnImpliedSelectionChanged;
        }

        /// <summary>
        /// Mirrors OnDocumentCreated so no selection handler remains on a closing document.
        /// </summary>
        public static void OnDocumentToBeDestroyed(object sender, DocumentCollectionEventArgs e)
        {
            e.Document.ImpliedSelectionChanged -= OnImpliedSelectionChanged;
        }

        /// <summary>
        /// Reads the active document's pickfirst set after every change. A null Value is passed on,
        /// and EnableContextualTab treats it as an empty selection.
        /// </summary>
        private static void OnImpliedSelectionChanged(object sender, EventArgs e)
        {
            var result = Application.DocumentManager.MdiActiveDocument.Editor.SelectImplied();
            if (result is null) return;
            EnableContextualTab(result.Value);
        }
        

        /// <summary>
        /// Returns the class name only when a callback is registered for it. Otherwise it returns
        /// the empty string, which EnableContextualTab treats as not a drainage object.
        /// </summary>
        private static string GetDrainageObjectTypeName(ObjectId id)
        {
            if(dictDrainageDesignCallbacks.ContainsKey(id.ObjectClass.Name))
            {
                return id.ObjectClass.Name;
            }
            return "";
        }

        /// <summary>
        /// Shows a tab only when exactly one object of a registered class is selected. A null
        /// selection, several objects, or one unregistered object all hide every drainage tab.
        /// </summary>
        private static void EnableContextualTab(SelectionSet ss)
        {
            if (ss is null)
            {
                HideAllDrainageDesignContextualTab();
                return;
            }
            // single select
            if (ss.Count == 1)
            {
                var ids = ss.GetObjectIds();
                if (ids is not null)
                {
                    var typeName = GetDrainageObjectTypeName(ids[0]);
                    if (typeName != "")
                    {
                        var objectName = "";
                        var objectDisplayTypeName = "";
                        var isReferenceObject = false;
                        // Stays null unless the object is a pond, so non-pond tabs are compared
                        // and built with a null conceptual flag.
                        bool? isConceptual = default;
                        // A short read-only transaction copies the name, display name, reference
                        // flag and pond flag, which are used after it closes.
                        using (var tx = HostApplicationServices.WorkingDatabase.TransactionManager.StartTransaction())
                        {
                            if (tx.GetObject(ids[0], OpenMode.ForRead) is Entity e )
                            {
                                objectName = e.Name;
                                objectDisplayTypeName = e.DisplayName;
                                isReferenceObject = e.IsReferenceObject;
                                if (e is Pond pond)
                                    isConceptual = pond.IsConceptual;
                            }
                            tx.Commit();
                        }
                        DisplayContextualTab(typeName, objectName, objectDisplayTypeName, isReferenceObject, isConceptual);
                        // Removing before adding keeps exactly one OnIdle subscription across
                        // repeated selections. It must follow DisplayContextualTab, whose hide-all
                        // step unhooks OnIdle whenever a tab was current.
                        Application.Idle -= OnIdle;
                        Application.Idle += OnIdle;
                    }
                    else
                    {
                        HideAllDrainageDesignContextualTab();
                    }
                }
            }
            else
            {
                HideAllDrainageDesignContextualTab();
            }
        }

        /// <summary>
        /// Runs on each idle cycle while a tab is current. It shows and activates the tab again
        /// whenever it has become invisible.
        /// </summary>
        private static void OnIdle(object sender, EventArgs e)
        {
            if (ComponentManager.Ribbon is not null && current_tab is not null)
            {
                if (!current_tab.IsVisible)
                {
                    ComponentManager.Ribbon.ShowContextualTab(current_tab, false, true);
                    current_tab.IsActive = true;
                }
            }
        }

        /// <summary>
        /// Runs every registered hide action except the excluded class's, then forgets the current
        /// tab and stops the idle watcher. DisplayContextualTab passes its own class so that tab is
        /// left in place.
        /// </summary>
        private static void HideAllDrainageDesignContextualTab(string excludeClassName="")
        {
            foreach (var kvp in dictDrainageDesignCallbacks.Where(kvp => kvp.Key != excludeClassName))
            {
                kvp.Value.hideContextualTab.Invoke();
            }
            if (current_tab is not null)
            {
                current_tab = null;
                Application.Idle -= OnIdle;
            }
        }

        /// <summary>
        /// Finds the tab by Id; does nothing before the ribbon exists or when the tab was never
        /// created.
        /// </summary>
        private static void HideDrainageDesignContextualTab(string tabName)
        {
            if(ComponentManager.Ribbon is null)
            {
                return;
            }
            var tab = ComponentManager.Ribbon.FindTab(tabName);
            if (tab is not null && tab.IsVisible)
            {
                tab.IsVisible = false;
            }
        }

        /// <summary>
        /// Walks top-level items and buttons one level inside row panels; other containers and
        /// deeper nesting are left untouched.
        /// </summary>
        private static void SetRibbonButtonsEnabled(RibbonPanel panel, bool isEnabled)
        {
            if (panel is null)
            {
                return;
            }
            foreach (var item in panel.Source.Items)
            {
                if (item is RibbonButton btn)
                {
                    btn.IsEnabled = isEnabled;
                    continue;
                }
                else if (item is RibbonRowPanel rowPanel)
                {
                    foreach (var rowItem in rowPanel.Items)
                    {
                        if (rowItem is RibbonButton subBtn)
                        {
                            subBtn.IsEnabled = isEnabled;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Same walk as above, but stops at the first button with the given Id.
        /// </summary>
        private static void SetRibbonButtonEnabled(RibbonPanel panel, string buttonId, bool isEnabled)
        {
            if (panel is null)
            {
                return;
            }
            foreach (var item in panel.Source.Items)
            {
                if (item is RibbonButton btn && btn.Id == buttonId)
                {
                    btn.IsEnabled = isEnabled;
                    return;
                }
                else if (item is RibbonRowPanel rowPanel)
                {
                    foreach (var rowItem in rowPanel.Items)
                    {
                        if (rowItem is RibbonButton subBtn && subBtn.Id == buttonId)
                        {
                            subBtn.IsEnabled = isEnabled;
                            return;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// isVisible means the object is a reference. Buttons on the reference list take it,
        /// buttons on the non-reference list take its inverse, and others keep their state. For a
        /// reference, synchronize, open source and promote show while data shortcut hides.
        /// </summary>
        private static void SetRibbonButtonsVisible(RibbonPanel panel, bool isVisible)
        {
            if (panel is null)
            {
                return;
            }
            foreach (var item in panel.Source.Items)
            {
                if (item is RibbonButton btn)
                {
                    if (VisibleBtnForDRefObjectList.Contains(btn.Id))
                    {
                        btn.IsVisible = isVisible;
                    }
                    else if (VisibleBtnForNonDRefObjectList.Contains(btn.Id))
                    {
                        btn.IsVisible = !isVisible;
                    }
                    continue;
                }
                else if (item is RibbonRowPanel rowPanel)
                {
                    foreach (var rowItem in rowPanel.Items)
                    {
                        if (rowItem is RibbonButton subBtn)
                        {
                            if (VisibleBtnForDRefObjectList.Contains(subBtn.Id))
                            {
                                subBtn.IsVisible = isVisible;
                            }
                            else if (VisibleBtnForNonDRefObjectList.Contains(subBtn.Id))
                            {
                                subBtn.IsVisible = !isVisible;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Hides the other classes' tabs, then reuses or creates the tab for typeName. Panels are
        /// built through the callback only for a new tab or a changed conceptual flag. Otherwise
        /// existing panels stay and only visibility, activation and title change. Finally the
        /// tagged panels are adjusted for reference objects.
        /// </summary>
        private static void DisplayContextualTab(string typeName, string objectName, string objectDisplayTypeName,
            bool isReferenceObject, bool? isConceptual)
        {
            HideAllDrainageDesignContextualTab(typeName);

            // With no ribbon there is no tab to show; other tabs were already handled by the call
            // above.
            if (ComponentManager.Ribbon is null) return;

            var ribbon = ComponentManager.Ribbon;
            var tab = ribbon.FindTab($"{typeName}ContextualTab");
            var shouldCreateNewTab = false;

            if (tab is null)
            {
                shouldCreateNewTab = true;
            }
            else if (isConceptual != lastTabWasConceptual)
            {
                shouldCreateNewTab = true;
                // Clearing lets the callback refill the existing tab instead of appending a second
                // set of panels.
                tab.Panels.Clear();
            }

            if (shouldCreateNewTab)
            {
                // The Id set here is what FindTab and the class's hide action look for.
                if (tab is null)
                {
                    tab = new RibbonTab
                    {
                        Title = $"{objectDisplayTypeName} : {objectName}",
                        Id = $"{typeName}ContextualTab",
                        IsContextualTab = true
                    };
                    ribbon.Tabs.Add(tab);
                }

                tab.IsVisible = true;
                tab.Title = $"{objectDisplayTypeName} : {objectName}";
                tab.IsActive = true;
                ribbon.ActiveTab = tab;
                // The flag is recorded after the build, so the next selection is compared with
                // what the tab now holds.
                ExecuteShowCallback(tab, typeName, isConceptual);
                lastTabWasConceptual = isConceptual;
            }
            else if (!tab.IsVisible)
            {
                // An existing hidden tab with a matching conceptual flag is only shown and
                // activated again; its panels are kept.
                tab.IsVisible = true;
                tab.Title = $"{objectDisplayTypeName} : {objectName}";
                tab.IsActive = true;
                ribbon.ActiveTab = tab;
            }
            // A tab still visible from an object of the same class takes the new object's name.
            tab.Title = $"{objectDisplayTypeName} : {objectName}";

            // Tracked so OnIdle can show it again and a later hide-all can clear it.
            current_tab = tab;

            // Tags set when a panel was built choose the handling. DisableForReadOnlyObject
            // disables every button for references, while
            // HandleVisibleSomeButtonsForReadOnlyObject switches the reference-specific buttons.
            foreach (var panel in tab.Panels)
            {
                if (panel?.Source?.Tag?.ToString() == DisableForReadOnlyObject)
                {
                    SetRibbonButtonsEnabled(panel, !isReferenceObject);
                }
                else if (panel?.Source?.Tag?.ToString() == HandleVisibleSomeButtonsForReadOnlyObject)
                {
                    // A tagged panel with no items is hidden outright.
                    if (panel.Source is null || panel.Source.Items.Count == 0)
                    {
                        panel.IsVisible = false;
                        continue;
                    }
                    else
                    {
                        panel.IsVisible = true;

                        SetRibbonButtonsVisible(panel, isReferenceObject);
                        // The promote button is enabled for references, the only objects it is
                        // shown for; promoting turns the reference into an object of this drawing.
                        SetRibbonButtonEnabled(panel, ID_DD_PromoteReference, isReferenceObject);

                        // hide the whole panel if all the buttons are invisible
                        var isAllButtonsInvisible = true;
                        // Buttons count at top level or inside a row panel. The inner break only
                        // leaves the row, hence the second check after it.
                        foreach (var item in panel.Source.Items)
                        {
                            if (item is RibbonButton btn)
                            {
                                if (btn.IsVisible)
                                {
                                    isAllButtonsInvisible = false;
                                    break;
                                }
                                continue;
                            }
                            else if (item is RibbonRowPanel rowPanel)
                            {
                                foreach (var rowItem in rowPanel.Items)
                                {
                                    if (rowItem is RibbonButton subBtn)
                                    {
                                        if (subBtn.IsVisible)
                                        {
                                            isAllButtonsInvisible = false;
                                            break;
                                        }
                                    }
                                }
                                if (!isAllButtonsInvisible)
                                {
                                    break;
                                }
                            }
                        }
                        if (isAllButtonsInvisible)
                        {
                            panel.IsVisible = false;
                            continue;
                        }
                    }
                }
            }
        }
    }    
}
