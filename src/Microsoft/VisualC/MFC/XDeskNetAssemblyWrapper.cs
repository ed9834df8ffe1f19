/*
 * Wraps a native window pointer as a Windows Forms IWin32Window, and provides a static Frame
 * gateway plus a per-component Application facade over a COM host application. Frame keeps one
 * host object shared by every caller: Connect and Disconnect count components, the first non-null
 * host is kept, and when the count reaches zero the host and the cached message handler are
 * cleared. Many Frame members cast that host to _Application and go through its MainWindow, so
 * they need a prior Connect with a non-null host. Application subscribes to the host's application
 * and main-window connection points when built and unsubscribes in Disconnect. It lazily builds
 * wrappers for view sets, status bar, ribbon, variables and document commands, which Disconnect
 * releases. Menu expanders attach a toolbar observer on first use, so the host's
 * CreateTemporaryItems callback reaches the expander with the matching command id.
 */
namespace Microsoft.VisualC.MFC {
    using System;
    using System.Windows.Forms;
    
    
    /// <summary>
    /// Lets a raw native window pointer be passed wherever Windows Forms expects an IWin32Window.
    /// </summary>
    public class CWin32Window : IWin32Window {
        
        /// <summary>
        /// Stored exactly as given, with no check, so a null pointer is accepted.
        /// </summary>
        private unsafe HWND__* m_hWnd;
        
        public unsafe CWin32Window(HWND__* hWnd) {
            this.m_hWnd = hWnd;
        }
        
        public virtual unsafe IntPtr Handle {
            get {
                // Reinterprets the pointer value as an IntPtr; a wrapper built from null yields
                // IntPtr.Zero.
                return ((System.IntPtr)((void*)(this.m_hWnd)));
            }
        }
    }
}
namespace torneTec.XDeskFrame.Component {
    using torneTec.Common;
    using torneTec.Common.FrameComponent;
    using torneTec.Common.HelpAccess;
    using torneTec.Common.Keyboard;
    using torneTec.Common.MessageHandler;
    using torneTec.XDeskFrameLib2;
    using System;
    using System.Drawing;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    
    /// <summary>
    /// All fields are static, so every component using this class shares one host, one message
    /// handler and one component count.
    /// </summary>
    internal static class Frame {
        
        private static int MessageModuleNr;
        
        private static int MessageSubmoduleNr;
        
        private static string MessageModuleName;

        /// <summary>
        /// Number of Connect calls minus Disconnect calls; Disconnect treats any value at or below
        /// zero as no components left.
        /// </summary>
        private static int g_iComponentCount;
        
        private static IXFApplication g_host;
        
        private static IMessageHandler g_messageHandler;
        
        private static IPredefinedFrameCommands g_predefinedCommands;
        
        /// <summary>
        /// True from the first Connect with a non-null host until the count drops to zero.
        /// </summary>
        internal static bool IsConnected {
            [return: MarshalAs(UnmanagedType.U1)]
            get {
                return (null != g_host);
            }
        }
        
        internal static IXFApplication Host {
            get {
                return g_host;
            }
        }
        
        internal static IXFMainWindow3 MainWindow {
            get {
                // With no host the cast yields null and reading MainWindow throws
                // NullReferenceException; a main window lacking IXFMainWindow3 makes the cast
                // throw.
                return ((IXFMainWindow3)(((_Application)(g_host)).MainWindow));
            }
        }
        
        internal static IKeyboardManager KeyboardManager {
            get {
                object obj = null;
                // The host is asked for an object implementing the interface named by this GUID; a
                // fresh query runs on every access and nothing is cached.
                Guid iid = typeof(IKeyboardManager).GUID;
                g_host.GetKeyboardManager(ref iid, out obj);
                return ((IKeyboardManager)(obj));
            }
        }
        
        internal static IFileManager FileManager {
            get {
                object obj = null;
                Guid iid = typeof(IFileManager).GUID;
                g_host.GetFileManager(ref iid, out obj);
                return ((IFileManager)(obj));
            }
        }
        
        internal static IHelpManager HelpManager {
            get {
                object obj = null;
                Guid iid = typeof(IHelpManager).GUID;
                g_host.GetHelpManager(ref iid, out obj);
                return ((IHelpManager)(obj));
            }
        }
        
