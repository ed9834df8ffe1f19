using System;
using System.Collections.Generic;
using torneTec.Common.ContextMenuService;
using torneTec.Common.ContextMenuService.Com;

namespace torneTec.XDeskFrame.Component
{
    class ContextMenuService : IDsContextMenuService, IDsContextMenuServiceEventSource
    {
        /// <summary>
        /// Created lazily on first access with no locking, so access is expected from one thread.
        /// </summary>
        private static ContextMenuService g_instance;
        public static ContextMenuService Instance
        {
            get
            {
                if (null == g_instance)
                {
                    g_instance = new ContextMenuService();
                }
                return g_instance;
            }
        }

        /// <summary>
        /// After TearDown the next Instance access builds a fresh service with no sinks and the
        /// cookie count reset to 0.
        /// </summary>
        public void TearDown()
        {
            m_eventSinks.Clear();
            // Dropping the pending context here keeps a torn-down frame's context from being
            // handed to a new instance.
            m_pendingContext = null;
            g_instance = null;
        }

        private IDsMenuContext m_pendingContext;
        private List<EventSink> m_eventSinks;
        private int m_currentCookie;

        private ContextMenuService()
        {
            m_eventSinks = new List<EventSink>();
            m_currentCookie = 0;
        }

        #region Implementation of IDsContextMenuService


        /// <summary>
        /// The menu context that is pending while a context menu is being created.
        /// </summary>
        public IDsMenuContext PendingMenuContext
        {
            get { return m_pendingContext; }
        }


        /// <summary>
        /// Creates a new context menu.
        /// </summary>
        /// <returns>
        /// Reference to the requested context menu.
        /// </returns>
        public IDsContextMenu CreateMenu()
        {
            return new ContextMenu();
        }


        /// <summary>
        /// Clears the PendingContext property. This function shall be called by the client after it has finished
        /// creating the context menu.
        /// </summary>
        public void ClearPendingMenuContext()
        {
            m_pendingContext = null;
        }


        /// <summary>
        /// Adds a bitmap to the bitmap list maintained by the GUI framework. A bitmap in this list can be used for the
        /// “Icon” property of a context menu item.
        /// </summary>
        /// <param name="bitmapHandle">Handle to the bitmap. The client must not hold the handle as it will be returned to the client.</param>
        /// <returns>
        /// As any GDI handle, a handle to a bitmap has to be deleted using the function DeleteObject() by the client. If 
        /// the handle shall be used by the context menu the client shall not delete it.
        /// </returns>
        public int AddBitmapHandle(IntPtr bitmapHandle)
        {
            // The handle is narrowed to 32 bits; ToInt32 throws if the value does not fit.
            return Frame.MainWindow.AddHbitmap(bitmapHandle.ToInt32());
        }

        /// <summary>
        /// Adds a bitmap to the bitmap list maintained by the GUI framework. A bitmap in this list can be used for the
        /// “Icon” property of a context menu item.
        /// </summary>
        /// <param name="bitmapHandle">Handle to the bitmap. The client must not hold the handle as it will be returned to the client.</param>
        /// <returns>
        /// As any GDI handle, a handle to a bitmap has to be deleted using the function DeleteObject() by the client. If 
        /// the handle shall be used by the context menu the client shall not delete it.
        /// </returns>
        public int AddBitmapHandle(int bitmapHandle)
        {
            return Frame.MainWindow.AddHbitmap(bitmapHandle);
        }


        /// <summary>
        /// Adds an icon handle to the bitmap list maintained by the GUI framework. The bitmap in this list can be used for 
        /// the “Icon” property of a context menu item.
        /// </summary>
        /// <param name="iconHandle">Handle to the icon. The client must not hold the handle as it will be returned.</param>
        /// <returns>
        /// As any GDI handle, a handle to an icon has to be deleted using the function DestroyIcon by the client. If 
        /// the handle shall be used by the context menu the client shall not delete it.
        /// </returns>
        public int AddIconHandle(IntPtr iconHandle)
        {
            // Same 32-bit narrowing as for bitmaps; ToInt32 throws if the handle does not fit.
            return Frame.MainWindow.AddHicon(iconHandle.ToInt32());
        }


