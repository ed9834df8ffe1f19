using System;
using System.Collections.Generic;
using torneTec.Common.FrameComponent;
using torneTec.Common.ContextMenuService;
using torneTec.Common.ContextMenuService.Com;

namespace torneTec.XDeskFrame.Component
{
    partial class ContextMenu : IContextMenu, IDsContextMenu, IDsContextMenuEventSource
    {
        /// <summary>
        /// Fires first in OnOpening; a handler sets Cancel on the args to stop the menu, and COM
        /// sinks and MenuOpening then see that value and may change it.
        /// </summary>
        public virtual event EventHandler<ContextMenuOpeningEventArgs> Opening;

        bool m_initialized;
        WindowSite m_site;
        IDsMenuContext m_context;
        MenuItems m_items;
        List<EventSink> m_eventSinks;
        /// <summary>
        /// Last cookie handed out by AdviseEvents; incremented before use, so the first cookie is 1
        /// and 0 never identifies a sink.
        /// </summary>
        int m_currentCookie;
        object m_defaultItem;

        public ContextMenu(WindowSite site)
        {
            m_initialized = false;
            m_site = site;
            m_context = null;
            m_items = new MenuItems();
            m_eventSinks = new List<EventSink>();
            m_currentCookie = 0;
            m_defaultItem = null;
        }

        #region  Implementation of IContextMenu

        /// <summary>
        /// A collection with the menu items.
        /// </summary>
        /// <value>
        /// Reference to an IMenuItems.
        /// </value>
        public IMenuItems Items
        {
            get { return m_items; }
        }

        /// <summary>
        /// The root window of the context menu.
        /// </summary>
        /// <value>
        /// Reference to an IWindow.
        /// </value>
        public object Window
        {
            get
            {
                return m_site?.GetWindow();
            }
        }

        /// <summary>
        /// Removes all context menu items from the collection.
        /// </summary>
        public void ClearItems()
        {
            m_items.Clear();
        }

        /// <summary>
        /// Displays a context menu at the screen position within the window specified by a handle. 
        /// </summary>
        /// <param name="windowHandle">Handle to the window for which the context menu shall be displayed. </param>
        /// <param name="xPos">x position of the context menu relative to the display. it shall be -1 if unknown.</param>
        /// <param name="yPos">y position of the context menu relative to the display. it shall be -1 if unknown.</param>
        public void Show(IntPtr windowHandle, int xPos, int yPos)
        {
            // ToInt32 throws OverflowException on a 64-bit process when the handle does not fit in
            // 32 bits.
            Show(windowHandle.ToInt32(), xPos, yPos);
        }

        /// <summary>
        /// Displays a context menu at the screen position within the window specified by a handle. 
        /// </summary>
        /// <param name="windowHandle">Handle to the window for which the context menu shall be displayed. Use -1 to display the menu at the current mouse position.</param>
        /// <param name="xPos">x position of the context menu relative to the display. it shall be -1 if unknown.</param>
        /// <param name="yPos">y position of the context menu relative to the display. it shall be -1 if unknown.</param>
        public void Show(int windowHandle, int xPos, int yPos)
        {
            unsafe
            {
                ShowMenu((HWND__*)(long)windowHandle, xPos, yPos);
            }
        }

        /// <summary>
        /// Displays a context menu at the current mouse position. 
        /// </summary>
        public void Show()
        {
            // -1 as the handle means the menu is shown at the current mouse position.
            Show(-1, -1);
        }

        #endregion

        #region Implementation of IDsContextMenu

        /// <summary>
        /// Raises the Opening event.
        /// </summary>
        protected virtual void raise_Opening(object value0, ContextMenuOpeningEventArgs value1) { if (Opening != null) Opening(value0, value1); }

        /// <summary>
        /// A reference to an IMenuContext interface. The context has to be registered in the MenuContexts 
        /// component before. Setting the context will result in updating the local shortcuts.
        /// </summary>
        public IDsMenuContext Context
        {
            get
            {
                return m_context;
            }
            set
            {
                // The items receive the same context and its MenuKey, so local shortcuts follow
                // the context; a null context clears the key.
                m_context = value;
                m_items.SetContext(value);
                m_items.Key = null == value ? null : value.MenuKey;
            }
        }

        /// <summary>
        ///  A reference to an item in the Items collection that shall be displayed as the default item.
        /// If the context menu contains a default item and the client displays the item in a spcific style, e.g. with an
        /// caption font in bold style or with an icon placed inside a shadowed rectangle, it shall use
        /// this style for the default item.
        /// </summary>
        public object DefaultItem
        {
            get
            {
                return m_defaultItem;
            }
            set
            {
                // The previous default is cleared before the new one is marked, so at most one
                // item carries the default flag. Assigning the same item again clears and sets it,
                // leaving it marked.
                object oldDefaultItem = m_defaultItem;
                if (null != oldDefaultItem)
                {
                    m_items.SetDefaultItem(oldDefaultItem, false);
                }
                m_defaultItem = value;
                if (null != value)
                {
                    m_items.SetDefaultItem(value, true);
                }
            }
        }