        internal static IXFRibbon Ribbon {
            get {
                IXFRibbon result = null;
                IXFToolbars toolbars = ((IXFToolbars)(((_Application)(g_host)).MainWindow.Toolbars));
                // HasRibbon is an integer flag where any nonzero value means present; without a
                // ribbon this property returns null, so callers must handle null.
                if ((0 != toolbars.HasRibbon)) {
                    result = toolbars.Ribbon;
                }
                return result;
            }
        }
        
        internal static IXFViewSets ViewSets {
            get {
                return ((IXFMainWindow3)(((_Application)(g_host)).MainWindow)).ViewSets;
            }
        }
        
        internal static IMessageHandler MessageHandler {
            get {
                // Created lazily and only while connected; with no host and nothing cached this
                // returns null.
                if (((null == g_messageHandler) 
                            && Frame.IsConnected)) {
                    g_messageHandler = MessageHandlerFactory.CreateMessageHandler(MessageModuleNr, MessageSubmoduleNr, MessageModuleName);
                }
                return g_messageHandler;
            }
        }
        
        internal static IPredefinedFrameCommands PredefinedCommands {
            get {
                // Built once and, unlike the message handler, never cleared by Disconnect.
                if ((null == g_predefinedCommands)) {
                    g_predefinedCommands = new PredefinedCommands();
                }
                return g_predefinedCommands;
            }
        }
        
        internal static IFrameCommand GetCommand(int commandId) {
            // Each call wraps the host command in a new Command object; an unknown id throws
            // ArgumentException rather than returning null.
            IXFCommand xfCommand = Frame.MainWindow.Toolbars.GetCommand(commandId);
            if ((null == xfCommand)) {
                throw new ArgumentException("Command not found.");
            }
            return new Command(xfCommand);
        }
        
        internal static unsafe void SetIcon(int iconId, Icon icon) {
            try {
                // The icon's handle stays owned by the caller; nothing here destroys it.
                IntPtr handle = icon.Handle;
                HICON__* hIconPointer = ((HICON__*)(handle.ToPointer()));
                if ((hIconPointer != null)) {
                    Frame.MainWindow.SetHicon(iconId, ((int)(hIconPointer)));
                }
            }
            catch (Exception ex) {
                // Failures are logged, not rethrown, so a failed call returns normally and the
                // icon is left as it was.
                Log.Exception(ex, null, "d:\\_build\\_work\\197\\s\\Sources\\BaseLibraries\\XDeskBaseLibraries\\ComponentKernelNET" +
                            "\\Sources\\Frame.cpp", 174);
            }
        }
        
        internal static unsafe void SetBitmap(int iconId, Bitmap bitmap) {
            try {
                // GetHbitmap creates a new GDI bitmap on every call; the caller's Bitmap is not
                // affected.
                IntPtr hbitmap = bitmap.GetHbitmap();
                HBITMAP__* hBitmap = ((HBITMAP__*)(hbitmap.ToPointer()));
                if ((hBitmap != null)) {
                    try {
                        Frame.MainWindow.SetHbitmap(iconId, ((int)(hBitmap)));
                    }
                    finally {
                        // Runs whether the host call succeeds or throws, so the bitmap made by
                        // GetHbitmap above is always handed to DeleteObject.
                        Module1.DeleteObject(((void*)(hBitmap)));
                    }
                }
            }
            catch (Exception ex) {
                Log.Exception(ex, null, "d:\\_build\\_work\\197\\s\\Sources\\BaseLibraries\\XDeskBaseLibraries\\ComponentKernelNET" +
                            "\\Sources\\Frame.cpp", 198);
            }
        }
        
        /// <summary>
        /// Returns the id the host assigns to the added icon; 0 means nothing was added, either
        /// because the handle was null or because an exception was logged.
        /// </summary>
        internal static unsafe int AddTemporaryIcon(Icon icon) {
            int result = 0;
            try {
                IntPtr handle = icon.Handle;
                HICON__* hIconPointer = ((HICON__*)(handle.ToPointer()));
                if ((hIconPointer != null)) {
                    result = Frame.MainWindow.AddHicon(((int)(hIconPointer)));
                }
            }
            catch (Exception ex) {
                Log.Exception(ex, null, "d:\\_build\\_work\\197\\s\\Sources\\BaseLibraries\\XDeskBaseLibraries\\ComponentKernelNET" +
                            "\\Sources\\Frame.cpp", 216);
            }
            return result;
        }
        
