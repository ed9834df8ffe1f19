/*
 * Connects a tool window to its native host window and to its controlbar tab, which is found again
 * on each use by tab ID through the host's controlbars. The constructor registers the site as a
 * tab observer and keeps the returned cookie; DetachHost unregisters it with that cookie and drops
 * the window and host pointers. Visibility, concealment, caption, icon and the no-close docking
 * option are pushed to the tab when one exists and skipped otherwise. Tab state notifications are
 * filtered into IsClosedChanged, which fires once per hidden or closed transition.
 */
namespace torneTec.XDeskFrame.Component;

using System;
using System.Runtime.InteropServices;
using torneTec.Common.FrameComponent;
using torneTec.XDeskFrameLib2;

internal sealed partial class ToolWindowSite : WindowSite, IToolWindowSite, IXFControlbarTabEvents
{
    /// <summary>
    /// True while the no-close flag is clear; the setter updates the shared docking mask and pushes
    /// it to the tab.
    /// </summary>
    public bool CanBeClosed
    {
        [return: MarshalAs(UnmanagedType.U1)]
        get => GetDockingOption(EXFTabDockingOptionFlags.EXFTabDockingOptionNoClose);
        [param: MarshalAs(UnmanagedType.U1)]
        set => SetDockingOption(EXFTabDockingOptionFlags.EXFTabDockingOptionNoClose, value);
    }

    public bool IsVisible
    {
        [return: MarshalAs(UnmanagedType.U1)]
        get
        {
            IXFControlbarTab tab = GetControlbarTab();

            // With no tab the window counts as not visible, so IsClosed reads true.
            return ((tab != null) && (0 != tab.Visible));
        }
    }

    public bool IsClosed
    {
        [return: MarshalAs(UnmanagedType.U1)]
        get => !IsVisible;

        [param: MarshalAs(UnmanagedType.U1)]
        set
        {
            bool visible = !value;
            IXFControlbarTab tab = GetControlbarTab();
            if (null != tab)
            {
                // This setter raises no event itself; IsClosedChanged comes only from
                // TabStateChanged.
                tab.Visible = visible ? 1 : 0;
                if (!value)
                {
                    // Shown again: the next hide or close is a change again.
                    m_lastClosedState = EXFControlbarTabStateChange.EXFControlbarTabStateChangeUnknown;
                }
            }
        }
    }

    public bool IsConcealed
    {
        [return: MarshalAs(UnmanagedType.U1)]
        get
        {
            IXFControlbarTab tab = GetControlbarTab();

            return ((tab != null) && (0 != tab.IsConcealed));
        }
        [param: MarshalAs(UnmanagedType.U1)]
        set
        {
            IXFControlbarTab tab = GetControlbarTab();
            if (null != tab)
            {
                tab.IsConcealed = value ? 1 : 0;
            }
        }
    }

    public override string Caption
    {
        get => m_caption;
        set
        {
            // The caption is kept locally even without a tab, so the getter still returns it after
            // the tab is gone.
            m_caption = value;
            IXFControlbarTab tab = GetControlbarTab();
            if (null != tab)
            {
                tab.Title = value;
            }
        }
    }

    public override System.Drawing.Bitmap Bitmap
    {
        set
        {
            // Each call wraps the tab's current icon in a new holder; without a tab the image is
            // dropped.
            IIconHolder iconHolder = GetIcon();
            if (null != iconHolder)
            {
                iconHolder.Bitmap = value;
            }
        }
    }

    public override System.Drawing.Icon Icon
    {
        set
        {
            IIconHolder iconHolder = GetIcon();
            if (null != iconHolder)
            {
                iconHolder.Icon = value;
            }
        }
    }

    public event EventHandler<EventArgs>? IsClosedChanged;

    internal unsafe ToolWindowSite(IToolWindow toolWindow, DsCToolWnd* pHostWnd, int controlbarTabID)
    {
        m_toolWindow = toolWindow;
        m_pHostWnd = pHostWnd;
        m_controlbarTabID = controlbarTabID;
        // The cookie stays zero until the observer registration below returns.
        m_tabEventsCookie = 0;
        m_lastClosedState = EXFControlbarTabStateChange.EXFControlbarTabStateChangeUnknown;

        IXFControlbars controlbars = Frame.Host.MainWindow.Controlbars;
        m_tabEventsCookie = controlbars.AttachTabIdObserver(controlbarTabID, this);

    }

    internal sealed override unsafe void DetachHost()
    {
        // Unregistering needs the host; when the frame is disconnected the cookie is abandoned,
        // and failures are logged so the rest of the detach still runs.
        if (Frame.IsConnected)
        {
            try
            {
                IXFControlbars controlbars = Frame.Host.MainWindow.Controlbars;
                controlbars.DetachObserver(m_tabEventsCookie);
            }
            catch (Exception e)
            {
                Log.Exception(e);
            }
        }

        base.DetachHost();
        // Cleared after the base detach so GetHost and GetWorkbookTabInfo yield null afterwards.
        m_pHostWnd = null;
        m_toolWindow = null;
    }

#pragma warning disable CA1033 // Also explicit implemented interface method, so don't obscure that
    void IXFControlbarTabEvents.TabStateChanged(IXFControlbarTab tab, EXFControlbarTabStateChange state)
#pragma warning restore CA1033
    {
        // Only hidden and closed states raise the event; a repeat of the last such state raises
        // none, and any other state (the tab shown again) ends it.
        if ((EXFControlbarTabStateChange.EXFControlbarTabStateChangeHidden == state) ||
            (EXFControlbarTabStateChange.EXFControlbarTabStateChangeClosed == state))
        {
            // Example: Hidden raises the event, a second Hidden does not, and Closed then raises
            // it again.
            if (m_lastClosedState != state)
            {
                m_lastClosedState = state;
                IsClosedChanged?.Invoke(this, EventArgs.Empty);
            }
        }
        else
        {
            m_lastClosedState = state;
        }
    }

    internal sealed override IWindow GetWindow() => m_toolWindow;

    internal sealed override unsafe CWnd* GetHost() => (CWnd*)m_pHostWnd;

    /// <summary>
    /// The native tab info of the host window; null once detached.
    /// </summary>
    internal sealed override unsafe DsCWorkbookTabInfo* GetWorkbookTabInfo() => null != m_pHostWnd ? m_pHostWnd->GetWorkbookTabInfo() : null;

    internal sealed override IXFControlbarTab GetControlbarTab()
    {
        IXFControlbars controlbars = Frame.Host.MainWindow.Controlbars;
        // Looked up on every call rather than cached; callers treat a null result as no tab.
        return controlbars.FindTabId(m_controlbarTabID);
    }

    private IIconHolder? GetIcon()
    {
        IconHolder? holder = null;
        IXFControlbarTab tab = GetControlbarTab();
        if (null != tab)
        {
            holder = new IconHolder(tab.Icon);
        }

        return holder;
    }

    private string? m_caption;
    private IToolWindow? m_toolWindow;
    private unsafe DsCToolWnd* m_pHostWnd;
    private int m_controlbarTabID;
    private int m_tabEventsCookie;
    /// <summary>
    /// Last hidden or closed state reported, or Unknown after construction or after showing again;
    /// used to suppress repeated events.
    /// </summary>
    private EXFControlbarTabStateChange m_lastClosedState;
}
