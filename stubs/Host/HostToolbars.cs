// Stand-in for the host (in-memory): the main window's toolbars with their commands, controls and ribbon.
namespace Stubs.Host
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using torneTec.XDeskFrameLib2;

    /// <summary>An icon slot of the host; keeps the handles it is given.</summary>
    public class HostIcon : IXFIcon
    {
        public int Hicon { get; private set; }
        public int Hbitmap { get; private set; }
        public void SetHicon(int hIcon) => Hicon = hIcon;
        public void SetHbitmap(int hBitmap) => Hbitmap = hBitmap;
    }

    /// <summary>A command the host knows, defined through <see cref="HostToolbars.DefineCommand"/>.</summary>
    public class HostCommand : IXFCommand
    {
        public HostCommand(int commandId) => CommandID = commandId;
        public int CommandID { get; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string Tooltip { get; set; }
        public string Category { get; set; }
        public int Visible { get; set; } = 1;
        public int HelpId { get; set; }
        public HostIcon Icon { get; } = new HostIcon();
        IXFIcon IXFCommand.Icon => Icon;
    }

    /// <summary>The toolbars of the main window.</summary>
    public class HostToolbars : IXFToolbars
    {
        private readonly Dictionary<int, IXFToolbarsEvents> m_observers = new Dictionary<int, IXFToolbarsEvents>();
        private int m_nextCookie = 1;

        internal HostToolbars(HostConnectionPoint<_MainWindowEvents> events) => Ribbon = new HostRibbon(events);

        public Dictionary<int, HostCommand> Commands { get; } = new Dictionary<int, HostCommand>();
        /// <summary>The toolbar that holds the initial controls.</summary>
        public HostToolbar InitialToolbar { get; } = new HostToolbar();
        public int HasRibbon { get; set; }
        public HostRibbon Ribbon { get; }
        public List<string> ExtensionsFiles { get; } = new List<string>();
        public int PeekPopupCloseCount { get; private set; }
        public IEnumerable<IXFToolbarsEvents> Observers => m_observers.Values;

        public HostCommand DefineCommand(int commandId, string title, string description = null, string tooltip = null, string category = null, int helpId = 0)
        {
            HostCommand c = new HostCommand(commandId) { Title = title, Description = description, Tooltip = tooltip, Category = category, HelpId = helpId };
            Commands[commandId] = c;
            return c;
        }

        /// <summary>Null for an id the host doesn't know.</summary>
        public IXFCommand GetCommand(int commandId) => Commands.TryGetValue(commandId, out HostCommand c) ? c : null;

        public IXFToolbarControls InitialControls => InitialToolbar.Controls;
        IXFRibbon IXFToolbars.Ribbon => (0 != HasRibbon) ? Ribbon : null;

        public object FindControl(EXFToolbarControlType type, int commandId, int reserved) =>
            InitialToolbar.AllControls().FirstOrDefault(c => c.Type == type && c.CommandID == commandId);

        public void ShowControl(int commandId, int visible)
        {
            foreach (HostControl c in InitialToolbar.AllControls().Where(c => c.CommandID == commandId))
            {
                c.Visible = visible;
            }
        }

        public void AddCustomUIExtensionsFile(string path) => ExtensionsFiles.Add(path);

        public int AttachObserver(IXFToolbarsEvents observer)
        {
            m_observers.Add(m_nextCookie, observer);
            return m_nextCookie++;
        }

        public void DetachObserver(int cookie)
        {
            if (!m_observers.Remove(cookie))
            {
                throw new ArgumentException("Unknown observer cookie.");
            }
        }

        public void CloseNavigationBarPeekPopup() => PeekPopupCloseCount++;

        /// <summary>
        /// Opens a menu expander as the host does: its previous temporary items go, then every observer is asked
        /// for new ones (only a button marked dynamic is asked). Returns the temporary items now after it.
        /// </summary>
        public List<HostControl> OpenMenuExpander(HostButton expander)
        {
            HostControls controls = expander.Parent.Controls;
            controls.Items.Where(c => c.Expander == expander).ToList().ForEach(controls.Remove);
            if (0 != expander.Dynamic)
            {
                foreach (IXFToolbarsEvents o in m_observers.Values.ToList())
                {
                    o.CreateTemporaryItems(expander);
                }
            }
            return controls.Items.Where(c => c.Expander == expander).ToList();
        }
    }

    /// <summary>A toolbar (or a popup's child toolbar) and its controls.</summary>
    public class HostToolbar : IXFToolbar
    {
        public HostToolbar() => Controls = new HostControls(this);
        public HostControls Controls { get; }
        IXFToolbarControls IXFToolbar.Controls => Controls;

        internal IEnumerable<HostControl> AllControls() =>
            Controls.Items.SelectMany(c => new[] { c }.Concat((c as HostPopup)?.ChildToolbar.AllControls() ?? Enumerable.Empty<HostControl>()));
    }

    public class HostControls : IXFToolbarControls
    {
        internal HostControls(HostToolbar toolbar) => Toolbar = toolbar;
        public HostToolbar Toolbar { get; }
        public List<HostControl> Items { get; } = new List<HostControl>();

        public object CreateControl(int commandId, EXFToolbarControlType type, int index) => Insert(commandId, type, index, null);

        public object CreateTemporaryControl(IXFToolbarButton expanderButton, int commandId, EXFToolbarControlType type, int index) =>
            Insert(commandId, type, index, (HostButton)expanderButton);

        /// <summary>Takes a control out; it is no longer valid.</summary>
        public void Remove(HostControl control)
        {
            Items.Remove(control);
            control.Parent = null;
        }

        private HostControl Insert(int commandId, EXFToolbarControlType type, int index, HostButton expander)
        {
            HostControl c;
            switch (type)
            {
                case EXFToolbarControlType.xftbctPopup: c = new HostPopup(); break;
                case EXFToolbarControlType.xftbctEdit: c = new HostEdit(); break;
                case EXFToolbarControlType.xftbctComboBox: c = new HostComboBox(); break;
                default: c = new HostButton(); break;
            }
            c.Type = type;
            c.CommandID = commandId;
            c.Expander = expander;
            c.Parent = Toolbar;
            Items.Insert((0 <= index && index < Items.Count) ? index : Items.Count, c);
            return c;
        }
    }

    /// <summary>A toolbar control with the properties every kind shares.</summary>
    public abstract class HostControl : IXFToolbarControl
    {
        public EXFToolbarControlType Type { get; internal set; }
        public int CommandID { get; internal set; }
        /// <summary>The menu expander a temporary control belongs to; null for a lasting one.</summary>
        public HostButton Expander { get; internal set; }
        public HostToolbar Parent { get; internal set; }
        public int Index => Parent.Controls.Items.IndexOf(this);
        public int IsValid => (null != Parent) ? 1 : 0;
        public string Title { get; set; }
        public string Description { get; set; }
        public string Tooltip { get; set; }
        public string Category { get; set; }
        public int HelpId { get; set; }
        public int IconId { get; set; }
        public int TempIconId { get; set; }
        public int BeginGroup { get; set; }
        public int Visible { get; set; } = 1;
    }

    /// <summary>A button or a menu expander.</summary>
    public class HostButton : HostControl, IXFToolbarButton
    {
        public List<IXFToolbarButtonEvents> Sinks { get; } = new List<IXFToolbarButtonEvents>();
        public int Dynamic { get; set; }
        public int IsEnabled { get; set; } = 1;
        public int IsChecked { get; set; }
        public int IsDefaultItem { get; set; }
        public int ShortcutKey { get; set; }
        IXFToolbar IXFToolbarButton.Parent => Parent;
        public void AdviseEvents(IXFToolbarButtonEvents events) => Sinks.Add(events);

        /// <summary>The user clicks the button: its advised sinks execute.</summary>
        public void Click() => Sinks.ForEach(s => s.Execute(this));

        /// <summary>The host refreshes the button: its advised sinks update its state.</summary>
        public void UpdateState() => Sinks.ForEach(s => s.UpdateState(this));
    }

    public class HostPopup : HostControl, IXFToolbarPopupButton
    {
        public HostToolbar ChildToolbar { get; } = new HostToolbar();
        public int[] GroupSeparators { get; private set; }
        IXFToolbar IXFToolbarPopupButton.ChildToolbar => ChildToolbar;
        public void SetGroupSeparators(int[] separators) => GroupSeparators = separators;
    }

    public class HostEdit : HostControl, IXFToolbarEdit
    {
        public string EditText { get; set; }
        public string EditHint { get; set; }
        public int Width { get; set; }
    }

    public class HostComboBox : HostControl, IXFToolbarComboBox
    {
        public List<string> Strings { get; } = new List<string>();
        public int CurrentSelection { get; set; } = -1;
        public int HasEditControl { get; set; }
        public string EditText { get; set; }
        public string EditHint { get; set; }
        public int AutoComplete { get; set; }
        public int Width { get; set; }
        public int DropDownWidth { get; set; }
        public int DropDownItemCount { get; set; }

        public void ClearItems()
        {
            Strings.Clear();
            CurrentSelection = -1;
        }

        public void DeleteItem(int index)
        {
            Strings.RemoveAt(index);
            CurrentSelection = (CurrentSelection == index) ? -1 : (CurrentSelection > index ? CurrentSelection - 1 : CurrentSelection);
        }

        public void InsertString(string text, int index) => Strings.Insert((0 <= index) ? index : Strings.Count, text);
    }

    /// <summary>The ribbon: selected tab, tab and group visibility, backstage tab windows.</summary>
    public class HostRibbon : IXFRibbon
    {
        private readonly HostConnectionPoint<_MainWindowEvents> m_events;
        private int m_selectedTabId;

        internal HostRibbon(HostConnectionPoint<_MainWindowEvents> events) => m_events = events;

        /// <summary>The ribbon's tabs and groups are the keys; other ids are rejected.</summary>
        public Dictionary<int, bool> TabVisible { get; } = new Dictionary<int, bool>();
        public Dictionary<int, bool> GroupVisible { get; } = new Dictionary<int, bool>();
        public Dictionary<int, object> BackstageWindows { get; } = new Dictionary<int, object>();
        /// <summary>The backstage tab shown; null while the backstage view is closed.</summary>
        public int? ActiveBackstageTab { get; private set; }

        /// <summary>Selecting a tab (by the user or the kernel) tells the main window's sinks.</summary>
        public int SelectedTabID
        {
            get => m_selectedTabId;
            set
            {
                m_selectedTabId = Known(TabVisible, value);
                m_events.Raise(s => s.RibbonTabSelected(value));
            }
        }

        public void ShowTab(int tabId, int visible) => TabVisible[Known(TabVisible, tabId)] = (0 != visible);
        public void ShowGroup(int groupId, int visible) => GroupVisible[Known(GroupVisible, groupId)] = (0 != visible);
        public void AddBackstageTabWindow(int tabId, object window) => BackstageWindows.Add(tabId, window);

        public void ActivateBackstageTabWindow(int tabId) =>
            ActiveBackstageTab = BackstageWindows.ContainsKey(tabId) ? tabId : throw new ArgumentException("No backstage tab window " + tabId + ".");

        public void CloseBackstageView() => ActiveBackstageTab = null;

        /// <summary>The user opens the backstage view: the main window's sinks hear that it loads.</summary>
        public void LoadBackstage() => m_events.Raise(s => s.RibbonBackstageLoading());

        private static int Known(Dictionary<int, bool> ids, int id) =>
            ids.ContainsKey(id) ? id : throw new ArgumentException("The ribbon has no tab or group " + id + ".");
    }
}
