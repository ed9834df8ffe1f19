namespace torneTec.XDeskFrame.Component;

using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using torneTec.Common.FrameComponent;
using torneTec.XDeskFrameLib2;

/// <summary>
/// The site of one document window. Its native document is set when the template adds the
/// document and is released when a Windows Forms window is disposed; the caption and images
/// are the document's workbook tab.
/// </summary>
internal sealed class DocumentWindowSite : WindowSite, IDocumentWindowSite
{
    /// <summary>
    /// The close permission is read once here, and the site is handed to the window.
    /// </summary>
    internal unsafe DocumentWindowSite(DocumentType type, IDocumentWindow window, [MarshalAs(UnmanagedType.U1)] bool canBeClosed)
    {
        m_type = type;
        m_window = window;
        m_canBeClosed = canBeClosed;
        m_pDocument = null;
        Activated += OnWindowActivated;
        Deactivating += OnWindowDeactivating;
        if (window is Control control)
        {
            control.Disposed += OnWindowDisposed;
        }

        window.SetSite(this);
    }

    public string? DocumentKey { get; set; }

    public string? Placement { get; set; }

    /// <summary>
    /// The native document's modified flag, which the host asks through IsModified; false and
    /// unchangeable once detached.
    /// </summary>
    public unsafe bool IsModified
    {
        [return: MarshalAs(UnmanagedType.U1)]
        get => null != m_pDocument && 0 != m_pDocument->m_bModified;
        [param: MarshalAs(UnmanagedType.U1)]
        set
        {
            if (null != m_pDocument)
            {
                m_pDocument->m_bModified = value ? 1 : 0;
            }
        }
    }

    public override string Caption
    {
        get => WorkbookTab.Caption;
        set => WorkbookTab.Caption = value;
    }

    public override System.Drawing.Bitmap Bitmap
    {
        set => WorkbookTab.Bitmap = value;
    }

    public override System.Drawing.Icon Icon
    {
        set => WorkbookTab.Icon = value;
    }

    /// <summary>
    /// Runs a frame command on the window: the binding that FindCommandBinding finds is executed,
    /// otherwise HandleCommand decides.
    /// </summary>
    internal void Execute(IFrameCommand command)
    {
        FrameCommandBinding? binding = FindCommandBinding(command.CommandID);
        if (null != binding)
        {
            binding.OnExecuted(this);
        }
        else
        {
            OnCommand(command.CommandID);
        }
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal bool CanBeClosed() => m_canBeClosed;

    internal override IWindow GetWindow() => m_window;

    internal override unsafe CWnd* GetHost() => (CWnd*)m_pDocument;

    /// <summary>
    /// An MDI document has no controlbar tab.
    /// </summary>
    internal override IXFControlbarTab GetControlbarTab() => null;

    internal override unsafe DsCWorkbookTabInfo* GetWorkbookTabInfo() => null != m_pDocument ? &m_pDocument->m_tabInfo : null;

    internal override unsafe void DetachHost()
    {
        base.DetachHost();
        m_pDocument = null;
        m_window = null;
    }

    private unsafe void OnWindowActivated(object sender, EventArgs e)
    {
        if (null != m_pDocument)
        {
            m_type.OnDocumentWindowActivated(m_pDocument->m_wnd.m_hWnd, m_pDocument->m_id);
        }
    }

    private void OnWindowDeactivating(object sender, EventArgs e) => m_type.OnDocumentWindowDeactivated();

    private unsafe void OnWindowDisposed(object sender, EventArgs e)
    {
        if (null != m_pDocument)
        {
            NativeMethods.ReleaseDocument(m_pDocument);
        }
    }

    /// <summary>
    /// Set by NativeMethods.AddDocumentToTemplate.
    /// </summary>
    internal unsafe DsCComponentDocument* m_pDocument;
    private DocumentType m_type;
    private IDocumentWindow? m_window;
    private bool m_canBeClosed;
}