        /// <summary>
        /// Same result rule as AddTemporaryIcon, and the GetHbitmap copy goes to DeleteObject in
        /// the finally block, as in SetBitmap.
        /// </summary>
        internal static unsafe int AddTemporaryBitmap(Bitmap bitmap) {
            int result = 0;
            try {
                IntPtr hbitmap = bitmap.GetHbitmap();
                HBITMAP__* hBitmap = ((HBITMAP__*)(hbitmap.ToPointer()));
                if ((hBitmap != null)) {
                    try {
                        result = Frame.MainWindow.AddHbitmap(((int)(hBitmap)));
                    }
                    finally {
                        Module1.DeleteObject(((void*)(hBitmap)));
                    }
                }
            }
            catch (Exception ex) {
                Log.Exception(ex, null, "d:\\_build\\_work\\197\\s\\Sources\\BaseLibraries\\XDeskBaseLibraries\\ComponentKernelNET" +
                            "\\Sources\\Frame.cpp", 242);
            }
            return result;
        }
        
        internal static void ShowControls(int[] commandIds, [MarshalAs(UnmanagedType.U1)] bool visible) {
            IXFToolbars xfToolbars = null;
            try {
                // Without a host or with a null array this does nothing and reports nothing.
                if (((null != Frame.g_host) 
                            && (null != commandIds))) {
                    xfToolbars = ((IXFToolbars)(((_Application)(Frame.g_host)).MainWindow.Toolbars));
                    for (int index = 0; (index < commandIds.Length); index = (index + 1)) {
                        int cmdId = commandIds[index];
                        // The flag is sent as 1 or 0. If the host throws partway, earlier ids keep
                        // their new state: with ids {10, 20, 30} and a failure at 20, only 10 has
                        // changed.
                        xfToolbars.ShowControl(cmdId, (visible ? 1 : 0));
                    }
                }
            }
            catch (Exception ex) {
                Log.Exception(ex, null, "d:\\_build\\_work\\197\\s\\Sources\\BaseLibraries\\XDeskBaseLibraries\\ComponentKernelNET" +
                            "\\Sources\\Frame.cpp", 157);
            }
        }
        
        internal static torneTec.Common.FrameComponent.IKeyboardContext CreateKeyboardContext(string name) {
            // Null and empty names are rejected; whitespace-only names pass.
            if (string.IsNullOrEmpty(name)) {
                throw new ArgumentException("Invalid keyboard context name.");
            }
            return new KeyboardContext(name);
        }
        
        internal static void Connect(IXFApplication host) {
            // The count rises even when host is null. Only the first non-null host is kept:
            // Connect(A), Connect(B) leaves host A with count 2; one Disconnect leaves A with
            // count 1, and a second clears it.
            g_iComponentCount = (g_iComponentCount + 1);
            if (((null == g_host) 
                        && (null != host))) {
                g_host = host;
            }
        }
        
        internal static void Disconnect() {
            g_iComponentCount = (g_iComponentCount - 1);
            if ((0 >= g_iComponentCount)) {
                // The message handler is dropped with the host so that a later Connect builds a
                // new one.
                g_messageHandler = null;
                g_host = null;
            }
        }
        
        static Frame() {
            // These values are passed unchanged to MessageHandlerFactory when the message handler
            // is first created.
            MessageSubmoduleNr = 2;
            MessageModuleNr = 49;
            MessageModuleName = "ComponentKernelNET";
            g_iComponentCount = 0;
        }
    }
    
    /// <summary>
    /// Implements the host's event-sink interfaces itself, so this object is what gets passed to
    /// Advise and AttachObserver.
    /// </summary>
    internal class Application : IApplication, ICustomUI, _ApplicationEvents, _MainWindowEvents, IXFToolbarsEvents {
        
        private EventHandler<EventArgs> m_eventIsVisibleChanged;
        
        private EventHandler<EventArgs> m_eventClosingMultipleDocuments;
        
        private EventHandler<EventArgs> m_eventClosedMultipleDocuments;
        
        private ComponentSite m_site;
        
        private ViewSets m_viewSets;
        
        private StatusBar m_statusBar;
        
        private Ribbon m_ribbon;
        
        private ApplicationVariables m_applicationVariables;
        
        private DocumentCommands m_documentCommands;
        
        private System.Collections.Generic.List<MenuExpander> m_menuExpanders;
        
        /// <summary>
        /// Cookies returned by Advise and AttachObserver; each one is needed later to unsubscribe
        /// from the same source.
        /// </summary>
        private int m_applicationEventsCookie;
        
        private int m_mainWindowEventCookie;
        
        private int m_toolbarEventsCookie;
        
