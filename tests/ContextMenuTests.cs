/*
 * Tests the context menu service that components reach through Module1's create and destroy calls,
 * and the context menus the kernel gives document window sites. They cover sink cookies, the
 * pending menu context, the order and cancellation of opening, initialized and closed
 * notifications, item groups and their separators, and how a chosen item runs and how each
 * button's state is decided. Menus are shown through PopupMenuUser: Choose sets the id the
 * simulated user picks, and LastMenu gives the items of the last menu built as id, flags and
 * caption. Tests that create the service destroy it in finally and expect 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Stubs.Host;
using Stubs.Native;
using torneTec.Common.ContextMenuService;
using torneTec.Common.ContextMenuService.Com;
using torneTec.Common.FrameComponent;
using torneTec.Common.MessageHandler;
using torneTec.XDeskFrameLib2;
using Xunit;

namespace ComponentKernelNET.Tests
{
    /// <summary>A Windows Forms document window that keeps the site the kernel hands it.</summary>
    internal sealed class MenuWindow : Control, IDocumentWindow
    {
        /// <summary>
        /// The kernel sets this when the document type creates the window, and the tests reach the
        /// window's context menu through it.
        /// </summary>
        public IDocumentWindowSite DocumentSite { get; private set; }
        public FrameCommandBindings Commands { get; } = new FrameCommandBindings();
        public IKeyboardContext KeyboardContext => null;
        public void SetSite(IDocumentWindowSite site) => DocumentSite = site;
    }

    internal sealed class KeyedMenuContext : IDsMenuContext
    {
        /// <summary>
        /// The service reads only MenuKey; it selects the host's item groups for the menu, as
        /// MenuItemGroups["doc"] shows in the group test.
        /// </summary>
        public KeyedMenuContext(string key) => MenuKey = key;
        public string MenuKey { get; }
    }

    /// <summary>Another component's sink for the service, a menu and a button; writes what it hears.</summary>
    internal sealed class MenuSink : IDsContextMenuServiceEvents, IDsContextMenuEvents, IDsMenuButtonEvents
    {
        private readonly List<string> m_heard;
        private readonly string m_name;
        /// <summary>
        /// Runs after the sink has recorded MenuInitialized, so a test can act from inside the
        /// notification.
        /// </summary>
        public Action Initialized;
        /// <summary>
        /// Null leaves the cancel flag as the sink received it; true or false replaces it.
        /// </summary>
        public bool? Cancel;
        /// <summary>
        /// Called from UpdateState so a test can set a button's state; sinks built with a null list
        /// depend on UpdateState never recording anything.
        /// </summary>
        public Action<IDsMenuButton> State;

        public MenuSink(List<string> heard, string name)
        {
            m_heard = heard;
            m_name = name;
        }

        public void MenuInitialized(IDsContextMenu menu)
        {
            m_heard.Add(m_name + " initialized");
            Initialized?.Invoke();
        }

        public void MenuOpening(IDsContextMenu menu, ref bool cancel)
        {
            // The flag is recorded as received, before any override, which is how the tests see
            // what earlier handlers decided.
            m_heard.Add(m_name + " opening " + cancel);
            cancel = Cancel ?? cancel;
        }

        public void MenuClosed(IDsContextMenu menu) => m_heard.Add(m_name + " closed");
        /// <summary>
        /// Records the command id and the context key; a null context gives an empty key instead of
        /// an exception.
        /// </summary>
        public void Execute(IDsMenuButton button, IDsMenuContext context) => m_heard.Add(m_name + " " + button.CommandId + " " + context?.MenuKey);
        public void UpdateState(IDsMenuButton button, IDsMenuContext context) => State?.Invoke(button);
    }

    public class ContextMenuTests
    {
        /// <summary>
        /// Win32 menu flag values, compared with the flags PopupMenuUser records for each item.
        /// </summary>
        private const int MF_GRAYED = 0x1, MF_CHECKED = 0x8, MF_POPUP = 0x10, MF_SEPARATOR = 0x800, MFS_DEFAULT = 0x1000;
        /// <summary>
        /// Set during Start by the CreateUserInterface handler; each test opens its document window
        /// through it.
        /// </summary>
        private IDocumentType m_type;

        /// <summary>Starts a component with a document type; commands 700-709 and DocumentPrint exist.</summary>
        private Kernel StartWithDocumentType()
        {
            var kernel = new Kernel(site => site.CreateUserInterface += (s, e) =>
            {
                m_type = e.CreateDocumentType(38150);
                m_type.CreateDocumentWindow = () => new MenuWindow();
            });
            // Defines commands 700 to 709 and the ids 38150 and 57607 on the host, each with the
            // caption Command followed by its id; a menu shows that caption for a command added
            // with AddCommand.
            foreach (int id in Enumerable.Range(700, 10).Concat(new[] { 38150, 57607 }))
                kernel.Toolbars.DefineCommand(id, "Command " + id);
            return kernel.Start();
        }

        /// <summary>
        /// Searches only the most recently created handler, for a message parameter whose value
        /// starts with the text.
        /// </summary>
        private static bool Logged(string text) => MessageHandlerFactory.CreatedHandlers.Last().Messages
            .Any(m => m.Parameters.OfType<ParameterListItem>().Any(p => p.Value.StartsWith(text)));

        [Fact]
        public void The_started_service_gives_host_ids_and_menus_and_tells_its_sinks_of_each_menu()
        {
            var host = new HostApplication("XDesk", "7.1");
            IDsContextMenuService service = Module1.DsCreateContextMenuService(host);
            var heard = new List<string>();
            try
            {
                // Icon and bitmap handles are stored in the host main window's tables; the
                // returned ids index those tables and are distinct even across the two kinds.
                int icon = service.AddIconHandle(new IntPtr(0x51)), bitmap = service.AddBitmapHandle(0x52);
                Assert.Equal(0x51, host.MainWindow.Icons[icon]);
                Assert.Equal(0x52, host.MainWindow.Bitmaps[bitmap]);
                Assert.NotEqual(icon, bitmap);

                var source = (IDsContextMenuServiceEventSource)service;
                var sink = new MenuSink(heard, "sink");
                // Reading PendingMenuContext inside MenuInitialized shows that the menu's context
                // is pending while the sinks are told; the assertion after Show shows it is
                // cleared again afterwards.
                sink.Initialized = () => heard.Add(service.PendingMenuContext.MenuKey);
                // The service is also its own event source, and the first cookie is 1.
                Assert.Equal(1, source.AdviseEvents(sink));
                source.MenuInitialized += m => heard.Add("handler");
                // Every CreateMenu call returns a new menu.
                IDsContextMenu menu = service.CreateMenu();
                Assert.NotSame(menu, service.CreateMenu());
                menu.Context = new KeyedMenuContext("doc");
                ((IContextMenu)menu).Show();
                // Showing the menu tells the service sinks before the MenuInitialized handlers, so
                // the sink's entry and its read of the context come before handler.
                Assert.Equal(new[] { "sink initialized", "doc", "handler" }, heard);
                Assert.Null(service.PendingMenuContext);
            }
            finally
            {
                // Destroying the service returns 0; the second start below then runs against a new
                // host.
                Assert.Equal(0, Module1.DsDestroyContextMenuService());
            }

            // The teardown disconnected the frame: a new start connects to the new host and a new service.
            var second = new HostApplication("Second", "7.1");
            IDsContextMenuService next = Module1.DsCreateContextMenuService(second);
            try
            {
                Assert.NotSame(service, next);
                Assert.Equal(0x53, second.MainWindow.Icons[next.AddIconHandle(0x53)]);
                // Cookies start again at 1 for the new service.
                Assert.Equal(1, ((IDsContextMenuServiceEventSource)next).AdviseEvents(new MenuSink(heard, "other")));
            }
            finally
            {
                Assert.Equal(0, Module1.DsDestroyContextMenuService());
            }
        }

        [Fact]
        public void Service_sinks_cookies_and_the_pending_context()
        {
            var host = new HostApplication("XDesk", "7.1");
            IDsContextMenuService service = Module1.DsCreateContextMenuService(host);
            try
            {
                var source = (IDsContextMenuServiceEventSource)service;
                var heard = new List<string>();
                // A null sink is refused with ArgumentNullException.
                Assert.Throws<ArgumentNullException>(() => source.AdviseEvents(null));
                var a = new MenuSink(heard, "a");
                var b = new MenuSink(heard, "b");
                var c = new MenuSink(heard, "c");
                Assert.Equal(1, source.AdviseEvents(a));
                Assert.Equal(2, source.AdviseEvents(b));
                // Unadvising cookie 1 removes a, and the unknown cookie 99 is ignored; the next
                // cookie is 3, so cookies are not reused.
                source.UnadviseEvents(1);
                source.UnadviseEvents(99);
                Assert.Equal(3, source.AdviseEvents(c));
                // b takes c out while the sinks are being told: c still hears this menu, not the next.
                b.Initialized = () => source.UnadviseEvents(3);
                // c clears the pending context while it is being told, so the MenuInitialized
                // handler, which runs after the sinks, sees an empty key on the first Show.
                c.Initialized = service.ClearPendingMenuContext;
                source.MenuInitialized += m => heard.Add("pending " + service.PendingMenuContext?.MenuKey);
                var menu = (IContextMenu)service.CreateMenu();
                ((IDsContextMenu)menu).Context = new KeyedMenuContext("doc");
                menu.Show();
                b.Initialized = null;
                menu.Show();
                // The first Show gives b, c, then the handler with the cleared context. The second
                // gives only b and the handler with doc, since the context stays set on the menu
                // between shows.
                Assert.Equal(new[] { "b initialized", "c initialized", "pending ", "b initialized", "pending doc" }, heard);
            }
            finally
            {
                Assert.Equal(0, Module1.DsDestroyContextMenuService());
            }
        }

        [Fact]
        public void A_windows_context_menu_shows_its_items_and_runs_the_chosen_command()
        {
            using var kernel = StartWithDocumentType();
            using var window = (MenuWindow)m_type.NewDocument();
            IContextMenu menu = window.DocumentSite.ContextMenu;
            var heard = new List<string>();
            // The Opening handler rebuilds the items on every show and clears them first, so they
            // are not added twice.
            menu.Opening += (s, e) =>
            {
                menu.ClearItems();
                menu.Items.AddButton(701).Caption = "First";
                IMenuButton deep = menu.Items.AddSubmenu("More").AddButton(702);
                deep.Caption = "Deep";
                deep.Executed += (o, a) => heard.Add("executed");
            };
            // Choose queues 702 before Show. The built menu lists First, then the More popup entry
            // followed by its item Deep, and choosing Deep fires Deep's Executed handler.
            PopupMenuUser.Choose(702);
            menu.Show();
            Assert.Equal(new[] { (701, 0, "First"), (1, MF_POPUP, "More"), (702, 0, "Deep") }, PopupMenuUser.LastMenu);
            Assert.Equal(new[] { "executed" }, heard);
        }

        [Fact]
        public void Show_asks_opening_sinks_and_handlers_and_a_cancel_keeps_the_menu_closed()
        {
            using var kernel = StartWithDocumentType();
            using var window = (MenuWindow)m_type.NewDocument();
            var menuService = (IDsContextMenuServiceEventSource)Module1.DsCreateContextMenuService(kernel.Host);
            try
            {
                IContextMenu menu = window.DocumentSite.ContextMenu;
                var source = (IDsContextMenuEventSource)menu;
                var heard = new List<string>();
                bool cancelOpening = true, cancelHandler = false;
                // In each Show the Opening event comes first, then the menu's sinks, then the
                // MenuOpening handlers, and each sees the cancel flag as the one before left it.
                menu.Opening += (s, e) => { heard.Add("opening"); e.Cancel = cancelOpening; };
                var sink = new MenuSink(heard, "sink");
                Assert.Throws<ArgumentNullException>(() => source.AdviseEvents(null));
                // This sink is unadvised at once and hears nothing; the next cookie is 2.
                Assert.Equal(1, source.AdviseEvents(new MenuSink(heard, "gone")));
                source.UnadviseEvents(1);
                Assert.Equal(2, source.AdviseEvents(sink));
                source.MenuOpening += (IDsContextMenu m, ref bool cancel) => { heard.Add("handler opening " + cancel); cancel |= cancelHandler; };
                source.MenuClosed += m => heard.Add("handler closed");
                // A Show from the service's sink while the menu is open does nothing.
                var service = new MenuSink(heard, "service") { Initialized = menu.Show };
                menuService.AdviseEvents(service);

                // First Show: Opening cancels, the sink keeps true and the handler sees true, so
                // nothing opens and nothing closes. Second: the sink turns the flag to false, the
                // menu opens, the service sink's nested Show does nothing, and closing tells the
                // sink and then the handler. Third: everyone sees false until the handler's cancel
                // |= true stops the opening.
                menu.Show();
                sink.Cancel = false;
                menu.Show();
                cancelOpening = false;
                sink.Cancel = null;
                cancelHandler = true;
                menu.Show();
                Assert.Equal(new[] { "opening", "sink opening True", "handler opening True",
                    "opening", "sink opening True", "handler opening False", "service initialized", "sink closed", "handler closed",
                    "opening", "sink opening False", "handler opening False" }, heard);
            }
            finally
            {
                Assert.Equal(0, Module1.DsDestroyContextMenuService());
            }
        }

        [Fact]
        public void The_chosen_button_runs_its_handlers_action_and_sink_and_a_failure_is_logged()
        {
            using var kernel = StartWithDocumentType();
            using var window = (MenuWindow)m_type.NewDocument();
            IContextMenu menu = window.DocumentSite.ContextMenu;
            var heard = new List<string>();
            // Button 701 has a handler, an Execute action and a sink, and sits inside a submenu,
            // so choosing it goes through the popup.
            IMenuButton button = menu.Items.AddSubmenu("Sub").AddButton(701);
            bool fail = false;
            button.Executed += (s, e) => { heard.Add("executed"); if (fail) throw new InvalidOperationException("menu command failed"); };
            ((IDsMenuButton)button).Execute = (b, c) => heard.Add("action " + c.MenuKey);
            ((IDsMenuButtonEventSource)button).AdviseEvents(new MenuSink(heard, "sink"));
            // beginGroup true puts a separator before the command, and AddCommand takes the
            // command's caption, while AddButton leaves the caption null.
            menu.Items.AddCommand(window.DocumentSite.GetCommand(702), true);
            var own = new FrameCommandBinding(702);
            own.Executed += (s, e) => heard.Add("binding");
            kernel.Component.Site.Commands.Add(own);
            // A hidden button is left out of the built menu.
            menu.Items.AddButton(703).Visible = false;
            ((IDsContextMenu)menu).Context = new KeyedMenuContext("doc");
            ((IDsContextMenuEventSource)menu).MenuClosed += m => heard.Add("closed");

            PopupMenuUser.Choose(701);
            menu.Show();
            // The expected items are the submenu entry, its 701, the separator, and 702 with the
            // host's caption; the hidden 703 is absent.
            Assert.Equal(new[] { (1, MF_POPUP, "Sub"), (701, 0, null), (0, MF_SEPARATOR, null), (702, 0, "Command 702") }, PopupMenuUser.LastMenu);
            PopupMenuUser.Choose(702);
            // A choice is used only once: this third Show has nothing chosen and only closes, and
            // the host receives 702 a single time.
            menu.Show();
            menu.Show();
            fail = true;
            PopupMenuUser.Choose(701);
            // With fail set, the Executed handler throws after recording, so the action and the
            // sink are skipped for this choice; the menu still closes and the exception is logged.
            menu.Show();
            // A frame command goes to the host, which routes it to the component's binding.
            Assert.Equal(new[] { "executed", "action doc", "sink 701 doc", "closed", "binding", "closed", "closed", "executed", "closed" }, heard);
            // Only the choice of 702 reached the host; the choices of 701 were run by the menu
            // itself.
            Assert.Equal(new[] { 702 }, kernel.Host.MainWindow.Executed);
            Assert.True(Logged("menu command failed"));
        }

        [Fact]
        public void A_buttons_state_comes_from_its_handlers_action_and_sink_and_a_failure_grays_it()
        {
            using var kernel = StartWithDocumentType();
            using var window = (MenuWindow)m_type.NewDocument();
            IContextMenu menu = window.DocumentSite.ContextMenu;
            IMenuItems items = menu.Items;
            items.AddButton(700);
            // 700 has no handler and shows enabled; 701's handler enables and checks it; 702's
            // action runs after its handler and disables it; 703's sink checks it and leaves it
            // enabled; 704's sink hides it.
            items.AddButton(701).UpdateCommandState += (s, e) => { e.IsEnabled = true; e.IsChecked = true; };
            IMenuButton overridden = items.AddButton(702);
            overridden.UpdateCommandState += (s, e) => e.IsEnabled = true;
            ((IDsMenuButton)overridden).UpdateState = (b, c) => b.IsEnabled = false;
            ((IDsMenuButtonEventSource)items.AddButton(703)).AdviseEvents(new MenuSink(null, "check") { State = b => b.IsChecked = true });
            ((IDsMenuButtonEventSource)items.AddButton(704)).AdviseEvents(new MenuSink(null, "hide") { State = b => b.IsVisible = false });
            ((IDsMenuButton)items.AddButton(705)).UpdateState = (b, c) => throw new InvalidOperationException("state action failed");
            IMenuButton failing = items.AddButton(706);
            ((IDsMenuButton)failing).IsChecked = true;
            failing.UpdateCommandState += (s, e) => throw new InvalidOperationException("state handler failed");
            menu.Show();
            // 704 is omitted because it is hidden. The throwing action on 705 and the throwing
            // handler on 706 gray their items, and on 706 the throw also drops the check set
            // beforehand; both failures are logged.
            Assert.Equal(new[] { (700, 0), (701, MF_CHECKED), (702, MF_GRAYED), (703, MF_CHECKED), (705, MF_GRAYED), (706, MF_GRAYED) },
                PopupMenuUser.LastMenu.Select(i => (i.Id, i.Flags)));
            Assert.True(Logged("state action failed"));
            Assert.True(Logged("state handler failed"));
        }

        [Fact]
        public void Context_and_item_groups_place_the_items_and_their_separators()
        {
            using var kernel = StartWithDocumentType();
            using var window = (MenuWindow)m_type.NewDocument();
            // The host lists the groups for the menu key doc in this order; they apply once the
            // menu's context carries that key.
            kernel.Host.MainWindow.MenuItemGroups["doc"] = new[] { "open", "edit", "view" };
            var menu = (IDsContextMenu)window.DocumentSite.ContextMenu;
            IDsMenuItems items = menu.Items;
            // An empty or null submenu caption is refused with ArgumentException, and a null
            // command with ArgumentNullException.
            Assert.Throws<ArgumentException>(() => items.AddSubmenu(""));
            Assert.Throws<ArgumentException>(() => ((IContextMenu)menu).Items.AddSubmenu(null, true));
            Assert.Throws<ArgumentNullException>(() => ((IContextMenu)menu).Items.AddCommand(null));
            menu.Context = new KeyedMenuContext("doc");
            Assert.Equal("doc", items.Key);
            Assert.Equal(new[] { "open", "edit", "view" }, items.ItemGroups);

            // The items end as 704, 702, Sub, 701, Empty. Items added to open go to the end of
            // that group, before view's 701; 704 is inserted at 0; InsertSubmenu at 9, past the
            // end, lands last, in view. The groups therefore read open, open, open, view, view.
            items.AddButtonToGroup(701, "view");
            items.AddButtonToGroup(702, "open").Key = "second";
            items.AddSubmenuToGroup("Sub", "open").AddButton(703).Key = "deep";
            items.InsertButton(704, 0);
            items.InsertSubmenu("Empty", 9);
            items.SetSeparator(1, true);
            // SetSeparator accepts only existing indexes; 5 equals Count and throws.
            Assert.Throws<ArgumentException>(() => items.SetSeparator(5, true));
            Assert.Equal(new[] { "open", "open", "open", "view", "view" }, Enumerable.Range(0, 5).Select(items.GetItemGroup));
            Assert.Equal(new[] { 704, 702, -1, 701, -1 }, items.Cast<object>().Select(i => (i as IDsMenuButton)?.CommandId ?? -1));
            // FindItem searches only the top-level items: command 701 is at 3 and key second at 1,
            // while deep, inside Sub, and 709, never added, give -1.
            Assert.Equal(3, items.FindItem(701));
            Assert.Equal(1, items.FindItem("second"));
            Assert.Equal(-1, items.FindItem("deep"));
            Assert.Equal(-1, items.FindItem(709));

            // The empty group "edit" and "view" share one separator; the empty submenu is left out.
            menu.DefaultItem = 702;
            // Setting DefaultItem again moves the default from 702 to 701, which alone gets
            // MFS_DEFAULT.
            menu.DefaultItem = 701;
            ((IContextMenu)menu).Show();
            Assert.Equal(new[] { (704, 0, null), (0, MF_SEPARATOR, null), (702, 0, null), (1, MF_POPUP, "Sub"),
                (703, 0, null), (0, MF_SEPARATOR, null), (701, MFS_DEFAULT, (string)null) }, PopupMenuUser.LastMenu);
            // HasSeparator reports only separators set on an item: the group separator shown
            // before 701 does not count, the one set on 702 does.
            Assert.False(items.HasSeparator(3));
            Assert.True(items.HasSeparator(1));

            // RemoveItem moves the following groups back. A group separator whose items are hidden
            // moves on to the next item shown; without group separators there are none.
            items.SetSeparator(1, false);
            // Removing 704 leaves 702, Sub, 701, Empty, so index 4 no longer exists and 701 moves
            // to index 2.
            items.RemoveItem(0);
            Assert.Throws<ArgumentException>(() => items.RemoveItem(4));
            Assert.Equal("view", items.GetItemGroup(2));
            items.SetGroupSeparator("edit", false);
            Assert.False(items.HasGroupSeparator("edit"));
            // A group name the menu does not have answers true, the default for every group.
            Assert.True(items.HasGroupSeparator("unknown"));
            ((IDsMenuButton)items.GetItem(2)).IsVisible = false;
            // With 701 hidden and 706 added to view, view's separator is drawn before 706; the
            // empty submenu is left out again. Turning view's separator off then removes the last
            // separator.
            items.AddButtonToGroup(706, "view");
            ((IContextMenu)menu).Show();
            Assert.Equal(new[] { 702, 1, 703, 0, 706 }, PopupMenuUser.LastMenu.Select(i => i.Id));
            items.SetGroupSeparator("view", false);
            ((IContextMenu)menu).Show();
            Assert.Equal(new[] { 702, 1, 703, 706 }, PopupMenuUser.LastMenu.Select(i => i.Id));

            // Clear keeps the group names; no context leaves one unnamed group.
            items.Clear();
            Assert.Equal(0, items.Count);
            Assert.Equal(new[] { "open", "edit", "view" }, items.ItemGroups);
            items.AddButtonToGroup(707, "edit");
            // Group names survive Clear, so a new item can still go to edit, and it is now at
            // index 0.
            Assert.Equal("edit", items.GetItemGroup(0));
            menu.Context = null;
            Assert.Equal(new[] { "" }, items.ItemGroups);
        }
    }
}
