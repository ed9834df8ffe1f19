/*
 * Tests the services a frame component reaches through its site: host-backed commands, toolbar
 * control visibility, document and application commands, the recent file list, view sets, keyboard
 * contexts and the logging of handler exceptions. Each test builds a Kernel and may hook site
 * events in its configure callback. It starts the kernel when toolbar controls are needed. It then
 * acts through the component's interfaces and checks the host objects, or drives the host and
 * checks what the component sees. Several tests end with Disconnect and check that later calls
 * neither reach the host nor report host data.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using Stubs.Host;
using torneTec.Common.FrameComponent;
using torneTec.Common.MessageHandler;
using Xunit;
using Keyboard = torneTec.Common.Keyboard;

namespace ComponentKernelNET.Tests
{
    public class FrameServicesTests
    {
        /// <summary>
        /// Ids in the order the dispatch test makes its calls: CreateNew with 40001, then Open,
        /// Save, SaveAs, SaveAll, Close, CloseAll, Print, PrintPreview, PrintSetup and finally
        /// application Exit. The Can test pairs entry i with its i-th delegate, so both lists must
        /// keep the same order and length.
        /// </summary>
        private static readonly int[] s_commandIds = { 40001, 57601, 32772, 32773, 32775, 32774, 32781, 57607, 57609, 57606, 57665 };

        [Fact]
        public void Frame_commands_are_the_hosts_commands_and_controls_are_shown_and_hidden_by_id()
        {
            // The callback runs against the site before startup, and the two controls exist only
            // after Start, in creation order, so the visibility array below has the edit box first
            // and the combo box second.
            using var kernel = new Kernel(site => site.CreateUserInterface += (s, e) =>
            {
                e.CreateEditBox(7);
                e.CreateComboBox(8);
            }).Start();
            IFrameComponentSite site = kernel.Component.Site;
            // DefineCommand creates the host command that GetCommand then finds; an id the host
            // never defined fails, as the check for 301 shows.
            HostCommand host = kernel.Toolbars.DefineCommand(300, "&Run", "Runs it", "Run", "Tools", 12);
            IFrameCommand command = site.GetCommand(300);
            // Every property is read from the host command, and a newly defined command reads as
            // visible.
            Assert.Equal((300, "&Run", "Runs it", "Run", "Tools", true, 12),
                (command.CommandID, command.Caption, command.Description, command.Tooltip, command.Category, command.Visible, command.HelpID));
            command.Caption = "Run &all";
            command.Visible = false;
            // Caption and Visible write through to the host command, which keeps visibility as the
            // integer 0 rather than a bool.
            Assert.Equal(("Run &all", 0), (host.Title, host.Visible));
            using var icon = new Icon(SystemIcons.Application, 16, 16);
            command.Icon = icon;
            // The host keeps the icon as its handle cut to a 32-bit int, so the expected value
            // uses the same unchecked conversion.
            Assert.Equal(unchecked((int)icon.Handle.ToInt64()), host.Icon.Hicon);
            Assert.Equal("Command not found.", Assert.Throws<ArgumentException>(() => site.GetCommand(301)).Message);
            // Predefined commands resolve to fixed host ids, so defining 32772 after connection is
            // enough for DocumentSave to read its caption.
            kernel.Toolbars.DefineCommand(32772, "Save");
            Assert.Equal("Save", site.PredefinedCommands.DocumentSave.Caption);

            // Host-side Visible flag of each toolbar control, in toolbar order.
            int[] Visible() => kernel.Toolbars.InitialToolbar.Controls.Items.Select(c => c.Visible).ToArray();
            // Unknown id 99 is skipped without an error in both calls. Hiding 7 and 8 and then
            // showing only 8 leaves 7 hidden, giving [0, 1].
            site.HideControls(new[] { 7, 99, 8 });
            Assert.Equal(new[] { 0, 0 }, Visible());
            site.ShowControls(new[] { 99, 8 });
            Assert.Equal(new[] { 0, 1 }, Visible());
        }

        [Fact]
        public void Document_and_application_commands_run_the_frame_commands_on_the_main_window()
        {
            // No Start is needed: every call below still ends as an entry in the main window's
            // Executed list.
            using var kernel = new Kernel();
            IDocumentCommands doc = kernel.Component.Site.Application.DocumentCommands;
            // CreateNew passes its argument through as the executed id, so 40001 is recorded
            // first.
            doc.CreateNew(40001);
            doc.Open();
            doc.Save();
            doc.SaveAs();
            doc.SaveAll();
            doc.Close();
            doc.CloseAll();
            doc.Print();
            doc.PrintPreview();
            doc.PrintSetup();
            kernel.Component.Site.Application.ApplicationCommands.Exit();
            // Compared in call order. Apart from CreateNew, each id comes from the command method
            // itself, not from an argument.
            Assert.Equal(s_commandIds, kernel.Host.MainWindow.Executed);
        }

        [Fact]
        public void Each_can_asks_the_host_for_its_own_command_and_nothing_reaches_the_host_when_disconnected()
        {
            using var kernel = new Kernel();
            IDocumentCommands doc = kernel.Component.Site.Application.DocumentCommands;
            IApplicationCommands app = kernel.Component.Site.Application.ApplicationCommands;
            // Kept in the same order as s_commandIds, so index j of this array answers for command
            // j.
            Func<bool>[] can = { () => doc.CanCreateNew(40001), doc.CanOpen, doc.CanSave, doc.CanSaveAs, doc.CanSaveAll, doc.CanClose,
                doc.CanCloseAll, doc.CanPrint, doc.CanPrintPreview, doc.CanPrintSetup, app.CanExit };
            HashSet<int> executable = kernel.Host.MainWindow.Executable;
            // Only s_commandIds[i] is executable on each pass, so only the i-th query may return
            // true. For example, with i = 2 only 32772 is allowed and only CanSave, at index 2,
            // returns true.
            for (int i = 0; i < s_commandIds.Length; i++)
            {
                executable.Clear();
                executable.Add(s_commandIds[i]);
                Assert.Equal(can.Select((c, j) => i == j), can.Select(c => c()));
            }

            // Every id is made executable before disconnecting, so the false answers below come
            // from the disconnect alone.
            executable.UnionWith(s_commandIds);
            kernel.Disconnect();
            Assert.All(can, c => Assert.False(c()));
            // Commands on a disconnected site are dropped without an error, and nothing is
            // recorded.
            doc.Save();
            app.Exit();
            Assert.Empty(kernel.Host.MainWindow.Executed);
        }

        [Fact]
        public void Recent_files_come_from_the_host_and_read_empty_when_disconnected()
        {
            using var kernel = new Kernel();
            IDocumentCommands doc = kernel.Component.Site.Application.DocumentCommands;
            var senders = new List<object>();
            // Keeps each sender so the test can check that the event is raised by the document
            // commands object itself.
            doc.RecentFilesChanged += (s, e) => senders.Add(s);
            Assert.Empty(doc.RecentFiles);

            // Each change to the host list raises RecentFilesChanged once, and the list is then
            // read back from the host.
            kernel.Host.SetRecentFiles("a.xd", "b.xd");
            Assert.Same(doc, Assert.Single(senders));
            Assert.Equal(new[] { "a.xd", "b.xd" }, doc.RecentFiles);
            // With two entries index 1 is accepted and index 2 is refused.
            Assert.True(doc.CanOpenRecentFile(1));
            Assert.False(doc.CanOpenRecentFile(2));
            doc.OpenRecentFile(1);
            Assert.Equal(new[] { 1 }, kernel.Host.OpenedRecentFiles);
            // The host starts with a maximum of 4, and setting 6 writes through to the host's list
            // length.
            Assert.Equal(4, doc.MaximalNumberOfRecentFiles);
            doc.MaximalNumberOfRecentFiles = 6;
            Assert.Equal(6, kernel.Host.MaximalRecentFileListLength);

            kernel.Disconnect();
            // After Disconnect the setter leaves the host at 6, the getter reads 0, the list reads
            // empty and host changes raise no further event.
            doc.MaximalNumberOfRecentFiles = 2;
            Assert.Equal(6, kernel.Host.MaximalRecentFileListLength);
            Assert.Equal(0, doc.MaximalNumberOfRecentFiles);
            Assert.Empty(doc.RecentFiles);
            kernel.Host.SetRecentFiles("c.xd");
            Assert.Single(senders);
        }

        [Fact]
        public void View_sets_show_one_facade_per_host_view_set()
        {
            using var kernel = new Kernel();
            IViewSets sets = kernel.Component.Site.Application.ViewSets;
            Guid a = Guid.NewGuid(), b = Guid.NewGuid();
            // View sets added on the host appear in the component's collection, in host order,
            // without any call on the component side.
            kernel.Host.MainWindow.ViewSets.Add(a);
            HostViewSet hostB = kernel.Host.MainWindow.ViewSets.Add(b);

            Assert.Equal(2, sets.Count);
            Assert.Equal(new[] { a, b }, sets.Select(v => v.ViewSetID));
            // Lookup by index and lookup by id return the same facade instance.
            Assert.Same(sets[1], sets.GetViewSet(b));
            // Activate writes through to the host, and ActiveViewSet then returns that same
            // facade.
            sets[1].Activate();
            Assert.True(hostB.Active);
            Assert.Same(sets.Last(), sets.ActiveViewSet);
        }

        [Fact]
        public void View_set_changes_reach_the_component_with_the_mapped_reason_and_a_delete_detaches_the_facade()
        {
            using var kernel = new Kernel();
            IViewSets sets = kernel.Component.Site.Application.ViewSets;
            var seen = new List<Tuple<IViewSet, Guid, ViewSetStateChangeReason>>();
            // The id is captured when each event fires, because reading it from a deleted facade
            // throws.
            sets.ActiveViewSetStateChange += (s, e) => seen.Add(Tuple.Create(e.ViewSet, e.ViewSet.ViewSetID, e.Reason));
            Guid id = Guid.NewGuid();
            HostViewSet host = kernel.Host.MainWindow.ViewSets.Add(id);
            // Adding the host view set raised the Set event that is expected first below.
            IViewSet set = sets.GetViewSet(id);

            // Each setter and Activate writes to the host and raises one state change with the
            // matching reason, and the getters then read the host values back.
            set.IsEnabled = false;
            set.IsConcealed = true;
            set.Activate();
            Assert.False(host.IsEnabled);
            Assert.True(host.IsConcealed);
            Assert.False(set.IsEnabled);
            Assert.True(set.IsConcealed);
            Assert.True(set.IsActive);
            // Removing the view set on the host raises the Delete event and marks the facade
            // deleted.
            kernel.Host.MainWindow.ViewSets.Remove(host);

            // Every handler saw the one live facade, the delete included.
            Assert.Equal(new[] { ViewSetStateChangeReason.ViewSetState_Set, ViewSetStateChangeReason.ViewSetState_EnabledStateChanged,
                ViewSetStateChangeReason.ViewSetState_ConcealmentStateChanged, ViewSetStateChangeReason.ViewSetState_ActiveStateChanged,
                ViewSetStateChangeReason.ViewSetState_Delete }, seen.Select(t => t.Item3).ToArray());
            Assert.All(seen, t => { Assert.Same(set, t.Item1); Assert.Equal(id, t.Item2); });
            // A deleted facade throws InvalidOperationException on reads, on Activate and on
            // setters.
            Assert.True(set.IsDeleted);
            Assert.Throws<InvalidOperationException>(() => set.ViewSetID);
            Assert.Throws<InvalidOperationException>(() => set.Activate());
            Assert.Throws<InvalidOperationException>(() => set.IsEnabled = true);
        }

        [Fact]
        public void View_set_lookups_skip_null_entries_reject_unknown_ones_and_a_set_change_prunes_gone_view_sets()
        {
            using var kernel = new Kernel();
            IViewSets sets = kernel.Component.Site.Application.ViewSets;
            HostViewSets host = kernel.Host.MainWindow.ViewSets;
            Guid a = Guid.NewGuid(), b = Guid.NewGuid();
            HostViewSet gone = host.Add(a);
            IViewSet goneFacade = sets[0];
            // Editing the Items list directly raises no host event, so the facade for a is not yet
            // marked deleted, and the null entry stays in the list.
            host.Items.Remove(gone);
            host.Items.Add(null);
            Assert.False(goneFacade.IsDeleted);
            // The Set event raised by adding b prunes facades whose host view set is gone, which
            // marks a's facade deleted.
            host.Add(b);
            Assert.True(goneFacade.IsDeleted);

            // Count follows the host list with its null entry, giving 2, while enumeration skips
            // the null and yields only b.
            Assert.Equal(2, sets.Count);
            IViewSet setB = Assert.Single(sets);
            Assert.Equal(b, setB.ViewSetID);
            // Index 2 lies past the host list and -1 below it. An unknown id throws from
            // GetViewSet, while TryGetViewSet returns false and sets the ref argument to null.
            Assert.Throws<IndexOutOfRangeException>(() => sets[2]);
            Assert.Throws<IndexOutOfRangeException>(() => sets[-1]);
            Assert.Throws<IndexOutOfRangeException>(() => sets.GetViewSet(a));
            IViewSet found = setB;
            Assert.False(sets.TryGetViewSet(a, ref found));
            Assert.Null(found);
            // ActiveViewSet may return a deleted facade, and the test expects that rather than
            // null.
            Assert.True(sets.ActiveViewSet.IsDeleted);

            // Disconnect marks every remaining facade deleted.
            kernel.Disconnect();
            Assert.True(setB.IsDeleted);
        }

        [Fact]
        public void Keyboard_contexts_are_parented_to_the_hosts_keyboard_manager()
        {
            using var kernel = new Kernel();
            // The cast to the keyboard library interface gives access to the id and the parent
            // through out parameters.
            var context = (Keyboard.IKeyboardContext)kernel.Component.Site.CreateKeyboardContext("Drawing");
            context.GetContextID(out string id);
            context.GetParent(out Keyboard.IKeyboardContext parent);
            Assert.Equal("Drawing", id);
            // A top-level context has the host's keyboard manager object itself as its parent.
            Assert.Same(kernel.Host.KeyboardManager, parent);
        }

        [Fact]
        public void Keyboard_context_names_must_not_be_empty_and_a_child_is_parented_to_its_creator()
        {
            using var kernel = new Kernel();
            IFrameComponentSite site = kernel.Component.Site;
            // Empty and null names are both refused with ArgumentException.
            Assert.Throws<ArgumentException>(() => site.CreateKeyboardContext(""));
            Assert.Throws<ArgumentException>(() => site.CreateKeyboardContext(null));

            IKeyboardContext outer = site.CreateKeyboardContext("Outer");
            IKeyboardContext inner = outer.CreateChild("Inner");
            // CreateChild parents the new context to the context it is called on, giving the chain
            // Text to Inner to Outer.
            var child = (Keyboard.IKeyboardContext)inner.CreateChild("Text");
            child.GetContextID(out string id);
            child.GetParent(out Keyboard.IKeyboardContext parent);
            Assert.Equal("Text", id);
            Assert.Same(inner, parent);
            ((Keyboard.IKeyboardContext)inner).GetParent(out parent);
            Assert.Same(outer, parent);
        }

        [Fact]
        public void A_logged_exception_goes_to_the_trace_and_as_one_info_message_to_the_message_handler()
        {
            // Registered before the kernel exists so that no trace line from this test is missed.
            using var trace = new TraceLog();
            // CreatedHandlers is a static list shared by all tests, so counts are taken relative
            // to its size before this kernel exists.
            int before = MessageHandlerFactory.CreatedHandlers.Count;
            using var kernel = ThrowingEditBoxKernel();
            // 0x0200 raises LostFocus, whose handler throws. The notify still returns true, so the
            // exception is caught and logged instead of escaping.
            Assert.True(kernel.Messages.SendControlNotify(300, 0x0200));

            // One line holds the prefix, the outer message, a stack trace naming the throwing
            // method and the inner message after a marker, each on its own line.
            string line = Assert.Single(trace.Lines, l => l.StartsWith("ComponentKernelNET: "));
            Assert.StartsWith("ComponentKernelNET: lost focus failed\n", line);
            Assert.Contains("EditBox.OnNotification", line);
            Assert.EndsWith("\n--- Inner Exception:\n    inner cause\n", line);
            // One handler was created, and it got a single Info message whose one parameter is the
            // trace text without the prefix.
            SubmittedMessage message = Assert.Single(Assert.Single(MessageHandlerFactory.CreatedHandlers.Skip(before)).Messages);
            Assert.Equal(Severity.Info, message.Severity);
            Assert.Equal(line, "ComponentKernelNET: " + ((ParameterListItem)Assert.Single(message.Parameters)).Value);
        }

        [Fact]
        public void The_message_handler_is_made_once_per_connection_and_not_while_disconnected()
        {
            using var trace = new TraceLog();
            int before = MessageHandlerFactory.CreatedHandlers.Count;
            // Both failing notifies use one handler, and the failure after Disconnect is traced
            // without creating another.
            using (Kernel kernel = ThrowingEditBoxKernel())
            {
                kernel.Messages.SendControlNotify(300, 0x0200);
                kernel.Messages.SendControlNotify(300, 0x0200);
                IApplication app = kernel.Component.Site.Application;
                kernel.Disconnect();
                // Fails on the disconnected frame and is logged.
                app.SetIcon(1, SystemIcons.Application);
            }
            // Three traced failures but only two handler messages: the failure after Disconnect is
            // traced only.
            Assert.Equal(3, trace.Lines.Count(l => l.StartsWith("ComponentKernelNET: ")));
            Assert.Equal(2, Assert.Single(MessageHandlerFactory.CreatedHandlers.Skip(before)).Messages.Count);

            // A second connection creates its own handler, which holds only its own message.
            using (Kernel kernel = ThrowingEditBoxKernel())
            {
                kernel.Messages.SendControlNotify(300, 0x0200);
            }
            Assert.Equal(2, MessageHandlerFactory.CreatedHandlers.Count - before);
            Assert.Single(MessageHandlerFactory.CreatedHandlers.Last().Messages);
        }

        /// <summary>
        /// Starts a kernel with one edit box, id 300, whose LostFocus handler throws with an inner
        /// cause, so each 0x0200 notify to 300 produces one logged failure.
        /// </summary>
        private static Kernel ThrowingEditBoxKernel() => new Kernel(site => site.CreateUserInterface += (s, e) =>
            e.CreateEditBox(300).LostFocus += (o, a) =>
                throw new InvalidOperationException("lost focus failed", new ArgumentException("inner cause"))).Start();

        /// <summary>Keeps the trace lines written while it is registered.</summary>
        private sealed class TraceLog : TraceListener
        {
            public readonly List<string> Lines = new List<string>();
            /// <summary>
            /// Adds itself to the global listeners on construction, so it must be disposed to stop
            /// collecting lines from later tests.
            /// </summary>
            public TraceLog() => Trace.Listeners.Add(this);
            public override void Write(string message) => Lines.Add(message);
            public override void WriteLine(string message) => Lines.Add(message);

            protected override void Dispose(bool disposing)
            {
                Trace.Listeners.Remove(this);
                base.Dispose(disposing);
            }
        }
    }
}