        public virtual string Name {
            get {
                return ((_Application)(Frame.Host)).Name;
            }
        }
        
        public virtual string Version {
            get {
                return ((_Application)(Frame.Host)).Version;
            }
        }
        
        public virtual bool IsVisible {
            [return: MarshalAs(UnmanagedType.U1)]
            get {
                // The host reports visibility as a number, and Convert.ToBoolean maps any nonzero
                // value to true.
                return Convert.ToBoolean(((_Application)(Frame.Host)).Visible);
            }
        }
        
        public virtual IViewSets ViewSets {
            get {
                return this.GetViewSets();
            }
        }
        
        public virtual IStatusBar StatusBar {
            get {
                // Cached until Disconnect, which disconnects and clears it; a later read builds a
                // new wrapper.
                if ((null == m_statusBar)) {
                    _Statusbar2 statusbar = ((_Statusbar2)(GetMainWindow().Statusbar));
                    m_statusBar = new StatusBar(statusbar);
                }
                return m_statusBar;
            }
        }
        
        public virtual IRibbon Ribbon {
            get {
                return this.GetRibbon();
            }
        }
        
        /// <summary>
        /// Built once and reused until Disconnect, which clears it.
        /// </summary>
        public virtual IApplicationVariables Variables {
            get {
                if ((null == m_applicationVariables)) {
                    m_applicationVariables = new ApplicationVariables(((_Application)(Frame.Host)).Variables);
                }
                return m_applicationVariables;
            }
        }
        
        public virtual IntPtr MainWindowHandle {
            get {
                // The host's integer window handle is widened into an IntPtr.
                return new IntPtr(GetMainWindow().Hwnd);
            }
        }
        
        public virtual IDocumentCommands DocumentCommands {
            get {
                return this.GetDocumentCommands();
            }
        }
        
        public virtual IApplicationCommands ApplicationCommands {
            get {
                // Returns the same cached DocumentCommands object as the DocumentCommands
                // property.
                return this.GetDocumentCommands();
            }
        }
        
        public virtual void SetIcon(int iconId, Bitmap bitmap) {
            Frame.SetBitmap(iconId, bitmap);
        }
        
        public virtual void SetIcon(int iconId, Icon icon) {
            Frame.SetIcon(iconId, icon);
        }
        
        public virtual event EventHandler<EventArgs> IsVisibleChanged {
            // Synchronized accessors lock on this instance, so concurrent subscribers cannot lose
            // each other's handlers.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add {
                m_eventIsVisibleChanged = ((EventHandler<EventArgs>)(Delegate.Combine(m_eventIsVisibleChanged, value)));
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove {
                m_eventIsVisibleChanged = ((EventHandler<EventArgs>)(Delegate.Remove(m_eventIsVisibleChanged, value)));
            }
        }

        [SpecialName()]
        protected virtual void raise_IsVisibleChanged(object value0, EventArgs value1) {
            // Copying the field to a local first means a concurrent remove cannot null it between
            // the check and the call.
            EventHandler<EventArgs> handler = m_eventIsVisibleChanged;
            if ((handler != null)) {
                handler(value0, value1);
            }
        }

