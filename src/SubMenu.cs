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
        IXFToolbarPopupButton popup = (IXFToolbarPopupButton)controls.CreateControl(0, EXFToolbarControlType.EXFToolbarControlPopup, -1);
        popup.Title = m_caption;
        popup.BeginGroup = m_beginGroup ? 1 : 0;
        base.InsertItem(popup.ChildToolbar.Controls);
        popup.SetGroupSeparators(GetGroupSeparators());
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

    private string m_caption;
    private bool m_beginGroup;
}
