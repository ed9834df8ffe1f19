// Stand-in for the host (in-memory): the main window with its commands, icon slots, status bar, controlbars and view sets.
namespace Stubs.Host
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using torneTec.XDeskFrameLib2;

    /// <summary>A connection point: keeps the advised sinks of one event interface and calls them.</summary>
    public class HostConnectionPoint<T> : IConnectionPoint where T : class
    {
        private const int CONNECT_E_NOCONNECTION = unchecked((int)0x80040200);
        private const int E_NOTIMPL = unchecked((int)0x80004001);
        private readonly IConnectionPointContainer m_container;
        private readonly Dictionary<int, T> m_sinks = new Dictionary<int, T>();
        private int m_nextCookie = 1;

        internal HostConnectionPoint(IConnectionPointContainer container) => m_container = container;

        public IEnumerable<T> Sinks => m_sinks.Values;

        /// <summary>Calls every advised sink, in the order they were advised.</summary>
        public void Raise(Action<T> call) => m_sinks.Values.ToList().ForEach(call);

        internal IConnectionPoint Find(Guid riid) =>
            (riid == typeof(T).GUID) ? this : throw new COMException("No connection point for this interface.", CONNECT_E_NOCONNECTION);

        public void Advise(object pUnkSink, out int pdwCookie)
        {
            // A sink that does not implement T makes this cast throw InvalidCastException, and a
            // null sink is stored as is; a COM connection point answers CONNECT_E_CANNOTCONNECT
            // and E_POINTER in these cases.
            m_sinks.Add(m_nextCookie, (T)pUnkSink);
            pdwCookie = m_nextCookie++;
        }

        public void Unadvise(int dwCookie)
        {
            if (!m_sinks.Remove(dwCookie))
            {
                throw new COMException("Unknown cookie.", CONNECT_E_NOCONNECTION);
            }
        }

        public void GetConnectionInterface(out Guid pIID) => pIID = typeof(T).GUID;
        public void GetConnectionPointContainer(out IConnectionPointContainer ppCPC) => ppCPC = m_container;
        /// <summary>Enumerating connections is not offered by this host (E_NOTIMPL), as COM allows.</summary>
        public void EnumConnections(out IEnumConnections ppEnum) => throw NotOffered();

        internal static COMException NotOffered() => new COMException("Enumeration is not offered by this host.", E_NOTIMPL);
    }

    public class HostMainWindow : _MainWindow, IXFMainWindow3, IConnectionPointContainer
    {
        private readonly HostMessageManager m_messages;

        public HostMainWindow(HostMessageManager messages)
        {
            m_messages = messages;
            Events = new HostConnectionPoint<_MainWindowEvents>(this);
            Toolbars = new HostToolbars(Events);
            ViewSets = new HostViewSets(Events);
        }

        public HostConnectionPoint<_MainWindowEvents> Events { get; }
        public int Hwnd { get; set; }
        public HostToolbars Toolbars { get; }
        public HostStatusbar Statusbar { get; } = new HostStatusbar();
        public HostControlbars Controlbars { get; } = new HostControlbars();
        public HostViewSets ViewSets { get; }
        /// <summary>Command ids the kernel executed, in order.</summary>
        public List<int> Executed { get; } = new List<int>();
        /// <summary>Command ids that CanExecuteCommand answers as executable.</summary>
        public HashSet<int> Executable { get; } = new HashSet<int>();
        /// <summary>Icon slots: icon id to HICON / HBITMAP handle.</summary>
        public Dictionary<int, int> Icons { get; } = new Dictionary<int, int>();
        public Dictionary<int, int> Bitmaps { get; } = new Dictionary<int, int>();
        public Dictionary<string, string[]> MenuItemGroups { get; } = new Dictionary<string, string[]>();
        public List<int> ActivatedViews { get; } = new List<int>();

        object _MainWindow.Toolbars => Toolbars;
        object _MainWindow.Statusbar => Statusbar;
        IXFToolbars IXFMainWindow3.Toolbars => Toolbars;
        IXFControlbars IXFMainWindow3.Controlbars => Controlbars;
        IXFViewSets IXFMainWindow3.ViewSets => ViewSets;

        /// <summary>Records the command and routes it to the advised message sinks, as the host executes a command.</summary>
        public void ExecuteCommand(int commandId)
        {
            Executed.Add(commandId);
            m_messages.SendCommand(commandId);
        }
        public int CanExecuteCommand(int commandId) => Executable.Contains(commandId) ? 1 : 0;
        public void SetHicon(int iconId, int hIcon) => Icons[iconId] = hIcon;
        public void SetHbitmap(int iconId, int hBitmap) => Bitmaps[iconId] = hBitmap;

        public int AddHicon(int hIcon)
        {
            int id = NewIconId();
            Icons[id] = hIcon;
            return id;
        }

        public int AddHbitmap(int hBitmap)
        {
            int id = NewIconId();
            Bitmaps[id] = hBitmap;
            return id;
        }

        public string[] GetMenuItemGroups(string menuKey) => MenuItemGroups.TryGetValue(menuKey, out string[] g) ? g : null;
        public void OnActivateView(int hWnd) => ActivatedViews.Add(hWnd);

        public void FindConnectionPoint(ref Guid riid, out IConnectionPoint ppCP) => ppCP = Events.Find(riid);
        public void EnumConnectionPoints(out IEnumConnectionPoints ppEnum) => throw HostConnectionPoint<_MainWindowEvents>.NotOffered();

        private int NewIconId()
        {
            int id = 1;
            while (Icons.ContainsKey(id) || Bitmaps.ContainsKey(id))
            {
                id++;
            }
            return id;
        }
    }

    /// <summary>The status bar: its text and its panes, found by name.</summary>
    public class HostStatusbar : _Statusbar2, _StatusbarPanes2
    {
        public string Text { get; set; }
        public List<HostStatusbarPane> Panes { get; } = new List<HostStatusbarPane>();
        _StatusbarPanes2 _Statusbar2.StatusbarPanes2 => this;

        public HostStatusbarPane AddTextPane(string name) => Add(new HostTextPane(name));
        public HostProgressPane AddProgressPane(string name) => Add(new HostProgressPane(name));
        public int Find(string name) => Panes.FindIndex(p => p.Name == name);
        public _StatusbarPaneBase Item(int index) => Panes[index];

        private T Add<T>(T pane) where T : HostStatusbarPane
        {
            Panes.Add(pane);
            return pane;
        }
    }

    public abstract class HostStatusbarPane : _StatusbarPaneBase
    {
        protected HostStatusbarPane(string name) => Name = name;
        public string Name { get; }
    }

    public class HostTextPane : HostStatusbarPane, _StatusbarExtendedTextPane
    {
        public HostTextPane(string name) : base(name) { }
    }

    public class HostProgressPane : HostStatusbarPane, _StatusbarExtendedProgressPane
    {
        public HostProgressPane(string name) : base(name) { }
    }

    /// <summary>The controlbars: tabs by id, and observers of a tab id's state.</summary>
    public class HostControlbars : IXFControlbars
    {
        private readonly Dictionary<int, Tuple<int, IXFControlbarTabEvents>> m_observers = new Dictionary<int, Tuple<int, IXFControlbarTabEvents>>();
        private int m_nextCookie = 1;

        public Dictionary<int, HostControlbarTab> Tabs { get; } = new Dictionary<int, HostControlbarTab>();
        public IXFControlbarTab FindTabId(int tabId) => Tabs.TryGetValue(tabId, out HostControlbarTab t) ? t : null;

        public int AttachTabIdObserver(int tabId, IXFControlbarTabEvents observer)
        {
            m_observers.Add(m_nextCookie, Tuple.Create(tabId, observer));
            return m_nextCookie++;
        }

        public void DetachObserver(int cookie)
        {
            if (!m_observers.Remove(cookie))
            {
                throw new ArgumentException("Unknown observer cookie.");
            }
        }
    }

    public class HostControlbarTab : IXFControlbarTab
    {
        public string Title { get; set; }
        public HostIcon Icon { get; } = new HostIcon();
        public int Visible { get; set; } = 1;
        public int IsConcealed { get; set; }
        public int DockingOptions { get; set; }
        public EXFCoveredState CoveredState { get; set; } = EXFCoveredState.EXFCoveredStateVisible;
        IXFIcon IXFControlbarTab.Icon => Icon;
    }

    /// <summary>The view sets; each change is told to the main window's sinks.</summary>
    public class HostViewSets : IXFViewSets
    {
        internal HostViewSets(HostConnectionPoint<_MainWindowEvents> events) => Events = events;

        internal HostConnectionPoint<_MainWindowEvents> Events { get; }
        public List<HostViewSet> Items { get; } = new List<HostViewSet>();
        public int Count => Items.Count;
        public IXFViewSet Item(int index) => Items[index];
        public IXFViewSet ActiveViewSet => Items.FirstOrDefault(v => null != v && v.Active);

        public HostViewSet Add(Guid id)
        {
            HostViewSet v = new HostViewSet(this, id);
            Items.Add(v);
            v.Tell(EXFViewSetStateChange.XFViewSetState_Set);
            return v;
        }

        public void Remove(HostViewSet viewSet)
        {
            Items.Remove(viewSet);
            viewSet.Tell(EXFViewSetStateChange.XFViewSetState_Delete);
        }
    }

    public class HostViewSet : IXFViewSet
    {
        private readonly HostViewSets m_owner;
        private bool m_isEnabled = true;
        private bool m_isConcealed;

        internal HostViewSet(HostViewSets owner, Guid id)
        {
            m_owner = owner;
            Id = id;
        }

        public Guid Id { get; }
        public bool Active { get; private set; }

        public bool IsEnabled
        {
            get => m_isEnabled;
            set
            {
                m_isEnabled = value;
                Tell(EXFViewSetStateChange.XFViewSetState_EnabledStateChanged);
            }
        }

        public bool IsConcealed
        {
            get => m_isConcealed;
            set
            {
                m_isConcealed = value;
                Tell(EXFViewSetStateChange.XFViewSetState_ConcealmentStateChanged);
            }
        }

        /// <summary>Makes this the one active view set.</summary>
        public void Activate()
        {
            foreach (HostViewSet v in m_owner.Items.Where(v => v.Active && v != this).ToList())
            {
                v.Active = false;
                v.Tell(EXFViewSetStateChange.XFViewSetState_ActiveStateChanged);
            }
            Active = true;
            Tell(EXFViewSetStateChange.XFViewSetState_ActiveStateChanged);
            m_owner.Events.Raise(s => s.ViewSetActivated(this));
        }

        internal void Tell(EXFViewSetStateChange change) => m_owner.Events.Raise(s => s.ViewSetStateChange(this, change));
    }
}