        /// <summary>
        /// Adds an icon handle to the bitmap list maintained by the GUI framework. The bitmap in this list can be used for 
        /// the “Icon” property of a context menu item.
        /// </summary>
        /// <param name="iconHandle">Handle to the icon. The client must not hold the handle as it will be returned.</param>
        /// <returns>
        /// As any GDI handle, a handle to an icon has to be deleted using the function DestroyIcon by the client. If 
        /// the handle shall be used by the context menu the client shall not delete it.
        /// </returns>
        public int AddIconHandle(int iconHandle)
        {
            return Frame.MainWindow.AddHicon(iconHandle);
        }

        #endregion

        #region Implementation of IDsContextMenuServiceEvents

        /// <summary>
        /// Fires whenever the context menu is going to be opened and after the generic part has been 
        /// performed, i.e the MenuContext has been set, MenuKeys have been updated and the Shown property 
        /// (optionally) has been set. To handle this event the event sink has to implement the IDsContextMenuServiceEvents 
        /// interface and has to be advised to the ContextMenuService component. When handling this event the menu
        /// has already been setup by the owner of the context menu, i.e owner and location are set and the Items
        /// collection, the title and the context menu image have been defined. 
        /// </summary>
        protected virtual void raise_MenuInitialized(IDsContextMenu value0) { if (MenuInitialized != null) MenuInitialized(value0); }

        /// <summary>
        /// Fires whenever the context menu is going to be opened and after the generic part has been 
        /// performed, i.e the MenuContext has been set, MenuKeys have been updated and the Shown property 
        /// (optionally) has been set.
        /// </summary>
        public virtual event MenuInitializedEventHandler MenuInitialized;



        /// <summary>
        /// Registers a COM object that implements the ContextMenuService IDsContextMenuServiceEvents interface. To unregister 
        /// the event sink use the UnadviseEvents function.
        /// </summary>
        /// <param name="eventSink">A reference to a COM object implementing the IDsContextMenuServiceEvents.</param>
        /// <returns>The cookie for this registration.</returns>
        public int AdviseEvents(IDsContextMenuServiceEvents eventSink)
        {
            if (null == eventSink)
            {
                throw new ArgumentNullException();
            }

            // Cookies start at 1 and count up per service instance; TearDown creates a new
            // instance and restarts them.
            int cookie = ++m_currentCookie;
            EventSink entry = new EventSink(eventSink, cookie);
            m_eventSinks.Add(entry);
            return cookie;
        }


        /// <summary>
        /// Unregisters a COM object that implements the ContextMenuService IDsContextMenuServiceEvents interface.
        /// </summary>
        /// <param name="cookie">The cookie returned from the AdviseEvents function.</param>
        public void UnadviseEvents(int cookie)
        {
            // Only the first entry with the cookie is removed; an unknown cookie is ignored.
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

        /// <summary>
        /// COM sinks are called before managed MenuInitialized subscribers, from a copy of the list
        /// so callbacks may advise or unadvise.
        /// </summary>
        internal void OnMenuInitialized(IDsContextMenu menu)
        {
            int count = m_eventSinks.Count;
            if (0 < count)
            {
                var sinks = new IDsContextMenuServiceEvents[count];
                for (int i = 0; i < count; ++i)
                {
                    EventSink entry = m_eventSinks[i];
                    sinks[i] = entry.m_eventSink;
                }
                for(int i = 0; i < sinks.Length; ++i)
                {
                    sinks[i].MenuInitialized(menu);
                }
            }

            raise_MenuInitialized(menu);
        }

        internal void SetPendingMenuContext(IDsMenuContext context)
        {
            m_pendingContext = context;
        }

        private struct EventSink
        {
            public IDsContextMenuServiceEvents m_eventSink;
            public int m_cookie;

            public EventSink(IDsContextMenuServiceEvents eventSink, int cookie)
            {
                m_eventSink = eventSink;
                m_cookie = cookie;
            }
        }
    }
}
