/*
 * Tests the application services a component reaches through its site. These cover name, version,
 * window handle and icons, the host's visibility and multiple-document events, status bar text and
 * panes, ribbon tabs and groups, backstage windows, and application variables. Each test builds a
 * Kernel over stub host objects, may attach handlers in the setup callback, drives one side and
 * checks what the other side sees. Logging is measured as the change in Logged across a step,
 * because handlers from earlier tests are still counted.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Stubs.Host;
using torneTec.Common.FrameComponent;
using torneTec.Common.MessageHandler;
using Xunit;

namespace ComponentKernelNET.Tests
{
    /// <summary>A backstage window that keeps the site the kernel hands it.</summary>
    internal sealed class BackstagePanel : IBackstageWindow
    {
        /// <summary>
        /// Stays null until the kernel calls SetSite, so a non-null Site shows that this panel was
        /// created and given a site.
        /// </summary>
        public IBackstageWindowSite Site { get; private set; }
        public void SetSite(IBackstageWindowSite site) => Site = site;
    }

    /// <summary>A status bar pane that is neither a text nor a progress pane.</summary>
    internal sealed class PlainPane : HostStatusbarPane
    {
        /// <summary>
        /// Only a name goes to the host base class; being neither a text nor a progress pane, it is
        /// the kind of pane the lookup test expects not to find.
        /// </summary>
        public PlainPane(string name) : base(name) { }
    }

    public class ApplicationTests
    {
        /// <summary>
        /// Sums the messages of every handler MessageHandlerFactory has created, those of earlier
        /// tests included, so callers read it before and after a step and compare the two values.
        /// </summary>
        private static int Logged => MessageHandlerFactory.CreatedHandlers.Sum(h => h.Messages.Count);

        /// <summary>A kernel on a host whose ribbon has tabs 1, 2 and groups 10, 11.</summary>
        private static Kernel WithRibbon(Action<IFrameComponentSite> setup = null)
        {
            // The setup callback is passed to the Kernel unchanged, the ribbon entries are then
            // written onto the host stub, and Start is left to the caller.
            var kernel = new Kernel(setup);
            // HasRibbon is an int on the host; setting 1 makes the ribbon exist, and a plain
            // Kernel without this call reads as having no ribbon.
            kernel.Toolbars.HasRibbon = 1;
            HostRibbon ribbon = kernel.Toolbars.Ribbon;
            foreach (int id in new[] { 1, 2 })
            {
                // Id 1 marks tab 1 and group 10 visible, id 2 marks tab 2 and group 11; only these
                // ids are known to the host, so other tests use 9 and 99 as ids it rejects.
                ribbon.TabVisible[id] = true;
                ribbon.GroupVisible[id + 9] = true;
            }
            return kernel;
        }

        [Fact]
        public void The_application_answers_from_the_host_and_passes_on_its_events()
        {
            var seen = new List<string>();
            // The handlers are attached in the setup callback and each appends to seen, so the
            // final list checks both that every host event arrives and the order in which they
            // arrive.
            using var kernel = new Kernel(site =>
            {
                // IsVisible is read inside the handler, so each entry records the value after the
                // host's change: True after SetVisible(true), False after SetVisible(false).
                site.Application.IsVisibleChanged += (s, e) => seen.Add("visible " + site.Application.IsVisible);
                site.Application.ClosingMultipleDocuments += (s, e) => seen.Add("closing");
                site.Application.ClosedMultipleDocuments += (s, e) => seen.Add("closed");
            }).Start();
            IApplication app = kernel.Component.Site.Application;
            kernel.Host.MainWindow.Hwnd = 0x5010;
            // The expected name and version are the ones the stub host reports; the handle is the
            // value just written to the host's main window.
            Assert.Equal("XDesk 7.1", app.Name + " " + app.Version);
            Assert.Equal(new IntPtr(0x5010), app.MainWindowHandle);

            kernel.Host.SetVisible(true);
            kernel.Host.Events.Raise(s => s.ClosingMultipleDocuments());
            kernel.Host.Events.Raise(s => s.ClosedMultipleDocuments());
            kernel.Host.SetVisible(false);
            Assert.Equal(new[] { "visible True", "closing", "closed", "visible False" }, seen);

            ((ICustomUI)app).AddExtensionsFile("ribbon.xml");
            // AddExtensionsFile is not part of IApplication; the same object also implements
            // ICustomUI, and the path reaches the host toolbars unchanged.
            Assert.Equal(new[] { "ribbon.xml" }, kernel.Toolbars.ExtensionsFiles);
            using var bitmap = new Bitmap(16, 16);
            app.SetIcon(3, bitmap);
            app.SetIcon(4, SystemIcons.Application);
            // The bitmap slot only has to hold a non-zero handle, but the icon slot must hold the
            // icon's own handle; the unchecked cast keeps the low 32 bits of the 64-bit value so
            // it can be compared with the host's int table.
            Assert.NotEqual(0, kernel.Host.MainWindow.Bitmaps[3]);
            Assert.Equal(unchecked((int)SystemIcons.Application.Handle.ToInt64()), kernel.Host.MainWindow.Icons[4]);
        }

        [Fact]
        public void Any_non_zero_host_value_is_visible_and_the_host_events_stop_at_disconnect()
        {
            int events = 0;
            using var kernel = new Kernel(site =>
            {
                site.Application.IsVisibleChanged += (s, e) => events++;
                site.Application.ClosingMultipleDocuments += (s, e) => events++;
            });
            // Visible is an int on the host; -1 shows that any non-zero value, not only 1, reads
            // as visible.
            kernel.Host.Visible = -1;
            Assert.True(kernel.Component.Site.Application.IsVisible);

            // Disconnect must remove the kernel's sinks from both the application and the main
            // window; the events raised afterwards then reach no handler, so the counter stays at
            // 0.
            kernel.Disconnect();
            Assert.Empty(kernel.Host.Events.Sinks);
            Assert.Empty(kernel.Host.MainWindow.Events.Sinks);
            kernel.Host.SetVisible(true);
            kernel.Host.Events.Raise(s => s.ClosingMultipleDocuments());
            Assert.Equal(0, events);
        }

        [Fact]
        public void The_status_bar_text_and_its_panes_found_by_name()
        {
            using var kernel = new Kernel().Start();
            HostStatusbar bar = kernel.Host.MainWindow.Statusbar;
            // AddTextPane and AddProgressPane create the two pane kinds that lookup by name finds;
            // a pane of another kind is covered in the next test.
            bar.AddTextPane("Line");
            bar.AddProgressPane("Load");
            IStatusBar status = kernel.Component.Site.Application.StatusBar;

            // Setting Text through the component writes straight to the host bar's Text.
            status.Text = "Ready";
            Assert.Equal("Ready", bar.Text);
            Assert.NotNull(status.GetPane("Line"));
            Assert.True(status.TryGetPane("Load", out IStatusBarPane load));
            Assert.NotNull(load);
        }

        [Fact]
        public void Panes_are_cached_once_found_others_are_not_found_and_disconnect_drops_the_cache()
        {
            using var kernel = new Kernel();
            HostStatusbar bar = kernel.Host.MainWindow.Statusbar;
            bar.AddTextPane("Line");
            bar.Panes.Add(new PlainPane("Clock"));
            IStatusBar status = kernel.Component.Site.Application.StatusBar;

            // Clock exists but is a PlainPane, and Nothing does not exist; both make GetPane throw
            // IndexOutOfRangeException and TryGetPane answer false with a null pane.
            foreach (string name in new[] { "Clock", "Nothing" })
            {
                Assert.Throws<IndexOutOfRangeException>(() => status.GetPane(name));
                Assert.False(status.TryGetPane(name, out IStatusBarPane none));
                Assert.Null(none);
            }
            // A name not found is looked up again, so a pane the host adds later is found.
            bar.AddProgressPane("Nothing");
            Assert.True(status.TryGetPane("Nothing", out _));

            // The first successful lookup caches the pane object, so after the host's panes are
            // cleared GetPane still returns the same instance.
            IStatusBarPane line = status.GetPane("Line");
            bar.Panes.Clear();
            Assert.Same(line, status.GetPane("Line"));
            // Disconnect empties that cache, so the next lookup goes to the host, whose pane list
            // is now empty, and fails.
            kernel.Disconnect();
            Assert.False(status.TryGetPane("Line", out _));
        }

        [Fact]
        public void Ribbon_tabs_groups_and_a_backstage_window_the_host_loads()
        {
            var selected = new List<int>();
            var panel = new BackstagePanel();
            // The backstage window is registered for tab 5 while the user interface is being
            // created; after LoadBackstage the host must hold the very panel the factory returns.
            using var kernel = WithRibbon(site => site.CreateUserInterface += (s, e) => e.AddRibbonBackstageWindow(5, id => panel));
            kernel.Start();
            HostRibbon host = kernel.Toolbars.Ribbon;
            IRibbon ribbon = kernel.Component.Site.Application.Ribbon;
            ribbon.TabSelected += (s, e) => selected.Add(e.TabID);

            Assert.True(ribbon.Exists);
            // A selection made through the component and one made on the host both raise
            // TabSelected, so selected becomes 2 and then 1; the getter reads the host's current
            // tab.
            ribbon.SelectedTabID = 2;
            host.SelectedTabID = 1;
            Assert.Equal(1, ribbon.SelectedTabID);
            Assert.Equal(new[] { 2, 1 }, selected);
            // Hiding tab 2 leaves the tabs as true, false; hiding groups 10 and 11 and then
            // showing 11 leaves false, true. Each array lists the ids in the order WithRibbon set
            // them.
            ribbon.HideTabs(new[] { 2 });
            ribbon.HideGroups(new[] { 10, 11 });
            ribbon.ShowGroups(new[] { 11 });
            Assert.Equal(new[] { true, false }, host.TabVisible.Values);
            Assert.Equal(new[] { false, true }, host.GroupVisible.Values);

            host.LoadBackstage();
            Assert.Same(panel, host.BackstageWindows[5]);
            // The tab id is passed to the host as its active backstage tab.
            ribbon.ActivateBackstageTab(5);
            Assert.Equal(5, host.ActiveBackstageTab);
        }

        [Fact]
        public void Without_a_ribbon_it_reads_empty_does_nothing_and_refuses_backstage_windows()
        {
            using var kernel = new Kernel();
            IFrameComponentSite site = kernel.Component.Site;
            IRibbon ribbon = site.Application.Ribbon;
            // With no ribbon these calls raise no error and change nothing: the setter and
            // ShowTabs leave the host untouched, and the getter answers 0.
            ribbon.SelectedTabID = 1;
            ribbon.ShowTabs(new[] { 1 });
            ribbon.ActivateBackstageTab(1);

            Assert.False(ribbon.Exists);
            Assert.Equal(0, ribbon.SelectedTabID);
            Assert.Empty(kernel.Toolbars.Ribbon.TabVisible);
            // Only registration refuses. AddRibbonBackstageWindow, called here on the site
            // directly rather than through the CreateUserInterface arguments, throws
            // ArgumentException when there is no ribbon.
            Assert.Throws<ArgumentException>(() => site.AddRibbonBackstageWindow(1, id => new BackstagePanel()));
        }

        [Fact]
        public void A_backstage_window_needs_a_tab_id_above_0_and_a_factory()
        {
            using var kernel = WithRibbon();
            IFrameComponentSite site = kernel.Component.Site;
            // Tab id 0 gives ArgumentException and a null factory gives ArgumentNullException;
            // neither call registers anything, so loading the backstage afterwards creates no
            // window.
            Assert.Throws<ArgumentException>(() => site.AddRibbonBackstageWindow(0, id => new BackstagePanel()));
            Assert.Throws<ArgumentNullException>(() => site.AddRibbonBackstageWindow(1, null));
            kernel.Toolbars.Ribbon.LoadBackstage();
            Assert.Empty(kernel.Toolbars.Ribbon.BackstageWindows);
        }

        [Fact]
        public void A_rejected_tab_id_is_logged_and_a_failing_id_stops_the_rest()
        {
            using var kernel = WithRibbon();
            HostRibbon host = kernel.Toolbars.Ribbon;
            IRibbon ribbon = kernel.Component.Site.Application.Ribbon;
            int logged = Logged;

            // Tab 9 is not one of the host's tabs, so the setter logs the rejection and the
            // selection stays at 2.
            ribbon.SelectedTabID = 2;
            ribbon.SelectedTabID = 9;
            Assert.Equal(2, ribbon.SelectedTabID);
            // Each list is processed in order and stops at the first id the host rejects. Tab 1
            // and group 10 are hidden, 9 and 99 fail, and tab 2 and group 11 stay visible, giving
            // false, true twice. The three logged messages are the rejected selection of 9, then 9
            // and 99.
            ribbon.HideTabs(new[] { 1, 9, 2 });
            ribbon.HideGroups(new[] { 10, 99, 11 });
            Assert.Equal(new[] { false, true }, host.TabVisible.Values);
            Assert.Equal(new[] { false, true }, host.GroupVisible.Values);
            Assert.Equal(logged + 3, Logged);
        }

        [Fact]
        public void ActivateBackstageTab_creates_the_pending_windows_once_each_with_its_site()
        {
            var panels = new List<BackstagePanel>();
            using var kernel = WithRibbon();
            HostRibbon host = kernel.Toolbars.Ribbon;
            IFrameComponentSite site = kernel.Component.Site;
            // Every factory call adds its panel to panels, so the later comparison shows how many
            // windows were actually created.
            Func<int, object> create = id => { var p = new BackstagePanel(); panels.Add(p); return p; };
            site.AddRibbonBackstageWindow(4, create);
            site.AddRibbonBackstageWindow(5, create);

            // Activation is requested before LoadBackstage, yet panels holds exactly two windows
            // afterwards, so neither call creates a window a second time; the windows sit under
            // tabs 4 and 5 in registration order.
            site.Application.Ribbon.ActivateBackstageTab(5);
            host.LoadBackstage();
            Assert.Equal(5, host.ActiveBackstageTab);
            Assert.Equal(new[] { 4, 5 }, host.BackstageWindows.Keys);
            Assert.Equal(panels, host.BackstageWindows.Values);
            // Two distinct non-null sites means each window received a site of its own rather than
            // a shared one.
            Assert.Equal(2, panels.Select(p => p.Site).Distinct().Count(s => null != s));
        }

        [Fact]
        public void A_backstage_site_activates_closes_and_answers_its_tab_commands()
        {
            var panel = new BackstagePanel();
            using var kernel = WithRibbon();
            HostRibbon host = kernel.Toolbars.Ribbon;
            kernel.Component.Site.AddRibbonBackstageWindow(6, id => panel);
            host.LoadBackstage();
            IBackstageWindowSite backstage = panel.Site;

            // The backstage site knows its tab id: Activate makes tab 6 the host's active
            // backstage tab, and CloseBackstage sets it back to null.
            backstage.Activate();
            Assert.Equal(6, host.ActiveBackstageTab);
            backstage.CloseBackstage();
            Assert.Null(host.ActiveBackstageTab);

            // Without handlers the tab's button is enabled.
            Assert.True(kernel.Messages.QueryCommandState(6, out bool enabled, out bool isChecked));
            Assert.True(enabled && !isChecked);
            // The tab id also serves as the command id of the tab's button, and SendCommand
            // reports it as handled.
            Assert.True(kernel.Messages.SendCommand(6));
            // Once a handler exists, the state starts from the event args, which are disabled and
            // unchecked, so setting only IsChecked gives disabled and checked.
            backstage.UpdateButtonState += (s, e) => e.IsChecked = true;
            Assert.True(kernel.Messages.QueryCommandState(6, out enabled, out isChecked));
            Assert.True(!enabled && isChecked);
            // A throwing handler is logged and leaves the button disabled and unchecked.
            int logged = Logged;
            backstage.UpdateButtonState += (s, e) => throw new InvalidOperationException("broken handler");
            Assert.True(kernel.Messages.QueryCommandState(6, out enabled, out isChecked));
            // The first handler's IsChecked is dropped as well, so a throwing handler discards the
            // changes of every handler for that query, not only its own.
            Assert.False(enabled || isChecked);
            Assert.Equal(logged + 1, Logged);
        }

        [Fact]
        public void Variables_the_component_sets_are_the_hosts()
        {
            using var kernel = new Kernel().Start();
            IApplicationVariables variables = kernel.Component.Site.Application.Variables;
            // Setting the same name twice overwrites the host's entry in place, so the first host
            // item reads B.
            variables.SetValue("Project", "A");
            variables.SetValue("Project", "B");
            // A variable set on the host can be read through the component's interface, and one
            // set by the component is the host's own entry, so both sides share one store.
            kernel.Host.Variables.SetVariable("Mode", "Expert");

            Assert.Equal("B", kernel.Host.Variables.Items[0].Value);
            Assert.Equal("Expert", variables.GetValue("Mode"));
            Assert.True(variables.TryGetValue("Project", out string project));
            Assert.Equal("B", project);
        }

        [Fact]
        public void A_missing_variable_throws_from_GetValue_and_is_false_from_TryGetValue()
        {
            using var kernel = new Kernel();
            IApplicationVariables variables = kernel.Component.Site.Application.Variables;
            variables.SetValue("Project", "A");

            // GetValue on a missing name throws IndexOutOfRangeException, while TryGetValue
            // answers false and sets the out value to null.
            Assert.Throws<IndexOutOfRangeException>(() => variables.GetValue("Missing"));
            Assert.False(variables.TryGetValue("Missing", out string missing));
            Assert.Null(missing);
            // After Disconnect the lookup fails inside TryGetValue, which still answers false.
            kernel.Disconnect();
            Assert.False(variables.TryGetValue("Project", out _));
        }
    }
}
