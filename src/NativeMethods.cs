using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using torneTec.Common.FrameComponent;
using torneTec.XDeskFrame.Component;

/// <summary>
/// The native document template of a DocumentType, in unmanaged memory: the type, held in a
/// GCHandle slot, and its open documents as a list, newest first.
/// </summary>
internal unsafe struct DsCComponentDocTemplate
{
    public IntPtr m_documentType;
    public DsCComponentDocument* m_pFirstDocument;
}

/// <summary>
/// A native document. It stands in for the document with its frame and view, which are not
/// rebuilt: it begins with the view's window, so that it serves as the site's host, and carries
/// the frame's workbook tab. The layout is explicit: the native document holds its read-only
/// flag at byte 220.
/// </summary>
[StructLayout(LayoutKind.Explicit, Size = 224)]
internal unsafe struct DsCComponentDocument
{
    [FieldOffset(0)] public CWnd m_wnd;
    [FieldOffset(8)] public DsCComponentDocument* m_pNext;
    [FieldOffset(16)] public DsCComponentDocTemplate* m_pTemplate;
    [FieldOffset(24)] public IntPtr m_site;
    [FieldOffset(32)] public char* m_pszPathName;
    [FieldOffset(40)] public DsCWorkbookTabInfo m_tabInfo;
    [FieldOffset(212)] public int m_id;
    [FieldOffset(216)] public int m_bModified;
    [FieldOffset(220)] public byte m_bReadOnly;
}

/// <summary>
/// The workbook tab of a window: caption and tooltip in unmanaged memory, and the icon, which
/// the tab owns and destroys when it is replaced.
/// </summary>
internal unsafe struct DsCWorkbookTabInfo
{
    private char* m_pszCaption;
    private char* m_pszTooltip;
    private HICON__* m_hIcon;

    public char* GetCaption() => m_pszCaption;

    public void SetCaption(string caption) => SetText(ref m_pszCaption, caption);

    public char* GetTooltip() => m_pszTooltip;

    public void SetTooltip(string tooltip) => SetText(ref m_pszTooltip, tooltip);

    /// <summary>
    /// With bCopy the caller keeps its handle and the tab holds a copy; otherwise the tab takes the
    /// handle over. Null clears the icon.
    /// </summary>
    public void WinHSetIcon(HICON__* hIcon, [MarshalAs(UnmanagedType.U1)] bool bCopy)
    {
        if (null != m_hIcon)
        {
            NativeMethods.DestroyIcon(m_hIcon);
        }
        m_hIcon = (bCopy && null != hIcon) ? NativeMethods.CopyIcon(hIcon) : hIcon;
    }

    private static void SetText(ref char* pszText, string text)
    {
        Marshal.FreeHGlobal((IntPtr)pszText);
        pszText = (char*)Marshal.StringToHGlobalUni(text);
    }
}

/// <summary>
/// The native host of a tool window, created by the native half: its window and its workbook tab.
/// </summary>
internal unsafe struct DsCToolWnd
{
    public CWnd m_wnd;
    public DsCWorkbookTabInfo m_tabInfo;

    public DsCWorkbookTabInfo* GetWorkbookTabInfo()
    {
        fixed (DsCWorkbookTabInfo* pTabInfo = &m_tabInfo)
        {
            return pTabInfo;
        }
    }
}

namespace torneTec.XDeskFrame.Component
{
    /// <summary>
    /// The native bookkeeping of document types and documents. Managed objects are held in GCHandle
    /// slots, as Module1's Alloc/Set/Get/Free helpers do.
    /// </summary>
    internal static class NativeMethods
    {
        private static int s_lastDocumentId;

        [DllImport("user32.dll")]
        internal static extern unsafe HICON__* CopyIcon(HICON__* hIcon);

        [DllImport("user32.dll")]
        internal static extern unsafe int DestroyIcon(HICON__* hIcon);

        internal static unsafe void* @new(ulong size)
        {
            return (void*)Marshal.AllocHGlobal(new IntPtr((long)size));
        }

        /// <summary>
        /// The counterpart of @new, also used when a construction in that block fails.
        /// </summary>
        internal static unsafe void DeleteDocTemplate(void* p)
        {
            Marshal.FreeHGlobal((IntPtr)p);
        }

