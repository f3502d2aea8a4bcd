// Stand-in for the host's ribbon control, tabs and panels (Autodesk.Windows ribbon object model).
using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace Autodesk.Windows
{
    public partial class RibbonControl
    {
        private RibbonTab activeTab;

        public RibbonTabCollection Tabs { get; } = new RibbonTabCollection();

        public RibbonTab ActiveTab
        {
            get { return activeTab; }
            set
            {
                if (activeTab != null && activeTab != value)
                {
                    activeTab.IsActive = false;
                }
                activeTab = value;
                if (value != null)
                {
                    value.IsActive = true;
                }
            }
        }

        public RibbonTab FindTab(string id)
        {
            return Tabs.FirstOrDefault(t => t.Id == id);
        }

        /// <summary>
        /// The isModal argument is ignored in this stub, while the host's ribbon uses it to show
        /// the contextual tab modally; here the tab is only added to Tabs if absent, made visible,
        /// and activated when asked.
        /// </summary>
        public void ShowContextualTab(RibbonTab tab, bool isModal, bool activate)
        {
            if (!Tabs.Contains(tab))
            {
                Tabs.Add(tab);
            }
            tab.IsVisible = true;
            if (activate)
            {
                ActiveTab = tab;
            }
        }
    }

    public partial class RibbonTab
    {
        private bool isActive;

        public string Id { get; set; }
        public string Title { get; set; }
        public bool IsContextualTab { get; set; }
        public bool IsVisible { get; set; } = true;
        public RibbonPanelCollection Panels { get; } = new RibbonPanelCollection();

        public bool IsActive
        {
            get { return isActive; }
            set
            {
                var activated = value && !isActive;
                isActive = value;
                if (activated)
                {
                    Activated?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public event EventHandler Activated;

        public RibbonPanel FindPanel(string id)
        {
            return Panels.FirstOrDefault(p => p.Source?.Id == id);
        }
    }

    public partial class RibbonPanel
    {
        public RibbonPanelSource Source { get; set; }
        public bool IsVisible { get; set; } = true;
    }

    public partial class RibbonPanelSource
    {
        public string Title { get; set; }
        public string Id { get; set; }
        public object Tag { get; set; }
        public RibbonItemCollection Items { get; } = new RibbonItemCollection();
        public bool IsSlideOutPanelVisible { get; set; }
    }

    public partial class RibbonTabCollection : ObservableCollection<RibbonTab>
    {
    }

    public partial class RibbonPanelCollection : ObservableCollection<RibbonPanel>
    {
    }

    public partial class RibbonItemCollection : ObservableCollection<RibbonItem>
    {
    }
}
