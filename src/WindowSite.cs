/*
 * Base for sites that tie a managed window to its native host and controlbar tab, which subclasses
 * supply through the abstract getters. It keeps a bit mask of docking restrictions, which is
 * pushed to the tab on each change. It also caches a covered state, refreshed from the tab when
 * unknown, and holds callbacks the host calls for commands, command state and automation content.
 * The context menu is created on first access and the workbook tab at construction; command
 * bindings are searched in the window, then that menu, then the workbook tab.
 */
namespace torneTec.XDeskFrame.Component;

using System;
using System.Runtime.InteropServices;
using torneTec.Common.FrameComponent;
using torneTec.XDeskFrameLib2;

internal abstract partial class WindowSite : BaseWindowSite, IWindowSite
{
    public virtual event EventHandler<EventArgs>? IsCoveredChanged;
    public abstract string Caption { get; set; }
    public abstract System.Drawing.Bitmap Bitmap { set; }
    public abstract System.Drawing.Icon Icon { set; }

    protected WindowSite()
    {
        // Zero means no restriction is set, so all four CanBe properties here start true.
        m_dockingOptions = 0;
        m_getAutomationContent = null;
        m_contextMenu = null;
        // Unknown makes the first IsCovered read query the tab.
        m_covered = EXFCoveredState.EXFCoveredStateUnknown;

        m_workbookTab = new WorkbookTab(this);
    }

    internal abstract IWindow GetWindow();
    internal abstract unsafe CWnd* GetHost();
    internal abstract IXFControlbarTab GetControlbarTab();
    internal abstract unsafe DsCWorkbookTabInfo* GetWorkbookTabInfo();

    public virtual IContextMenu ContextMenu
    {
        get
        {
            // Created lazily; until then OnContextMenu and FindCommandBinding skip the menu.
            if (m_contextMenu == null)
            {
                m_contextMenu = new ContextMenu(this);
            }

            return m_contextMenu;
        }
    }

    public virtual IWorkbookTab WorkbookTab => m_workbookTab;

    public virtual bool CanBeDocked
    {
        // Tests bit 4 of the mask directly, so a mask of 0x10 reads false and 0 reads true; the
        // setter clears its flag for true and sets it for false.
        [return: MarshalAs(UnmanagedType.U1)]
        get => (~(m_dockingOptions >> 4) & 1) != 0;
        [param: MarshalAs(UnmanagedType.U1)]
        set => SetDockingOption(EXFTabDockingOptionFlags.EXFTabDockingOptionNoDockable, value);
    }

    public virtual bool CanBeAutoHidden
    {
        [return: MarshalAs(UnmanagedType.U1)]
        get => (~(m_dockingOptions >> 1) & 1) != 0;
        [param: MarshalAs(UnmanagedType.U1)]
        set => SetDockingOption(EXFTabDockingOptionFlags.EXFTabDockingOptionNoAutoHide, value);
    }

    public virtual bool CanBeFloated
    {
        [return: MarshalAs(UnmanagedType.U1)]
        get => (~(m_dockingOptions >> 2) & 1) != 0;
        [param: MarshalAs(UnmanagedType.U1)]
        set => SetDockingOption(EXFTabDockingOptionFlags.EXFTabDockingOptionNoFloating, value);
    }

    public virtual bool CanBeMdiChild
    {
        [return: MarshalAs(UnmanagedType.U1)]
        get => (~(m_dockingOptions >> 3) & 1) != 0;
        [param: MarshalAs(UnmanagedType.U1)]
        set => SetDockingOption(EXFTabDockingOptionFlags.EXFTabDockingOptionNoMDIChild, value);
    }

    public virtual bool IsCovered
    {
        [return: MarshalAs(UnmanagedType.U1)]
        get
        {
            // Without a tab GetCovered returns Unknown again, so each read re-queries until a tab
            // answers.
            if (EXFCoveredState.EXFCoveredStateUnknown == m_covered)
            {
                m_covered = GetCovered();
            }

            // Only the Visible state reads true.
            return EXFCoveredState.EXFCoveredStateVisible == m_covered;
        }
    }

    public virtual Func<object?>? GetAutomationContent
    {
        set => m_getAutomationContent = value;
    }

    public virtual Func<int, bool>? HandleCommand
    {
        set => m_handleCommand = value;
    }

    public virtual Func<UpdateCommandStateEventArgs, bool>? UpdateCommandState
    {
        set => m_updateCommandState = value;
    }

    public virtual IFrameCommand GetCommand(int commandId) => Frame.GetCommand(commandId);

    public virtual IKeyboardContext CreateKeyboardContext(string name) => Frame.CreateKeyboardContext(name);

    public virtual IPredefinedFrameCommands PredefinedCommands => Frame.PredefinedCommands;

    public virtual void ShowControls(int[] commandIds) => Frame.ShowControls(commandIds, true);

    public virtual void HideControls(int[] commandIds) => Frame.ShowControls(commandIds, false);

