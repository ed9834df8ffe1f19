/*
 * Adapts an existing IFrameCommand into a context menu item that can be placed on a toolbar as a
 * button. Visibility and texts are read from the command each time an item is inserted, while the
 * group break is fixed when the object is built. The item has no binding of its own, so
 * TryGetBinding returns null.
 */
using System;
using System.Runtime.InteropServices;

using torneTec.XDeskFrameLib2;

using torneTec.Common.FrameComponent;

namespace torneTec.XDeskFrame.Component
{
    internal class MenuCommand : IContextMenuItem
    {
        /// <summary>
        /// beginGroup is fixed for the life of the item; the command supplies everything else.
        /// </summary>
        public MenuCommand(IFrameCommand command, [MarshalAs(UnmanagedType.U1)] bool beginGroup)
        {
            m_command = command;
            m_beginGroup = beginGroup;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool IsEmpty()
        {
            // Reads the command on each call, so the answer follows the command's current
            // visibility.
            return !m_command.Visible;
        }

        public virtual FrameCommandBinding TryGetBinding(int c)
        {
            return null;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool InsertItem(IXFToolbarControls controls)
        {
            // Returns true only when a button was created; a hidden command adds nothing.
            bool result = false;

            if (m_command.Visible)
            {
                IXFToolbarButton button = controls.CreateControl(
                    m_command.CommandID, EXFToolbarControlType.xftButton, -1) as IXFToolbarButton;

                SetProperties(button);
                result = true;
            }

            return result;
        }

        public virtual void InsertTemporaryItem(IXFToolbarControls controls, IXFToolbarButton expanderButton, int index)
        {
            if (m_command.Visible)
            {
                IXFToolbarButton button = controls.CreateTemporaryControl(
                    expanderButton, m_command.CommandID, EXFToolbarControlType.xftButton, index) as IXFToolbarButton;

                SetProperties(button);
            }
        }

        /// <summary>
        /// A null or empty caption, description or tooltip leaves the button's existing value
        /// untouched, while Visible and BeginGroup are always written.
        /// </summary>
        private void SetProperties(IXFToolbarButton button)
        {
            if (!String.IsNullOrEmpty(m_command.Caption))
            {
                button.Title = m_command.Caption;
            }

            if (!String.IsNullOrEmpty(m_command.Description))
            {
                button.Description = m_command.Description;
            }

            if (!String.IsNullOrEmpty(m_command.Tooltip))
            {
                button.Tooltip = m_command.Tooltip;
            }

            // The toolbar expects 1 or 0 here, so the bools are converted.
            button.Visible = m_command.Visible ? 1 : 0;
            button.BeginGroup = m_beginGroup ? 1 : 0;
        }

        private IFrameCommand m_command;
        private bool m_beginGroup;
    }
}