        IDsMenuItems IDsContextMenu.Items
        {
            get { return m_items; }
        }

        /// <summary>
        /// Raises the MenuOpening event.
        /// </summary>
        protected virtual void raise_MenuOpening(IDsContextMenu value0, ref bool value1) { if (MenuOpening != null) MenuOpening(value0, ref value1); }

        /// <summary>
        /// Fires when the context menu is going to be opened.
        /// </summary>
        public virtual event MenuOpeningEventHandler MenuOpening;

        /// <summary>
        /// Raises the MenuClosed event.
        /// </summary>
        protected virtual void raise_MenuClosed(IDsContextMenu value0) { if (MenuClosed != null) MenuClosed(value0); }

        /// <summary>
        /// Fires whenever the context menu has been closed.
        /// </summary>
        public virtual event MenuClosedEventHandler MenuClosed;

        /// <summary>
        /// Registers a com object that implements the ContextMenuService's IContextMenuEvents interface. To
        /// unregister the event sink you have to use the UnadviseEvents function.
        /// 
        /// </summary>
        /// <param name="events">A reference to the com object which implements the IDsContextMenuEvents. </param>
        /// <returns>Returns a cookie which is used for context menu handling and has to be used while calling the UnadviseEvents function.</returns>
        public int AdviseEvents(IDsContextMenuEvents events)
        {
            // A null sink would fail later when the menu opens, so it is rejected here.
            if (null == events)
            {
                throw new ArgumentNullException();
            }
            
            // Cookies only grow and are never reused within this menu, so a stale cookie cannot
            // remove a newer sink.
            int cookie = ++m_currentCookie;
            EventSink entry = new EventSink(events, cookie);
            m_eventSinks.Add(entry);
            return cookie;
        }

        /// <summary>
        /// Unregisters a com object that implements the ContextMenuService's IContextMenuEvents interface. 
        /// </summary>
        /// <param name="cookie">The cookie returned from the AdviseEvents function. </param>
        public void UnadviseEvents(int cookie)
        {
            // Removes only the first match; an unknown cookie is ignored without error.
            for (int i = 0; i < m_eventSinks.Count; i++)
            {
                EventSink entry = m_eventSinks[i];
                if (entry.m_cookie == cookie)
                {
                    m_eventSinks.RemoveAt(i);
                    break;
                }
            }
        }
        #endregion

        #region implementation

        internal FrameCommandBinding TryGetBinding(int commandId)
        {
            return m_items.TryGetBinding(commandId);
        }

        /// <summary>
        /// Returns true when the menu may open. The cancel flag passes in order through the Opening
        /// handlers, each COM sink, then MenuOpening, and any of them may set or reset it.
        /// </summary>
        bool OnOpening(ContextMenuOpeningEventArgs args)
        {
            raise_Opening(this, args);

            bool cancel = args.Cancel;

            int count = m_eventSinks.Count;
            if (0 < count)
            {
                // Sinks are copied first so a sink that advises or unadvises during the callback
                // does not change the list being walked.
                var sinks = new IDsContextMenuEvents[count];
                for (int i = 0; i < count; ++i)
                {
                    EventSink entry = m_eventSinks[i];
                    sinks[i] = entry.m_eventSink;
                }
                for (int i = 0; i < sinks.Length; ++i)
                {
                    sinks[i].MenuOpening(this, ref cancel);
                }
            }

            // Managed MenuOpening subscribers run after the COM sinks and have the last word on
            // cancel.
            raise_MenuOpening(this, ref cancel);

            return !cancel;
        }

        void OnClosed()
        {
            int count = m_eventSinks.Count;
            if (0 < count)
            {
                // Copied for the same reason as in OnOpening: callbacks may change the sink list.
                var sinks = new IDsContextMenuEvents[count];
                for (int i = 0; i < count; ++i)
                {
                    EventSink entry = m_eventSinks[i];
                    sinks[i] = entry.m_eventSink;
                }
                for (int i = 0; i < sinks.Length; ++i)
                {
                    sinks[i].MenuClosed(this);
                }
            }

            raise_MenuClosed(this);
        }

        #endregion

        /// <summary>
        /// Pairs a COM sink with its cookie; a value type, so entries read from the list are
        /// copies.
        /// </summary>
        private struct EventSink
        {
            public IDsContextMenuEvents m_eventSink;
            public int m_cookie;

            public EventSink(IDsContextMenuEvents eventSink, int cookie)
            {
                m_eventSink = eventSink;
                m_cookie = cookie;
            }
        }
    }
}