        public virtual event EventHandler<EventArgs> ClosingMultipleDocuments {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add {
                m_eventClosingMultipleDocuments = ((EventHandler<EventArgs>)(Delegate.Combine(m_eventClosingMultipleDocuments, value)));
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove {
                m_eventClosingMultipleDocuments = ((EventHandler<EventArgs>)(Delegate.Remove(m_eventClosingMultipleDocuments, value)));
            }
        }

        [SpecialName()]
        protected virtual void raise_ClosingMultipleDocuments(object value0, EventArgs value1) {
            EventHandler<EventArgs> handler = m_eventClosingMultipleDocuments;
            if ((handler != null)) {
                handler(value0, value1);
            }
        }

        public virtual event EventHandler<EventArgs> ClosedMultipleDocuments {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add {
                m_eventClosedMultipleDocuments = ((EventHandler<EventArgs>)(Delegate.Combine(m_eventClosedMultipleDocuments, value)));
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove {
                m_eventClosedMultipleDocuments = ((EventHandler<EventArgs>)(Delegate.Remove(m_eventClosedMultipleDocuments, value)));
            }
        }

        [SpecialName()]
        protected virtual void raise_ClosedMultipleDocuments(object value0, EventArgs value1) {
            EventHandler<EventArgs> handler = m_eventClosedMultipleDocuments;
            if ((handler != null)) {
                handler(value0, value1);
            }
        }
        
        public virtual void AddExtensionsFile(string path) {
            ((IXFToolbars)(GetMainWindow().Toolbars)).AddCustomUIExtensionsFile(path);
        }
        
        /// <summary>
        /// Requires Frame to be connected, because Frame.Host and GetMainWindow are used right
        /// away; toolbar events are not subscribed here but later, in AddMenuExpander.
        /// </summary>
        internal Application(ComponentSite site) {
            IConnectionPoint cp;
            this.m_site = site;
            m_applicationEventsCookie = 0;
            m_mainWindowEventCookie = 0;
            m_toolbarEventsCookie = 0;
            IConnectionPointContainer cpc = ((IConnectionPointContainer)(Frame.Host));
            Guid iid = typeof(_ApplicationEvents).GUID;
            cpc.FindConnectionPoint(ref iid, out cp);
            // This object receives _ApplicationEvents calls from now on, until Disconnect calls
            // Unadvise with this cookie.
            cp.Advise(this, out m_applicationEventsCookie);
            cpc = ((IConnectionPointContainer)(GetMainWindow()));
            iid = typeof(_MainWindowEvents).GUID;
            cpc.FindConnectionPoint(ref iid, out cp);
            cp.Advise(this, out m_mainWindowEventCookie);
        }
        
        internal void Disconnect() {
            IConnectionPoint cp;
            // Clearing m_site at the end makes a second call do nothing. If Frame is already
            // disconnected, the subscriptions and cached wrappers are left untouched.
            if (((null != m_site) 
                        && Frame.IsConnected)) {
                IConnectionPointContainer cpc = ((IConnectionPointContainer)(Frame.Host));
                Guid iid = typeof(_ApplicationEvents).GUID;
                cpc.FindConnectionPoint(ref iid, out cp);
                cp.Unadvise(m_applicationEventsCookie);
                cpc = ((IConnectionPointContainer)(GetMainWindow()));
                iid = typeof(_MainWindowEvents).GUID;
                cpc.FindConnectionPoint(ref iid, out cp);
                cp.Unadvise(m_mainWindowEventCookie);
                // The toolbar cookie is valid only if AddMenuExpander ran, which is exactly when
                // the list exists.
                if ((null != m_menuExpanders)) {
                    ((IXFToolbars)(GetMainWindow().Toolbars)).DetachObserver(m_toolbarEventsCookie);
                    m_menuExpanders = null;
                }
                // Each wrapper is disconnected before its field is cleared, so the next property
                // read builds a new wrapper.
                ViewSets viewSets = m_viewSets;
                if ((null != viewSets)) {
                    viewSets.Disconnect();
                    m_viewSets = null;
                }
                StatusBar statusBar = m_statusBar;
                if ((null != statusBar)) {
                    statusBar.Disconnect();
                    m_statusBar = null;
                }
                Ribbon ribbon = m_ribbon;
                if ((null != ribbon)) {
                    ribbon.Disconnect();
                    m_ribbon = null;
                }
                ApplicationVariables variables = m_applicationVariables;
                if ((null != variables)) {
                    variables.Disconnect();
                    m_applicationVariables = null;
                }
                m_documentCommands = null;
                m_site = null;
            }
        }
        
        /// <summary>
        /// The first call attaches this object as toolbar observer. Ids are not checked for
        /// duplicates; when two expanders share an id, only the first added receives
        /// CreateTemporaryItems.
        /// </summary>
        internal IMenuExpander AddMenuExpander(int commandId) {
            if ((null == m_menuExpanders)) {
                m_menuExpanders = new System.Collections.Generic.List<MenuExpander>();
                m_toolbarEventsCookie = ((IXFToolbars)(GetMainWindow().Toolbars)).AttachObserver(this);
            }
            MenuExpander item = new MenuExpander(commandId);
            m_menuExpanders.Add(item);
            return item;
        }
        
        /// <summary>
        /// Asks each expander in insertion order and stops at the first non-null binding; it
        /// returns null when there are no expanders or none matches.
        /// </summary>
        internal FrameCommandBinding TryGetBinding(int commandId) {
            FrameCommandBinding result = null;
            System.Collections.Generic.List<MenuExpander> expanders = m_menuExpanders;
            if ((null != expanders)) {
                System.Collections.Generic.List<MenuExpander>.Enumerator enumerator = expanders.GetEnumerator();
                if (enumerator.MoveNext()) {
                    do {
                        result = enumerator.Current.TryGetBinding(commandId);
                    }
                    while (((null == result) 
                                && enumerator.MoveNext()));
                }
            }
            return result;
        }
        
        internal void CreateBackstageWindows() {
            ComponentSite site = this.m_site;
            if ((null != site)) {
                site.CreateBackstageWindows();
            }
        }
        
        private static _MainWindow GetMainWindow() {
            return ((_Application)(Frame.Host)).MainWindow;
        }
        
        private Ribbon GetRibbon() {
            if ((null == m_ribbon)) {
                // Frame.Ribbon is null when the host has no ribbon, and the wrapper is still built
                // around that null.
                m_ribbon = new Ribbon(this, Frame.Ribbon);
            }
            return m_ribbon;
        }
        
        private ViewSets GetViewSets() {
            if ((null == m_viewSets)) {
                m_viewSets = new ViewSets();
            }
            return m_viewSets;
        }
        
        private DocumentCommands GetDocumentCommands() {
            if ((null == m_documentCommands)) {
                m_documentCommands = new DocumentCommands();
            }
            return m_documentCommands;
        }

        /// <summary>
        /// The sink interface requires these members, and these events need no action here.
        /// </summary>
        void _ApplicationEvents.Started() {
        }
        
        void _ApplicationEvents.Quitting() {
        }

        void _ApplicationEvents.ClosingMultipleDocuments() {
            this.raise_ClosingMultipleDocuments(this, EventArgs.Empty);
        }

        void _ApplicationEvents.ClosedMultipleDocuments() {
            this.raise_ClosedMultipleDocuments(this, EventArgs.Empty);
        }
        
        void _ApplicationEvents.WindowPosChanged(int windowHandle) {
        }

        void _ApplicationEvents.RecentFileListChanged() {
            // Only an already created wrapper is notified; unlike the ribbon and view-set
            // handlers, this does not create one.
            DocumentCommands documentCommands = m_documentCommands;
            if ((null != documentCommands)) {
                documentCommands.OnRecentFilesChanged();
            }
        }

        void _MainWindowEvents.StateChanged(WindowStateConstants state) {
        }
        
        void _MainWindowEvents.ViewSetActivated(IXFViewSet viewSet) {
        }

        /// <summary>
        /// The isVisible argument is not forwarded, so subscribers must read IsVisible to learn the
        /// new state.
        /// </summary>
        void _MainWindowEvents.VisibleChanged([MarshalAs(UnmanagedType.U1)] bool isVisible) {
            this.raise_IsVisibleChanged(this, EventArgs.Empty);
        }

        void _MainWindowEvents.RibbonTabSelected(int tabId) {
            // GetRibbon builds the ribbon wrapper on demand, so a tab selection can create it.
            Ribbon ribbon = this.GetRibbon();
            if ((null != ribbon)) {
                ribbon.OnRibbonTabSelected(tabId);
            }
        }

        void _MainWindowEvents.RibbonBackstageLoading() {
            this.CreateBackstageWindows();
        }
        
        void _MainWindowEvents.CustomCommandExecuted(object command) {
        }

        void _MainWindowEvents.CustomMenuOpening(object menu) {
        }
        
        void _MainWindowEvents.ViewSetStateChange(IXFViewSet viewSet, EXFViewSetStateChange change) {
            // Builds the view-set wrapper on demand if none exists yet, then forwards the change
            // to it.
            ViewSets viewSets = this.GetViewSets();
            if ((null != viewSets)) {
                viewSets.ViewSetStateChange(viewSet, change);
            }
        }

        void IXFToolbarsEvents.CreateTemporaryItems(IXFToolbarButton dynamicButton) {
            // Callbacks arriving before any expander is added, or with a null button, are ignored.
            if (((null != dynamicButton) 
                        && (null != m_menuExpanders))) {
                MenuExpander expander = null;
                int commandId = dynamicButton.CommandID;
                System.Collections.Generic.List<MenuExpander>.Enumerator enumerator = m_menuExpanders.GetEnumerator();
                // A linear search; the first expander whose CommandID equals the button's id gets
                // OnOpening, and a button with no match is ignored.
                while (enumerator.MoveNext()) {
                    if ((enumerator.Current.CommandID == commandId)) {
                        expander = enumerator.Current;
                        break;
                    }
                }
                if ((null != expander)) {
                    expander.OnOpening(dynamicButton);
                }
            }
        }
    }
}
