namespace torneTec.XDeskFrame.Component;

using System.Runtime.InteropServices;
using torneTec.Common.ContextMenuService;
using torneTec.XDeskFrameLib2;

internal class SubMenu : MenuItems
{
    public SubMenu(string caption, IDsMenuContext context, [MarshalAs(UnmanagedType.U1)] bool beginGroup)
    {
        m_caption = caption;
        m_beginGroup = beginGroup;
        SetContext(context);
    }

    /// <summary>
    /// Creates a popup button and fills its child toolbar with the base items; group separators are
    /// applied after the children exist.
    /// </summary>
    public override void InsertItem(IXFToolbarControls controls)
    {
        FillPopup((IXFToolbarPopupButton)controls.CreateControl(0, EXFToolbarControlType.xftbctPopup, -1));
    }

    /// <summary>
    /// Shows the submenu as a temporary popup button at the index; its children are lasting items of
    /// the popup's child toolbar.
    /// </summary>
    public override void InsertTemporaryItem(IXFToolbarControls controls, IXFToolbarButton expanderButton, int index)
    {
        FillPopup((IXFToolbarPopupButton)controls.CreateTemporaryControl(expanderButton, 0, EXFToolbarControlType.xftbctPopup, index));
    }

    private void FillPopup(IXFToolbarPopupButton popup)
    {
        popup.Title = m_caption;
        popup.BeginGroup = m_beginGroup ? 1 : 0;
        base.InsertItem(popup.ChildToolbar.Controls);
        popup.SetGroupSeparators(GetGroupSeparators());
    }

    /// <summary>
    /// Appends the items as a popup submenu under the caption; a submenu with no visible item is
    /// left out.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public override unsafe bool InsertItem(CMenu* pMenu)
    {
        CMenu popup;
        popup.m_hMenu = Module1.CreatePopupMenu();
        if (!ContextMenu.InsertItems(this, &popup))
        {
            Module1.DestroyMenu(popup.m_hMenu);
            return false;
        }
        if (m_beginGroup)
        {
            ContextMenu.AppendGroupSeparator(pMenu->m_hMenu);
        }
        Module1.AppendMenuW(pMenu->m_hMenu, MF_POPUP, (nuint)popup.m_hMenu, m_caption);
        return true;
    }

    /// <summary>
    /// The separator state is the begin-group flag, so SetSeparator also changes how the popup is
    /// grouped on the next insert.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    public sealed override bool HasSeparator() => m_beginGroup;

    public sealed override void SetSeparator([MarshalAs(UnmanagedType.U1)] bool value)
    {
        m_beginGroup = value;
    }

    private const uint MF_POPUP = 0x10;

    private string m_caption;
    private bool m_beginGroup;
}
