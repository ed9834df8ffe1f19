/*
 * Makes a menu entry that appears as a toolbar button and raises its own Executed event when its
 * bound command runs. It builds on MenuItem: the constructor hooks the inherited binding's
 * Executed event, and both insert methods create a button control only while the item is visible,
 * then copy the item's properties onto it through SetProperties. Exceptions from Executed
 * subscribers are logged and not rethrown.
 */
using System;
using System.Runtime.InteropServices;

using torneTec.XDeskFrameLib2;

using torneTec.Common.FrameComponent;

namespace torneTec.XDeskFrame.Component
{
    internal class MenuButton : MenuItem, IContextMenuItem, IMenuButton
    {
        public MenuButton(int commandId) 
            : base(commandId)
        {
            // Subscribing here means every execution reported by the binding reaches this button's
            // Executed subscribers.
            m_binding.Executed += this.OnExecuted;
        }

        public virtual event EventHandler<EventArgs> Executed;

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool IsEmpty()
        {
            // A hidden button counts as empty.
            return !Visible;
        }

        public virtual FrameCommandBinding TryGetBinding(int commandId)
        {
            // Only the button's own binding can be returned; any other command ID gives null.
            return (m_binding.CommandID == commandId)? m_binding : null;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public virtual bool InsertItem(IXFToolbarControls controls)
        {
            // Returns true only when a control was created; a hidden item adds nothing.
            bool result = false;

            if (Visible)
            {
                IXFToolbarControl control = controls.CreateControl(
                    CommandID, EXFToolbarControlType.xftButton, -1);

                SetProperties(control);
                result = true;
            }

            return result;
        }

        public virtual void InsertTemporaryItem(IXFToolbarControls controls, IXFToolbarButton expanderButton, int index)
        {
            if (Visible)
            {
                // The temporary control is placed under expanderButton at the given index.
                IXFToolbarControl control = controls.CreateTemporaryControl(
                    expanderButton, CommandID, EXFToolbarControlType.xftButton, index);

                SetProperties(control);
            }
        }

        private void OnExecuted(object sender, EventArgs args)
        {
            try
            {
                // The local copy keeps the null check and the call on the same delegate even if
                // subscribers change in between.
                EventHandler<EventArgs> handler = Executed;

                if (null != handler)
                {
                    handler(sender, args);
                }
            }
            catch (Exception ex)
            {
                // Logging here keeps a failing subscriber from throwing back into the binding that
                // raised the event.
                Log.Exception(ex, null, "b:\\sources\\componentkernelnet\\sources\\MenuButton.h", 107);
            }
        }
    }
}