        internal static unsafe void ___CxxCallUnwindDelDtor(delegate*<void*, void> pDelete, void* p)
        {
            pDelete(p);
        }

        internal static unsafe DsCComponentDocTemplate* ConstructDocTemplate(DsCComponentDocTemplate* pTemplate, DocumentType documentType)
        {
            pTemplate->m_documentType = GCHandle.ToIntPtr(GCHandle.Alloc(documentType));
            pTemplate->m_pFirstDocument = null;
            return pTemplate;
        }

        /// <summary>
        /// Destroys and deletes a constructed template: its documents are released first.
        /// </summary>
        internal static unsafe void ReleaseDocTemplate(DsCComponentDocTemplate* pTemplate)
        {
            while (null != pTemplate->m_pFirstDocument)
            {
                ReleaseDocument(pTemplate->m_pFirstDocument);
            }
            GCHandle.FromIntPtr(pTemplate->m_documentType).Free();
            DeleteDocTemplate(pTemplate);
        }

        /// <summary>
        /// Adds the window's document to the template under a new id (unique over all types), as the
        /// native OpenDocumentFile does. A null file name makes a new document titled with the
        /// type's UnsavedDocumentTitle; a file that does not exist is refused with false. A
        /// read-only file makes a read-only document, and with bAddToMRU the file joins the host's
        /// recent files.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        internal static unsafe bool AddDocumentToTemplate(DsCComponentDocTemplate* pTemplate, object window, DocumentWindowSite site, char* pszFileName, int bAddToMRU, DocumentWindowSettings settings)
        {
            string path = (null == pszFileName) ? null : Path.GetFullPath(new string(pszFileName));
            if (null != path && !File.Exists(path))
            {
                return false;
            }
            DsCComponentDocument* pDocument = (DsCComponentDocument*)Marshal.AllocHGlobal(sizeof(DsCComponentDocument));
            *pDocument = default;
            Control control = window as Control;
            pDocument->m_wnd.m_hWnd = (null != control) ? (HWND__*)control.Handle : null;
            pDocument->m_pTemplate = pTemplate;
            pDocument->m_site = GCHandle.ToIntPtr(GCHandle.Alloc(site));
            pDocument->m_pszPathName = (char*)Marshal.StringToHGlobalUni(path);
            pDocument->m_id = ++s_lastDocumentId;
            pDocument->m_bReadOnly = (byte)((null != path && 0 != (File.GetAttributes(path) & FileAttributes.ReadOnly)) ? 1 : 0);
            DocumentType documentType = (DocumentType)GCHandle.FromIntPtr(pTemplate->m_documentType).Target;
            pDocument->m_tabInfo.SetCaption((null != path) ? Path.GetFileName(path) : documentType.UnsavedDocumentTitle);
            pDocument->m_tabInfo.SetTooltip(path);
            pDocument->m_pNext = pTemplate->m_pFirstDocument;
            pTemplate->m_pFirstDocument = pDocument;
            site.m_pDocument = pDocument;
            if (0 != bAddToMRU && null != path && Frame.IsConnected)
            {
                Frame.Host.AddToRecentFileList(path);
            }
            return true;
        }

        internal static unsafe DocumentWindowSite GetDocumentWindowSite(DsCComponentDocument* pDocument)
        {
            return (DocumentWindowSite)GCHandle.FromIntPtr(pDocument->m_site).Target;
        }

        /// <summary>
        /// Removes the document from its template, detaches its site and frees what it holds.
        /// </summary>
        internal static unsafe void ReleaseDocument(DsCComponentDocument* pDocument)
        {
            DsCComponentDocument** ppLink = &pDocument->m_pTemplate->m_pFirstDocument;
            while (*ppLink != pDocument)
            {
                ppLink = &(*ppLink)->m_pNext;
            }
            *ppLink = pDocument->m_pNext;
            GetDocumentWindowSite(pDocument).DetachHost();
            GCHandle.FromIntPtr(pDocument->m_site).Free();
            Marshal.FreeHGlobal((IntPtr)pDocument->m_pszPathName);
            pDocument->m_tabInfo.SetCaption(null);
            pDocument->m_tabInfo.SetTooltip(null);
            pDocument->m_tabInfo.WinHSetIcon(null, false);
            Marshal.FreeHGlobal((IntPtr)pDocument);
        }
    }
}
