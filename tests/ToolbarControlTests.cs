/*
 * Tests the toolbar controls a component creates in CreateUserInterface: edit boxes, combo boxes
 * and menu expanders, each backed by a host control with the same command id on the initial
 * toolbar. Property writes go to the host control, and host notifications sent through
 * kernel.Messages raise the control's events. The tests look up host controls by id and type to
 * check both sides. Further cases cover id zero, icon slots, a host control that is removed and
 * recreated, removal of the UI, item list alignment, and expander menus rebuilt on each opening.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Stubs.Host;
using torneTec.Common.FrameComponent;
using torneTec.Common.MessageHandler;
using torneTec.XDeskFrameLib2;
using Xunit;

namespace ComponentKernelNET.Tests
{
    public class ToolbarControlTests
    {
        /// <summary>
        /// Raises an edit box's LostFocus; a combo box uses code 4 for that and returns false for
        /// this code.
        /// </summary>
        private const int KillFocus = 0x0200;

        /// <summary>
        /// First host control of type T with that id; First throws if none matches.
        /// </summary>
        private static T Host<T>(Kernel kernel, int commandId) where T : HostControl =>
            kernel.Toolbars.InitialToolbar.Controls.Items.OfType<T>().First(c => c.CommandID == commandId);

        private static int[] Ids(Kernel kernel) => kernel.Toolbars.InitialToolbar.Controls.Items.Select(c => c.CommandID).ToArray();

        [Fact]
        public void An_edit_box_is_the_hosts_edit_control_at_the_end_of_the_initial_controls()
        {
            IEditBox box = null;
            string text = null;
            using var kernel = new Kernel(site => site.CreateUserInterface += (s, e) =>
            {
                box = e.CreateEditBox(7);
                box.LostFocus += (o, a) => text = box.EditText;
            });
            // A button created on the host before Start stays first, and the edit box is appended
            // after the existing controls, giving ids [1, 7].
            kernel.Toolbars.InitialControls.CreateControl(1, EXFToolbarControlType.xftbctButton, -1);
            kernel.Start();

            Assert.Equal(new[] { 1, 7 }, Ids(kernel));
            HostEdit edit = Host<HostEdit>(kernel, 7);
            Assert.Equal(EXFToolbarControlType.xftbctEdit, edit.Type);
            // Edit box setters write through to the host edit control.
            box.EditText = "abc";
            box.EditHint = "search";
            box.Width = 120;
            Assert.Equal(("abc", "search", 120), (edit.EditText, edit.EditHint, edit.Width));
            // Text set on the host is what EditText reads when the LostFocus handler runs.
            edit.EditText = "typed";
            Assert.True(kernel.Messages.SendControlNotify(7, KillFocus));
            Assert.Equal("typed", text);
        }

        [Fact]
        public void Command_id_zero_is_refused_for_every_toolbar_control()
        {
            var refused = new List<Exception>();
            using var kernel = new Kernel(site => site.CreateUserInterface += (s, e) =>
            {
                // Assert.Throws inside the handler keeps the exceptions from escaping
                // CreateUserInterface, and none of the three calls leaves a host control behind.
                refused.Add(Assert.Throws<ArgumentException>(() => e.CreateEditBox(0)));
                refused.Add(Assert.Throws<ArgumentException>(() => e.CreateComboBox(0)));
                refused.Add(Assert.Throws<ArgumentException>(() => e.CreateMenuExpander(0)));
            }).Start();
            Assert.Equal(3, refused.Count);
            Assert.Empty(kernel.Toolbars.InitialToolbar.Controls.Items);
        }

        [Fact]
        public void A_controls_images_go_to_the_command_ids_icon_slot_until_it_has_an_icon_id()
        {
            IEditBox box = null;
            using var kernel = new Kernel(site => site.CreateUserInterface += (s, e) => box = e.CreateEditBox(7)).Start();
            HostEdit edit = Host<HostEdit>(kernel, 7);

            // Without an icon id the command id is the icon slot.
            using var icon = new Icon(SystemIcons.Application, 16, 16);
            box.Icon = icon;
            // The handle is cut to an int as the host stores it, and it lands in slot 7, the
            // command id.
            Assert.Equal(unchecked((int)icon.Handle.ToInt64()), kernel.Host.MainWindow.Icons[7]);
            // Once IconID is 77, the host control records it, and the bitmap goes to slot 77 while
            // slot 7 stays unwritten.
            box.IconID = 77;
            Assert.Equal(77, edit.IconId);
            using var bitmap = new Bitmap(4, 4);
            box.Bitmap = bitmap;
            Assert.NotEqual(0, kernel.Host.MainWindow.Bitmaps[77]);
            Assert.False(kernel.Host.MainWindow.Bitmaps.ContainsKey(7));
        }

        [Fact]
        public void A_stale_edit_box_is_found_again_by_command_id()
        {
            IEditBox box = null;
            int lostFocus = 0;
            using var kernel = new Kernel(site => site.CreateUserInterface += (s, e) =>
            {
                box = e.CreateEditBox(7);
                box.LostFocus += (o, a) => lostFocus++;
            }).Start();
            HostControls controls = kernel.Toolbars.InitialToolbar.Controls;

            // After the host control is removed the facade is invalid and reads throw, and a
            // notify for id 7 still returns true but raises no event.
            controls.Remove(Host<HostEdit>(kernel, 7));
            Assert.False(box.IsValid);
            Assert.Throws<InvalidOperationException>(() => box.EditText);
            Assert.True(kernel.Messages.SendControlNotify(7, KillFocus));
            Assert.Equal(0, lostFocus);

            ((HostEdit)controls.CreateControl(7, EXFToolbarControlType.xftbctEdit, -1)).EditText = "rebuilt";
            // A new host control with id 7 makes the old facade valid again: it reads the new
            // control's text and raises events again.
            Assert.True(box.IsValid);
            Assert.Equal("rebuilt", box.EditText);
            Assert.True(kernel.Messages.SendControlNotify(7, KillFocus));
            Assert.Equal(1, lostFocus);
        }

        [Fact]
        public void An_edit_box_is_enabled_and_unchecked_until_its_ui_is_removed()
        {
            IEditBox box = null;
            string atRemoval = null;
            using var kernel = new Kernel(site =>
            {
                site.CreateUserInterface += (s, e) => box = e.CreateEditBox(7);
                site.RemoveUserInterface += (s, e) => atRemoval = box.EditText;
            }).Start();
            Host<HostEdit>(kernel, 7).EditText = "last";
            // While the UI exists the edit box answers state queries as enabled and unchecked.
            Assert.True(kernel.Messages.QueryCommandState(7, out bool enabled, out bool isChecked));
            Assert.Equal((true, false), (enabled, isChecked));

            // RemoveUserInterface runs while the control can still be read, and afterwards the
            // control answers neither queries nor notifications.
            kernel.Finalize_.RemoveGUIElements();
            Assert.Equal("last", atRemoval);
            Assert.False(kernel.Messages.QueryCommandState(7, out _, out _));
            Assert.False(kernel.Messages.SendControlNotify(7, KillFocus));
        }

        /// <summary>
        /// Items compare equal by name, so a new Item with an existing name is Equal but not the
        /// same object, which the removal test below relies on.
        /// </summary>
        private sealed class Item
        {
            public Item(string name) => Name = name;
            public string Name { get; }
            public override string ToString() => Name;
            public override bool Equals(object obj) => (obj as Item)?.Name == Name;
            public override int GetHashCode() => Name.GetHashCode();
        }

        [Fact]
        public void A_combo_box_fills_the_hosts_list_and_reports_the_hosts_selection()
        {
            IComboBox combo = null;
            object selected = null;
            var items = new[] { new Item("red"), new Item("green"), new Item("blue") };
            using var kernel = new Kernel(site => site.CreateUserInterface += (s, e) =>
            {
                combo = e.CreateComboBox(8);
                combo.SelectedIndexChanged += (o, a) => selected = combo.SelectedItem;
                // The host strings are the items' ToString results, in add order.
                Array.ForEach(items, combo.AddItem);
            }).Start();

            HostComboBox host = Host<HostComboBox>(kernel, 8);
            Assert.Equal(new[] { "red", "green", "blue" }, host.Strings);
            // Setting the host selection and sending code 1 raises SelectedIndexChanged, and
            // SelectedItem returns the managed object at that index.
            host.CurrentSelection = 1;
            Assert.True(kernel.Messages.SendControlNotify(8, 1));
            Assert.Same(items[1], selected);
            Assert.Equal(1, combo.SelectedIndex);
        }

        [Fact]
        public void Combo_box_item_changes_keep_the_managed_list_and_the_host_strings_aligned()
        {
            IComboBox combo = null;
            using var kernel = new Kernel(site => site.CreateUserInterface += (s, e) => combo = e.CreateComboBox(8)).Start();
            HostComboBox host = Host<HostComboBox>(kernel, 8);
            Item a = new Item("a"), b = new Item("b"), c = new Item("c"), d = new Item("d");
            void Aligned(params Item[] expected)
            {
                Assert.Equal(expected.Length, combo.ItemCount);
                Assert.Equal(expected, Enumerable.Range(0, combo.ItemCount).Select(combo.GetItemAt));
                Assert.Equal(expected.Select(i => i.Name), host.Strings);
            }

            // InsertItem accepts an index past the end, so 10 with three items appends d; -1
            // throws.
            combo.AddItem(b);
            combo.InsertItem(a, 0);
            combo.InsertItem(c, 2);
            combo.InsertItem(d, 10);
            Aligned(a, b, c, d);
            Assert.Throws<IndexOutOfRangeException>(() => combo.InsertItem(d, -1));
            // RemoveItemAt and GetItemAt reject 4 with four items and also -1, and both lists stay
            // as they were.
            Assert.Throws<IndexOutOfRangeException>(() => combo.RemoveItemAt(4));
            Assert.Throws<IndexOutOfRangeException>(() => combo.RemoveItemAt(-1));
            Assert.Throws<IndexOutOfRangeException>(() => combo.GetItemAt(4));
            Aligned(a, b, c, d);

            // Removal goes by reference: an equal but different Item named b leaves the lists
            // unchanged.
            combo.RemoveItem(new Item("b"));
            Aligned(a, b, c, d);
            combo.RemoveItem(b);
            combo.RemoveItemAt(0);
            Aligned(c, d);

            // The managed selection writes the host CurrentSelection, and a host selection of 2
            // with two items reads as no item.
            combo.SelectedIndex = 1;
            Assert.Equal(1, host.CurrentSelection);
            Assert.Same(d, combo.SelectedItem);
            host.CurrentSelection = 2;
            Assert.Null(combo.SelectedItem);
            // ClearItems empties both lists, and the selection reads null.
            combo.ClearItems();
            Aligned();
            Assert.Null(combo.SelectedItem);
        }

        [Fact]
        public void Combo_box_notifications_raise_their_events_until_it_is_detached_which_empties_the_list()
        {
            IComboBox combo = null;
            var seen = new List<string>();
            using var kernel = new Kernel(site => site.CreateUserInterface += (s, e) =>
            {
                combo = e.CreateComboBox(8);
                combo.SelectedIndexChanged += (o, a) => seen.Add("selection");
                combo.LostFocus += (o, a) => seen.Add("focus");
                combo.DropDown += (o, a) => { seen.Add("drop"); throw new InvalidOperationException(); };
                combo.AddItem("x");
            }).Start();

            // Codes 1, 4 and 7 raise SelectedIndexChanged, LostFocus and DropDown, while 2 and
            // 0x0200 go unhandled. The DropDown handler's exception is caught, so that notify
            // still returns true.
            Assert.True(kernel.Messages.SendControlNotify(8, 1));
            Assert.True(kernel.Messages.SendControlNotify(8, 4));
            Assert.True(kernel.Messages.SendControlNotify(8, 7));
            Assert.False(kernel.Messages.SendControlNotify(8, 2));
            Assert.False(kernel.Messages.SendControlNotify(8, KillFocus));
            Assert.Equal(new[] { "selection", "focus", "drop" }, seen);

            // Removing the UI empties the managed item list, and the control stops handling
            // notifications.
            kernel.Finalize_.RemoveGUIElements();
            Assert.Equal(0, combo.ItemCount);
            Assert.False(kernel.Messages.SendControlNotify(8, 1));
        }

        [Fact]
        public void An_opened_menu_expander_shows_the_items_its_handlers_add()
        {
            int executed = 0, childExecuted = 0;
            using var kernel = new Kernel(site => site.CreateUserInterface += (s, e) =>
                e.CreateMenuExpander(500).Opening += (o, a) =>
                {
                    a.MenuItems.AddButton(501).Executed += (b, x) => executed++;
                    // GetCommand(600) runs only when the menu opens, after the DefineCommand
                    // below, so it finds the command. Its title and the true flag appear on the
                    // item as Paste and BeginGroup 1.
                    a.MenuItems.AddCommand(site.GetCommand(600), true);
                    IMenuItems more = a.MenuItems.AddSubmenu("More", true);
                    more.AddButton(511);
                    more.AddButton(512).Executed += (b, x) => childExecuted++;
                }).Start();
            kernel.Toolbars.DefineCommand(600, "Paste");

            HostButton expander = Host<HostButton>(kernel, 500);
            // A menu expander is a host button of expander type with Dynamic set to 1.
            Assert.Equal((EXFToolbarControlType.xftbctMenuExpander, 1), (expander.Type, expander.Dynamic));
            // Opening inserts the items right after the expander and returns them. A submenu is a
            // popup with id 0 that holds its own child toolbar.
            List<HostControl> items = kernel.Toolbars.OpenMenuExpander(expander);
            Assert.Equal(new[] { 500, 501, 600, 0 }, Ids(kernel));
            Assert.Equal(new[] { 501, 600, 0 }, items.Select(i => i.CommandID));
            Assert.Equal(("Paste", 1), (items[1].Title, items[1].BeginGroup));
            HostPopup popup = Assert.IsType<HostPopup>(items[2]);
            Assert.Equal(("More", 1), (popup.Title, popup.BeginGroup));
            Assert.Equal(new[] { 511, 512 }, popup.ChildToolbar.Controls.Items.Select(c => c.CommandID));

            // Buttons in the menu and in its submenu both receive SendCommand by their own ids.
            Assert.True(kernel.Messages.SendCommand(501));
            Assert.True(kernel.Messages.SendCommand(512));
            Assert.Equal((1, 1), (executed, childExecuted));
        }

        [Fact]
        public void Expander_items_go_right_after_the_first_expander_with_that_id_and_are_replaced_on_each_opening()
        {
            var opened = new List<string>();
            int round = 0, executed = 0;
            using var kernel = new Kernel(site => site.CreateUserInterface += (s, e) =>
            {
                // Each opening adds a button with a new id, 501 and then 502, and an id-less
                // AddButton() that shows as id 0.
                e.CreateMenuExpander(500).Opening += (o, a) =>
                {
                    opened.Add("first");
                    round++;
                    a.MenuItems.AddButton(500 + round).Executed += (b, x) => executed++;
                    a.MenuItems.AddButton().Executed += (b, x) => executed += 10;
                };
                e.CreateEditBox(7);
                e.CreateMenuExpander(500).Opening += (o, a) => opened.Add("second");
            }).Start();

            HostButton[] expanders = kernel.Toolbars.InitialToolbar.Controls.Items.OfType<HostButton>().ToArray();
            kernel.Toolbars.OpenMenuExpander(expanders[0]);
            // The items go right after the opened expander, before edit box 7.
            Assert.Equal(new[] { 500, 501, 0, 7, 500 }, Ids(kernel));

            // Reopening replaces the earlier items, so 501 is gone and no longer handled while 502
            // takes its place.
            kernel.Toolbars.OpenMenuExpander(expanders[0]);
            Assert.Equal(new[] { 500, 502, 0, 7, 500 }, Ids(kernel));
            Assert.False(kernel.Messages.SendCommand(501));
            Assert.True(kernel.Messages.SendCommand(502));
            ((HostButton)kernel.Toolbars.InitialToolbar.Controls.Items[2]).Click();
            Assert.Equal(11, executed);

            // Opening the second expander with the same id runs only the first expander's Opening
            // handler. The new items 503 and 0 land after the second expander, while 502 and 0
            // stay after the first.
            kernel.Toolbars.OpenMenuExpander(expanders[1]);
            Assert.Equal(new[] { "first", "first", "first" }, opened);
            Assert.Equal(new[] { 500, 502, 0, 7, 500, 503, 0 }, Ids(kernel));
        }
    }
}