    /// <summary>
    /// First match wins: the window's own command bindings, then the context menu if it has been
    /// created, then the workbook tab; null when none has the ID.
    /// </summary>
    internal FrameCommandBinding? FindCommandBinding(int commandId)
    {
        FrameCommandBinding? binding = null;
        IWindow window = GetWindow();
        if (window != null)
        {
            FrameCommandBindings bindings = window.Commands;
            if (bindings != null)
            {
                binding = bindings.TryGetBinding(commandId);
            }
        }

        if (binding == null)
        {
            ContextMenu? menu = m_contextMenu;
            if (menu != null)
            {
                binding = menu.TryGetBinding(commandId);
            }

            if (binding == null)
            {
                WorkbookTab? tab = m_workbookTab;
                if (tab != null)
                {
                    binding = tab.TryGetBinding(commandId);
                }
            }
        }

        return binding;
    }

    internal torneTec.Common.Keyboard.IKeyboardContext? GetKeyboardContext()
    {
        torneTec.Common.Keyboard.IKeyboardContext? context = null;
        IWindow window = GetWindow();
        if (null != window)
        {
            IKeyboardContext internalContext = window.KeyboardContext;
            if (null != internalContext)
            {
                // The window's context is cast to the common keyboard interface, so it must
                // implement that interface or the cast throws.
                context = (torneTec.Common.Keyboard.IKeyboardContext)internalContext;
            }
        }

        return context;
    }

    internal IntPtr OnAutomationContentNeeded()
    {
        object? content;
        IntPtr res = new(0);
        // Returns a zero pointer when no callback is set, when the callback yields null, or when
        // the object cannot be marshalled; otherwise the pointer carries a reference added by
        // GetIUnknownForObject that the receiver must release.
        if (null != m_getAutomationContent)
        {
            content = m_getAutomationContent();
            if (null != content)
            {
                try
                {
                    res = Marshal.GetIUnknownForObject(content);
                }
                catch (Exception e)
                {
                    Log.Exception(e, "Automation content returned is not a COM object.");
                }
            }
        }

        return res;
    }

    internal override void DetachHost()
    {
        base.DetachHost();
    }

    internal int GetDockingOptions() => m_dockingOptions;

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe bool OnContextMenu(HWND__* hWnd, int x, int y)
    {
        ContextMenu? menu = m_contextMenu;
        bool handled = false;

        // A menu that was never requested through ContextMenu is not shown, and the call then
        // reports unhandled.
        if (null != menu && hWnd != null)
        {
            handled = menu.ShowMenu(hWnd, x, y);
        }

        return handled;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal bool OnCommand(int commandId)
    {
        var handler = m_handleCommand;
        bool handled = false;

        // Without a handler every command is reported as unhandled.
        if (handler != null)
        {
            handled = handler(commandId);
        }

        return handled;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal bool HasUpdateCommandHandler() => null != m_updateCommandState;

    [return: MarshalAs(UnmanagedType.U1)]
    internal bool OnUpdateCommandState(UpdateCommandStateEventArgs commandState)
    {
        bool handled = false;

        if (null != m_updateCommandState)
        {
            handled = m_updateCommandState(commandState);
        }

        return handled;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe bool CustomizeWorkbookTabMenu(CMenu* pMenu) => m_workbookTab.CustomizeMenu(pMenu);

    internal void UpdateCovered(EXFCoveredState covered)
    {
        // The old value is taken before the store, since IsCovered below reads the new state.
        int oldValue = (EXFCoveredState.EXFCoveredStateVisible == m_covered ? 1 : 0);

        m_covered = covered;

        // Example: going from Visible (old 1) to Hidden, IsCovered reads 0, so the event fires;
        // Visible to Visible fires nothing. An Unknown update makes IsCovered query the tab
        // afresh.
        if (null != IsCoveredChanged && (IsCovered ? 1 : 0) != oldValue)
        {
            IsCoveredChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    protected void SetDockingOption(EXFTabDockingOptionFlags flag, [MarshalAs(UnmanagedType.U1)] bool val)
    {
        if (val)
        {
            // Flags forbid an option, so allowing it clears the flag and forbidding it sets the
            // flag; the whole mask is then sent to the tab.
            m_dockingOptions &= ~(int)flag;
        }
        else
        {
            m_dockingOptions |= (int)flag;
        }

        UpdateDockingOptions();
    }

    /// <summary>
    /// True while the flag is clear, that is while the option is allowed.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    protected bool GetDockingOption(EXFTabDockingOptionFlags flag) => (m_dockingOptions & (int)flag) == 0;

    /// <summary>
    /// Asks the host for the covered state of the window's controlbar tab; unknown without a tab.
    /// </summary>
    private EXFCoveredState GetCovered()
    {
        IXFControlbarTab tab = GetControlbarTab();
        return null != tab ? tab.CoveredState : EXFCoveredState.EXFCoveredStateUnknown;
    }

    private void UpdateDockingOptions()
    {
        IXFControlbarTab tab = GetControlbarTab();
        // Without a tab the mask is only kept locally and is not pushed until the next change.
        if (null != tab)
        {
            tab.DockingOptions = m_dockingOptions;
        }
    }

    private int m_dockingOptions;
    private Func<object?>? m_getAutomationContent;
    private ContextMenu? m_contextMenu;
    private Func<int, bool>? m_handleCommand;
    private Func<UpdateCommandStateEventArgs, bool>? m_updateCommandState;
    private WorkbookTab m_workbookTab;
    private EXFCoveredState m_covered;
}
