namespace torneTec.XDeskFrame.Component;

using torneTec.Common.ContextMenuService;
using torneTec.Common.FrameComponent;
using torneTec.XDeskFrameLib2;

/// <summary>
/// An entry of a menu item list (a button or a submenu), which inserts itself into a native popup
/// menu or into host toolbar controls.
/// </summary>
internal interface IContextMenuItem
{
    FrameCommandBinding TryGetBinding(int commandId);

    /// <summary>
    /// Returns true when something was appended to the menu.
    /// </summary>
    unsafe bool InsertItem(CMenu* pMenu);

    void InsertItem(IXFToolbarControls controls);

    void InsertTemporaryItem(IXFToolbarControls controls, IXFToolbarButton expanderButton, int index);

    void SetContext(IDsMenuContext context);

    bool HasSeparator();

    void SetSeparator(bool hasSeparator);

    bool HasKey(object key);
}
