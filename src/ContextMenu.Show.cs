using System;
using System.Runtime.InteropServices;
using torneTec.Common.FrameComponent;
using torneTec.Common.ContextMenuService;

namespace torneTec.XDeskFrame.Component
{
    partial class ContextMenu
    {
        private const uint TPM_RIGHTBUTTON = 0x2;
        private const uint TPM_RETURNCMD = 0x100;
        private const uint MF_SEPARATOR = 0x800;

        /// <summary>
        /// A menu created by the service has no window site.
        /// </summary>
        public ContextMenu()
            : this(null)
        {
        }

        /// <summary>
        /// Displays the context menu at a screen position; -1, -1 means the current mouse position.
        /// </summary>
        public void Show(int xPos, int yPos)
        {
            Show(-1, xPos, yPos);
        }

        /// <summary>
        /// Opens the menu, lets the user choose and runs the chosen button's command. Returns false
        /// when the opening was canceled, no item was visible, or the menu is already open.
        /// </summary>
        /// <param name="hWnd">The owner window; -1 shows the menu at the current mouse position.</param>
        [return: MarshalAs(UnmanagedType.U1)]
        internal unsafe bool ShowMenu(HWND__* hWnd, int x, int y)
        {
            // m_initialized is true while the menu is open, so a handler cannot open it again.
            if (m_initialized || !OnOpening(new ContextMenuOpeningEventArgs()))
            {
                return false;
            }

            // The owner has filled the items in Opening; they now get the menu's context and key.
            IDsMenuContext context = m_context;
            if (null != context)
            {
                m_items.SetContext(context);
                m_items.Key = context.MenuKey;
            }

            ContextMenuService service = ContextMenuService.Instance;
            service.SetPendingMenuContext(context);
            m_initialized = true;
            bool shown = false;
            try
            {
                service.OnMenuInitialized(this);

                int chosen = 0;
                CMenu menu;
                menu.m_hMenu = Module1.CreatePopupMenu();
                try
                {
                    shown = InsertItems(m_items, &menu);
                    if (shown)
                    {
                        if ((HWND__*)(-1) == hWnd || (-1 == x && -1 == y))
                        {
                            System.Drawing.Point point;
                            Module1.GetCursorPos(&point);
                            x = point.X;
                            y = point.Y;
                        }
                        chosen = Module1.TrackPopupMenu(menu.m_hMenu, TPM_RIGHTBUTTON | TPM_RETURNCMD, x, y, 0,
                            (HWND__*)(-1) == hWnd ? null : hWnd, null);
                    }
                }
                finally
                {
                    Module1.DestroyMenu(menu.m_hMenu);
                }

                // 0 means the menu was dismissed.
                if (0 != chosen)
                {
                    FindButton(m_items, chosen)?.RunCommand();
                }
            }
            finally
            {
                m_initialized = false;
                OnClosed();
                service.ClearPendingMenuContext();
            }
            return shown;
        }

        /// <summary>
        /// Appends the visible items of a list to a native menu, with a separator before each item
        /// group (as GetGroupSeparators gives them) that follows an inserted item. A group separator
        /// whose items are all hidden moves on to the next inserted item.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        internal static unsafe bool InsertItems(MenuItems items, CMenu* pMenu)
        {
            int[] separators = items.GetGroupSeparators() ?? new int[0];
            bool anyInserted = false;
            bool separator = false;
            for (int i = 0; i < items.Count; ++i)
            {
                IContextMenuItem item = (IContextMenuItem)items.GetItem(i);
                separator |= 0 <= Array.IndexOf(separators, i);
                // The item's own separator flag is borrowed for the group separator, so an item
                // appends at most one separator, and only when it is inserted itself.
                bool ownSeparator = item.HasSeparator();
                if (separator && !ownSeparator)
                {
                    item.SetSeparator(true);
                }
                if (item.InsertItem(pMenu))
                {
                    anyInserted = true;
                    separator = false;
                }
                if (!ownSeparator)
                {
                    item.SetSeparator(false);
                }
            }
            return anyInserted;
        }

        /// <summary>
        /// A group start gets a separator unless it would be the first entry of the menu.
        /// </summary>
        internal static unsafe void AppendGroupSeparator(HMENU__* hMenu)
        {
            if (0 < Module1.GetMenuItemCount(hMenu))
            {
                Module1.AppendMenuW(hMenu, MF_SEPARATOR, 0, null);
            }
        }

        /// <summary>
        /// Finds the first visible button with the command id, submenus included.
        /// </summary>
        static MenuButton FindButton(MenuItems items, int commandId)
        {
            foreach (object item in items)
            {
                MenuButton button = item as MenuButton;
                if (null != button)
                {
                    if (button.CommandID == commandId && button.Visible)
                    {
                        return button;
                    }
                }
                else if (item is MenuItems submenu && null != (button = FindButton(submenu, commandId)))
                {
                    return button;
                }
            }
            return null;
        }
    }
}
