using torneTec.XDeskFrame.Component;
using torneTec.Common.ContextMenuService;
using torneTec.XDeskFrameLib2;
using Microsoft.VisualC.MFC;
using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;

/// <summary>
/// The compiled part of Module1: the members that compiled code or the host calls, moved here from
/// Module1.cs, which stays out of the build (README).
/// </summary>
public partial class Module1
{
    [DllImport("gdi32.dll")]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int DeleteObject(void* hObject);

    [DllImport("user32.dll")]
    internal static extern unsafe HMENU__* CreatePopupMenu();

    [DllImport("user32.dll", CharSet = CharSet.Unicode)]
    internal static extern unsafe int AppendMenuW(HMENU__* hMenu, uint flags, nuint id, string text);

    [DllImport("user32.dll")]
    internal static extern unsafe int GetMenuItemCount(HMENU__* hMenu);

    [DllImport("user32.dll")]
    internal static extern unsafe int SetMenuDefaultItem(HMENU__* hMenu, uint item, uint byPosition);

    [DllImport("user32.dll")]
    internal static extern unsafe int TrackPopupMenu(HMENU__* hMenu, uint flags, int x, int y, int reserved, HWND__* hWnd, void* rect);

    [DllImport("user32.dll")]
    internal static extern unsafe int DestroyMenu(HMENU__* hMenu);

    [DllImport("user32.dll")]
    internal static extern unsafe int GetCursorPos(System.Drawing.Point* point);

    /// <summary>
    /// The host's start of the context menu service, the counterpart of DsDestroyContextMenuService:
    /// each call connects the frame to the host once, which DsDestroyContextMenuService undoes.
    /// </summary>
    public static IDsContextMenuService DsCreateContextMenuService(IXFApplication host)
    {
        Frame.Connect(host);
        return ContextMenuService.Instance;
    }

    public static int DsDestroyContextMenuService()
    {
        int num = 0;
        try
        {
            // TearDown runs before Frame.Disconnect. If TearDown throws, Disconnect is skipped and
            // the error code is returned.
            ContextMenuService instance = ContextMenuService.Instance;
            if (instance != null)
                instance.TearDown();
            Frame.Disconnect();
        }
        catch (COMException ex)
        {
            // The return value is an HRESULT. 0 means success, a COMException passes its own code
            // through, and any other exception maps to E_FAIL (-2147467259).
            num = ex.HResult;
        }
        catch (Exception)
        {
            num = -2147467259;
        }
        return num;
    }

    /// <summary>
    /// This walks the InnerException chain recursively and stops at null, so a null argument
    /// appends nothing. Each level, including the first, is written under the "Inner Exception"
    /// heading, followed by its stack trace.
    /// </summary>
    internal static void AppendExceptionDetails(Exception ex, StringBuilder message)
    {
        if (null != ex)
        {
            message.AppendFormat("\n--- Inner Exception:\n    {0}\n", ex.Message);
            message.Append(ex.StackTrace);
            AppendExceptionDetails(ex.InnerException, message);
        }
    }
}
