/*
 * Wraps a native toolbar edit control, found by its command ID, and passes text, hint and width
 * through to it. It raises LostFocus when the host reports a kill-focus notification. The native
 * interface is cached and looked up again through the main window's toolbars whenever the cache is
 * empty or reports invalid. Every accessor goes through IsValid first, so each one throws
 * InvalidOperationException when no control can be found.
 */
namespace torneTec.XDeskFrame.Component;

using System;
using System.Runtime.InteropServices;
using torneTec.Common.FrameComponent;
using torneTec.XDeskFrameLib2;

internal class EditBox : ToolbarControl, IEditBox
{
    /// <summary>
    /// Notification code matched in OnNotification; any other code is reported as unhandled.
    /// </summary>
    private const int EnKillFocus = 0x0200;

    public EditBox(int commandId, IXFToolbarEdit toolbarEdit)
        : base(commandId)
    {
        m_toolbarEdit = toolbarEdit;
    }

    public virtual string EditText
    {
        get => GetEdit().EditText;
        set => GetEdit().EditText = value;
    }

    public virtual string EditHint
    {
        get => GetEdit().EditHint;
        set => GetEdit().EditHint = value;
    }

    public virtual int Width
    {
        get => GetEdit().Width;
        set => GetEdit().Width = value;
    }

    public virtual event EventHandler<EventArgs>? LostFocus;

    public virtual bool IsValid
    {
        [return: MarshalAs(UnmanagedType.U1)]
        get
        {
            IXFToolbarEdit? edit = m_toolbarEdit;
            // A cleared or stale cache, as after DetachControl, triggers a fresh lookup by command
            // ID among the edit controls.
            if (edit == null || 0 == edit.IsValid)
            {
                m_toolbarEdit = (IXFToolbarEdit)Frame.MainWindow.Toolbars.FindControl(EXFToolbarControlType.xftbctEdit, CommandID, 0);
            }

            edit = m_toolbarEdit;
            return ((edit != null) && (0 != edit.IsValid));
        }
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal override bool OnNotification(int nCode)
    {
        bool handled = false;

        if (EnKillFocus == nCode)
        {
            try
            {
                if (IsValid)
                {
                    LostFocus?.Invoke(this, EventArgs.Empty);
                }
            }
            catch (Exception ex)
            {
                Log.Exception(ex);
            }

            // The kill-focus code counts as handled even when the control is gone or a handler
            // threw; such exceptions are only logged and never reach the native caller.
            handled = true;
        }

        return handled;
    }

    internal override void DetachControl()
    {
        m_toolbarEdit = null;
    }

    protected override IXFToolbarControl GetControl() => GetEdit();

    private IXFToolbarEdit GetEdit()
    {
        if (!IsValid)
        {
            throw new InvalidOperationException();
        }

        return m_toolbarEdit!;
    }

    private IXFToolbarEdit? m_toolbarEdit;
}
