/*
 * Site for a navigation-bar peek popup that keeps the view set ID given at construction and closes
 * the popup through the host main window's toolbars.
 */
namespace torneTec.XDeskFrame.Component;

using System;
using System.Runtime.InteropServices;
using torneTec.Common.FrameComponent;
using torneTec.XDeskFrameLib2;

internal class NavigationBarPeekControlSite : BaseWindowSite, INavigationBarPeekControlSite
{
    public virtual Guid ViewSetId => m_viewSetId;

    public virtual void ClosePopup() => Frame.Host.MainWindow.Toolbars.CloseNavigationBarPeekPopup();

    internal NavigationBarPeekControlSite(Guid viewSetId)
    {
        m_viewSetId = viewSetId;
    }

    private Guid m_viewSetId;
}
