/*
 * Holds the display properties of a menu or toolbar entry and writes them onto toolbar controls,
 * while tying the entry to a command binding for its ID. The constructor creates the binding, sets
 * the defaults (visible, no group break, help ID 0) and routes the binding's UpdateCommandState
 * through OnUpdateCommandState to this item's own subscribers. Subclasses reach the binding
 * through m_binding and copy properties with SetProperties. Icon and Bitmap are write-only and go
 * straight to ComponentSite, keyed by CommandID.
 */
using System;
using System.Runtime.InteropServices;
using System.Drawing;

using torneTec.XDeskFrameLib2;

using torneTec.Common.FrameComponent;

namespace torneTec.XDeskFrame.Component
{
    internal class MenuItem : IMenuItem
    {
        public MenuItem(int commandId)
        {
            // The binding and m_commandId share one ID, which cannot change afterwards.
            m_binding = new FrameCommandBinding(commandId);
            m_commandId = commandId;
            m_helpId = 0;
            m_beginGroup = false;
            m_visible = true;

            m_binding.UpdateCommandState += this.OnUpdateCommandState;
        }

        public virtual int CommandID
        { 
            get { return m_commandId; } 
        }

        public virtual string Caption
        { 
            get { return m_caption; } 
            set { m_caption = value; } 
        }

        public virtual string Description
        { 
            get { return m_description; } 
            set { m_description = value; } 
        }

        public virtual string Tooltip
        { 
            get { return m_tooltip; } 
            set { m_tooltip = value; } 
        }

        public virtual int HelpID
        { 
            get { return m_helpId; } 
            set { m_helpId = value; } 
        }

        public virtual string Category
        { 
            get { return m_category; } 
            set { m_category = value; } 
        }

        public virtual bool BeginGroup
        { 
            [return: MarshalAs(UnmanagedType.U1)]
            get { return m_beginGroup; } 
            [param: MarshalAs(UnmanagedType.U1)]
            set { m_beginGroup = value; } 
        }

        public virtual bool Visible
        { 
            [return: MarshalAs(UnmanagedType.U1)]
            get { return m_visible; }
            [param: MarshalAs(UnmanagedType.U1)]
            set { m_visible = value; } 
        }

        public virtual event EventHandler<UpdateCommandStateEventArgs> UpdateCommandState;
    
        /// <summary>
        /// Not stored on the item; each assignment is handed to ComponentSite at once.
        /// </summary>
        public virtual Icon Icon 
        {
            set { ComponentSite.Instance.SetIcon(CommandID, value); }
        }

        public virtual Bitmap Bitmap 
        {
            set { ComponentSite.Instance.SetBitmap(CommandID, value); }
        }

        /// <summary>
        /// Only non-empty strings and a non-zero help ID are written, so the control keeps its own
        /// values for unset fields; Visible and BeginGroup are always written as 1 or 0. Example:
        /// Caption "Open" with HelpID 0 sets Title but leaves HelpId alone.
        /// </summary>
        protected void SetProperties(IXFToolbarControl control)
        {
            if (!String.IsNullOrEmpty(m_caption))
            {
                control.Title = m_caption;
            }

            if (!String.IsNullOrEmpty(m_description))
            {
                control.Description = m_description;
            }

            if (!String.IsNullOrEmpty(m_tooltip))
            {
                control.Tooltip = m_tooltip;
            }

            if (!String.IsNullOrEmpty(m_category))
            {
                control.Category = m_category;
            }

            int id = m_helpId;

            if (0 != id)
            {
                control.HelpId = id;
            }

            control.Visible = m_visible ? 1 : 0;
            control.BeginGroup = m_beginGroup ? 1 : 0;
        }

        /// <summary>
        /// With subscribers, they decide the state, and if one throws, the command is forced
        /// disabled and unchecked. With none, only IsEnabled is set to true and IsChecked is left
        /// as it came.
        /// </summary>
        private void OnUpdateCommandState(object sender, UpdateCommandStateEventArgs args)
        {
            // The local copy keeps the null check and the call on the same delegate.
            EventHandler<UpdateCommandStateEventArgs> handler = UpdateCommandState;

            if (null != handler)
            {
                try {
                    handler(sender, args);
                } catch (Exception e) {
                    Log.Exception(e, null, "MenuItem.cpp", 88);
                    args.IsEnabled = false;
                    args.IsChecked = false;
                }
            }
            else
            {
                args.IsEnabled = true;
            }
        }

        /// <summary>
        /// Protected so that subclasses such as MenuButton can hook further binding events.
        /// </summary>
        protected FrameCommandBinding m_binding; 
        private int m_commandId;
        private string m_caption;
        private string m_description;
        private string m_tooltip;
        private int m_helpId;
        private string m_category;
        private bool m_beginGroup;
        private bool m_visible;
    }
}
