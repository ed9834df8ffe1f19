/*
 * Exercises a component kernel's document support through xUnit tests, driving it both from the
 * component side (IDocumentType, the window site) and from the host side (the file manager's
 * templates and the IManagedFileType2 callbacks). Each test starts a Kernel whose
 * CreateUserInterface handler makes document types, then lets the host create, open, save, print
 * and close documents by id. DocumentWindow is the test window: the host gives it its site through
 * SetSite, and a constructor callback then wires up bindings and handlers. Document ids are found
 * by probing ManagesDocument, and temporary files are deleted in finally blocks even when an
 * assertion fails.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using torneTec.Common.FrameComponent;
using torneTec.XDeskFrameLib2;
using Xunit;

namespace ComponentKernelNET.Tests
{
    /// <summary>A component's document window: a Windows Forms control that runs the component's setup when it gets its site.</summary>
    public class DocumentWindow : UserControl, IDocumentWindow
    {
        /// <summary>
        /// Runs after WindowSite is set, so the callback can already use the site; null when the
        /// parameterless constructor is used, which is the one DocumentWindowType relies on.
        /// </summary>
        private readonly Action<DocumentWindow> m_onSite;

        public DocumentWindow() : this(null) { }
        public DocumentWindow(Action<DocumentWindow> onSite) => m_onSite = onSite;
        public IDocumentWindowSite WindowSite { get; private set; }
        public FrameCommandBindings Commands { get; } = new FrameCommandBindings();
        public IKeyboardContext KeyboardContext => null;

        /// <summary>
        /// The site is stored before the callback runs; with the order reversed, callbacks that
        /// reach w.WindowSite would see null.
        /// </summary>
        public void SetSite(IDocumentWindowSite site)
        {
            WindowSite = site;
            m_onSite?.Invoke(this);
        }
    }

    public class DocumentTests
    {
        /// <summary>
        /// Command ids that the host passes to a window's bindings and HandleCommand, and that the
        /// predefined DocumentClose command reports.
        /// </summary>
        private const int Save = 32772, SaveAs = 32773, Close = 32774, Print = 57607, PrintPreview = 57609;

        /// <summary>
        /// Starts a component that runs <paramref name="createUserInterface"/> in CreateUserInterface; the host knows
        /// the document type commands and the predefined document commands.
        /// </summary>
        private static Kernel Start(Action<CreateUserInterfaceEventArgs> createUserInterface)
        {
            // The kernel hands the component's site to this lambda, which subscribes the test's
            // setup to CreateUserInterface, so document types are made while Start runs.
            var kernel = new Kernel(site => site.CreateUserInterface += (s, e) => createUserInterface(e));
            // Every id a test uses is defined as a host command before Start; 38100 is defined
            // again below, and that later caption is the one shown in the template DocString and
            // by GetCommand.
            foreach (int id in new[] { 38100, 38101, 38199, Save, SaveAs, Close, Print, PrintPreview })
                kernel.Toolbars.DefineCommand(id, "Command " + id);
            kernel.Toolbars.DefineCommand(38100, "New Drawing");
            try
            {
                // If Start throws, the kernel is disposed before the exception is rethrown, so a
                // failed start leaves no kernel alive.
                return kernel.Start();
            }
            catch
            {
                kernel.Dispose();
                throw;
            }
        }

        /// <summary>The object the host calls back for the n-th registered document type.</summary>
        private static IManagedFileType2 FileType(Kernel kernel, int index = 0) => (IManagedFileType2)kernel.Host.FileManager.Templates[index].FileType;

        /// <summary>The ids of the documents a type manages, asked as the host asks.</summary>
        private static int[] DocumentIds(IManagedFileType2 fileType) => Enumerable.Range(1, 1000).Where(id => 0 != fileType.ManagesDocument(id)).ToArray();

        /// <summary>
        /// The GUID in "N" form gives a unique name, and the text is written so the file really
        /// exists; OpenDocument refuses a missing file.
        /// </summary>
        private static string TempFile(string extension)
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + extension);
            File.WriteAllText(path, "drawing");
            return path;
        }

        /// <summary>
        /// Adding a type registers a template whose DocString is newline-separated: an empty first
        /// field, the unsaved title, the caption of command 38100, the filter, the extensions
        /// joined by ';', two empty fields, then the id.
        /// </summary>
        [Fact]
        public void A_document_type_made_in_CreateUserInterface_is_registered_and_serves_the_hosts_file_callbacks()
        {
            var windows = new List<DocumentWindow>();
            string path = TempFile(".drw");
            try
            {
                using var kernel = Start(e =>
                {
                    IDocumentType type = e.CreateDocumentType(38100);
                    type.UnsavedDocumentTitle = "Drawing";
                    type.FileFilter = "Drawings (*.drw)|*.drw";
                    type.FileExtensions = new[] { ".drw", ".dr2" };
                    type.Icon = System.Drawing.SystemIcons.Application;
                    // The factory records each window it makes, so the test can count windows and
                    // read their sites.
                    type.CreateDocumentWindow = () => { var w = new DocumentWindow(); windows.Add(w); return w; };
                });
                var template = kernel.Host.FileManager.Templates.Single();
                Assert.Equal("\nDrawing\nNew Drawing\nDrawings (*.drw)|*.drw\n.drw;.dr2\n\n\n38100", template.DocString);
                Assert.NotEqual(0, kernel.Host.FileManager.Icons[38100].Hicon);

                var fileType = FileType(kernel);
                // New gives the window the unsaved title as caption; Open gives the file name, and
                // only Open adds the full path to the recent files.
                fileType.New();
                fileType.Open(path, null);
                Assert.Equal(2, windows.Count);
                Assert.Equal(Path.GetFullPath(path), kernel.Host.RecentFiles.Single());
                int[] ids = DocumentIds(fileType);
                Assert.Equal(2, ids.Length);
                Assert.Equal(new[] { "Drawing", Path.GetFileName(path) }, windows.Select(w => w.WindowSite.Caption));

                windows[1].WindowSite.IsModified = true;
                // The host receives the modified state as the character '1' or '0' in an sbyte,
                // keyed by the document id as a string.
                fileType.IsModified(ids[1].ToString(), out sbyte modified);
                Assert.Equal((sbyte)'1', modified);
            }
            finally
            {
                File.Delete(path);
            }
        }

        /// <summary>
        /// The id range is checked when a type is created, and a type cannot make documents while
        /// CreateUserInterface is still running.
        /// </summary>
        [Fact]
        public void Document_type_ids_are_checked_and_a_type_makes_documents_only_once_registered()
        {
            var errors = new List<Exception>();
            using var kernel = Start(e =>
            {
                // 38099 and 38200 lie just outside 38100 to 38199, the ids this test shows being
                // accepted at either end.
                foreach (int id in new[] { 38099, 38200 })
                    errors.Add(Record.Exception(() => e.CreateDocumentType(id)));
                IDocumentType type = e.CreateDocumentType(38199);
                type.DocumentWindowType = typeof(DocumentWindow);
                // Recorded, not thrown, so the handler completes and 38199 is still registered.
                errors.Add(Record.Exception(() => type.NewDocument()));
            });
            Assert.All(errors.Take(2), x => Assert.IsType<ArgumentException>(x));
            Assert.Equal("This document type has not been added.", Assert.IsType<NotSupportedException>(errors[2]).Message);
            Assert.EndsWith("\n\n\n38199", kernel.Host.FileManager.Templates.Single().DocString);
            // After Start has returned the same type can make a document, so exactly one id is
            // managed.
            FileType(kernel).New();
            Assert.Single(DocumentIds(FileType(kernel)));
        }

        /// <summary>
        /// Each type's flags are read back through GetFileTypeFlags.
        /// </summary>
        [Fact]
        public void File_type_flags_start_at_103_and_follow_the_CanBe_properties()
        {
            IDocumentType changed = null;
            using var kernel = Start(e =>
            {
                e.CreateDocumentType(38100);
                changed = e.CreateDocumentType(38101);
                // Turning off everything but printing changes the value from the default 103 to 1
                // | 16 | 128, which is 145; the properties also read back as set.
                changed.CanBeCreated = changed.CanBeOpened = changed.CanBeClosed = changed.CanBeSaved = changed.CanBeSavedAs = false;
                changed.CanBePrinted = true;
            });
            FileType(kernel, 0).GetFileTypeFlags(out int flags);
            Assert.Equal(103, flags);
            FileType(kernel, 1).GetFileTypeFlags(out flags);
            Assert.Equal(1 | 16 | 128, flags);
            Assert.False(changed.CanBeSavedAs || changed.CanBeSaved || changed.CanBeClosed || changed.CanBeOpened || changed.CanBeCreated);
            Assert.True(changed.CanBePrinted);
        }

        /// <summary>
        /// The order is: a non-null window from CreateDocumentWindow, else an instance of
        /// DocumentWindowType, else NotSupportedException.
        /// </summary>
        [Fact]
        public void NewDocument_takes_the_factory_then_the_window_type_and_refuses_windows_it_cannot_host()
        {
            IDocumentType type = null;
            using var kernel = Start(e => type = e.CreateDocumentType(38100));
            // Sets the factory, expects NewDocument to throw and returns the message.
            string Refused(Func<object> create)
            {
                type.CreateDocumentWindow = create;
                return Assert.Throws<NotSupportedException>(() => type.NewDocument()).Message;
            }
            Assert.Equal("No document window type defined.", Refused(null));
            // A factory that returns null counts the same as no factory while DocumentWindowType
            // is unset.
            Assert.Equal("No document window type defined.", Refused(() => null));
            // A Windows Forms control that is no IDocumentWindow is refused.
            var plain = new UserControl();
            Assert.Equal("IDocumentWindow interface missing.", Refused(() => plain));

            type.DocumentWindowType = typeof(DocumentWindow);
            // With a window type set, a factory returning null falls back to the type and its
            // parameterless constructor.
            type.CreateDocumentWindow = () => null;
            var window = Assert.IsType<DocumentWindow>(type.NewDocument());
            Assert.NotNull(window.WindowSite);
            var made = new DocumentWindow();
            type.CreateDocumentWindow = () => made;
            // A non-null factory result is used as it is, ahead of the window type; two documents
            // now exist.
            Assert.Same(made, type.NewDocument());
            Assert.Equal(2, DocumentIds(FileType(kernel)).Length);
        }

        /// <summary>
        /// The type's own OpenDocument returns the window, or null when the file is refused.
        /// </summary>
        [Fact]
        public void OpenDocument_lets_the_open_file_then_TestFileType_then_FileExtensions_decide_and_raises_OpeningDocumentFile()
        {
            IDocumentType byExtension = null, byTest = null;
            var windows = new List<DocumentWindow>();
            var opening = new List<string>();
            string drw = TempFile(".drw"), txt = TempFile(".txt"), missing = Path.ChangeExtension(drw, ".dr2");
            try
            {
                using var kernel = Start(e =>
                {
                    byExtension = e.CreateDocumentType(38100);
                    // Extensions are compared without regard to case, since ".DRW" accepts a .drw
                    // file.
                    byExtension.FileExtensions = new[] { ".DRW", ".dr2" };
                    byExtension.CreateDocumentWindow = () => { var w = new DocumentWindow(); windows.Add(w); return w; };
                    byExtension.OpeningDocumentFile += (s, a) => opening.Add(a.FileName);
                    byTest = e.CreateDocumentType(38101);
                    byTest.FileExtensions = new[] { ".drw" };
                    byTest.DocumentWindowType = typeof(DocumentWindow);
                    byTest.TestFileType = f => f.EndsWith(".txt") ? FileOpenConfidence.Possible : FileOpenConfidence.None;
                });
                // Refused: no TestFileType is set and .txt is not among the extensions.
                Assert.Null(byExtension.OpenDocument(txt));
                var window = Assert.IsType<DocumentWindow>(byExtension.OpenDocument(drw));
                // The file already open is matched by path without regard to case and returns the
                // same window, without raising the event again.
                Assert.Same(window, byExtension.OpenDocument(drw.ToUpperInvariant()));
                Assert.Equal(new[] { drw }, opening);

                // A file that is gone is refused after the event; the window made for it is disposed.
                Assert.Null(byExtension.OpenDocument(missing));
                // The disposed window is the last one the factory made; only the first document
                // remains, and the recent files stay empty because the type's OpenDocument, unlike
                // the host's Open, never adds to them.
                Assert.True(windows.Last().IsDisposed);
                Assert.Single(DocumentIds(FileType(kernel, 0)));
                Assert.Empty(kernel.Host.RecentFiles);

                // TestFileType overrides FileExtensions: .drw is listed but the test answers None.
                Assert.Null(byTest.OpenDocument(drw));
                var text = byTest.OpenDocument(txt);
                Assert.NotNull(text);
                byTest.TestFileType = f => FileOpenConfidence.None;
                // A file already open is found before TestFileType is asked, so the None answer no
                // longer refuses it.
                Assert.Same(text, byTest.OpenDocument(txt));
            }
            finally
            {
                File.Delete(drw);
                File.Delete(txt);
            }
        }

        [Fact]
        public void Host_file_callbacks_answer_from_the_document_and_fail_for_an_unknown_one()
        {
            string path = TempFile(".drw");
            string readOnly = TempFile(".drw");
            File.SetAttributes(readOnly, FileAttributes.ReadOnly);
            try
            {
                var asked = new List<int>();
                using var kernel = Start(e =>
                {
                    IDocumentType type = e.CreateDocumentType(38100);
                    // HandleCommand records each command and returns false, so no command counts
                    // as handled and no binding exists to take it.
                    type.CreateDocumentWindow = () => new DocumentWindow(w => w.WindowSite.HandleCommand = id => { asked.Add(id); return false; });
                    type.FileExtensions = new[] { ".drw" };
                });
                var fileType = FileType(kernel);
                fileType.Open(path, null);
                fileType.Open(readOnly, null);
                int[] ids = DocumentIds(fileType);
                // The second file was made read-only before opening, so the host gets 0 for the
                // first document and 1 for the second.
                Assert.Equal(new[] { 0, 1 }, ids.Select(fileType.IsDocumentReadOnly));
                fileType.IsAllowedToOpen(path, out sbyte allowed);
                Assert.Equal((sbyte)'1', allowed);
                fileType.IsModified(ids[0].ToString(), out sbyte modified);
                Assert.Equal((sbyte)'0', modified);

                // What the window does not take is passed over.
                fileType.Save(ids[0].ToString());
                fileType.SaveDocumentAs(ids[0]);
                fileType.Print(ids[0].ToString());
                fileType.Close(ids[0].ToString());
                // The four host calls reach HandleCommand in call order. Close leaves the document
                // open, because nothing took the command.
                Assert.Equal(new[] { Save, SaveAs, Print, Close }, asked);

                // The ids found by probing are the only ones managed, so one past the last is
                // unknown.
                int unknown = ids[1] + 1;
                Assert.Equal(0, fileType.ManagesDocument(unknown));
                foreach (Action call in new Action[] { () => fileType.IsModified(unknown.ToString(), out _), () => fileType.IsDocumentReadOnly(unknown),
                    () => fileType.Close(unknown.ToString()), () => fileType.PrintPreviewDocument(unknown), () => fileType.Save("") })
                    Assert.Equal(unchecked((int)0x80004005), Assert.Throws<COMException>(call).ErrorCode);
            }
            finally
            {
                // The read-only attribute is cleared first so the file can be deleted.
                File.SetAttributes(readOnly, FileAttributes.Normal);
                File.Delete(readOnly);
                File.Delete(path);
            }
        }

        [Fact]
        public void The_document_window_works_through_its_site_and_the_hosts_file_commands_reach_its_handlers()
        {
            var done = new List<string>();
            DocumentWindow window = null;
            string path = TempFile(".drw");
            try
            {
                using var kernel = Start(e =>
                {
                    IDocumentType type = e.CreateDocumentType(38100);
                    type.FileExtensions = new[] { ".drw" };
                    type.CreateDocumentWindow = () => window = new DocumentWindow(w =>
                    {
                        var save = new FrameCommandBinding(Save);
                        // The Save binding clears the modified flag and sets the caption; the test
                        // then reads the caption back from the workbook tab.
                        save.Executed += (s, a) => { w.WindowSite.IsModified = false; w.WindowSite.Caption = "Saved"; done.Add("save"); };
                        w.Commands.Add(save);
                        // Reached only by commands no binding takes: returning true for SaveAs
                        // marks that command as handled.
                        w.WindowSite.HandleCommand = id => { done.Add("handled " + id); return SaveAs == id; };
                        var close = new FrameCommandBinding(Close);
                        close.Executed += (s, a) => w.Dispose();
                        w.Commands.Add(close);
                        w.WindowSite.Destroying += (s, a) => done.Add("destroying");
                    });
                });
                var fileType = FileType(kernel);
                fileType.Open(path, null);
                string id = DocumentIds(fileType).Single().ToString();
                Assert.Equal(Path.GetFileName(path), window.WindowSite.Caption);
                // Open sets the caption to the file name and the tab tooltip to the full path.
                Assert.Equal(Path.GetFullPath(path), window.WindowSite.WorkbookTab.Tooltip);
                window.WindowSite.IsModified = true;

                // Save and SaveDocument both run the Save binding, and HandleCommand never sees
                // them; SaveAs has no binding and goes to HandleCommand.
                fileType.Save(id);
                fileType.SaveDocument(int.Parse(id));
                fileType.SaveAs(id);
                fileType.IsModified(id, out sbyte modified);
                Assert.Equal((sbyte)'0', modified);
                Assert.Equal("Saved", window.WindowSite.WorkbookTab.Caption);
                // The Close binding disposes the window, which raises Destroying; afterwards the
                // host no longer manages that id.
                fileType.CloseDocument(int.Parse(id));
                Assert.Equal(new[] { "save", "save", "handled " + SaveAs, "destroying" }, done);
                Assert.Equal(0, fileType.ManagesDocument(int.Parse(id)));
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void A_document_windows_own_binding_comes_before_its_menus_and_its_site_reaches_the_frame()
        {
            var done = new List<string>();
            DocumentWindow window = null;
            using var kernel = Start(e =>
            {
                // The edit box with id 500 is the first control on the initial toolbar, which
                // HideControls and ShowControls act on below.
                e.CreateEditBox(500);
                e.CreateDocumentType(38100).CreateDocumentWindow = () => window = new DocumentWindow(w =>
                {
                    w.WindowSite.WorkbookTab.MenuItems.AddButton(Print).Executed += (s, a) => done.Add("tab print");
                    w.WindowSite.WorkbookTab.MenuItems.AddButton(PrintPreview).Executed += (s, a) => done.Add("tab preview");
                    w.WindowSite.ContextMenu.Items.AddButton(Print).Executed += (s, a) => done.Add("menu print");
                });
            });
            var fileType = FileType(kernel);
            fileType.New();
            int id = DocumentIds(fileType).Single();
            // With no binding of its own, Print runs the context menu's button and not the tab
            // menu's, so the context menu comes first.
            fileType.PrintDocument(id);
            var own = new FrameCommandBinding(Print);
            own.Executed += (s, a) => done.Add("window print");
            window.Commands.Add(own);
            // Once the window has its own Print binding, only that binding runs; PrintPreview,
            // found only on the tab menu, runs the tab's button.
            fileType.PrintDocument(id);
            fileType.PrintPreviewDocument(id);
            Assert.Equal(new[] { "menu print", "window print", "tab preview" }, done);

            IDocumentWindowSite site = window.WindowSite;
            site.Icon = System.Drawing.SystemIcons.Application;
            site.Bitmap = new System.Drawing.Bitmap(16, 16);
            site.CanBeFloated = site.CanBeMdiChild = false;
            // Docking and auto-hiding keep their default true; only the two properties set to
            // false change.
            Assert.Equal(new[] { true, true, false, false }, new[] { site.CanBeDocked, site.CanBeAutoHidden, site.CanBeFloated, site.CanBeMdiChild });
            site.HideControls(new[] { 500 });
            // Visible is read as an int: 0 after hiding, 1 after showing again.
            Assert.Equal(0, kernel.Toolbars.InitialToolbar.Controls.Items[0].Visible);
            site.ShowControls(new[] { 500 });
            Assert.Equal(1, kernel.Toolbars.InitialToolbar.Controls.Items[0].Visible);
            // GetCommand returns the host command with the caption defined last in Start.
            Assert.Equal("New Drawing", site.GetCommand(38100).Caption);
            Assert.Equal(Close, site.PredefinedCommands.DocumentClose.CommandID);
            // An empty keyboard context name is refused; a non-empty name yields a context.
            Assert.Throws<ArgumentException>(() => site.CreateKeyboardContext(""));
            Assert.NotNull(site.CreateKeyboardContext("Drawing"));
        }

        [Fact]
        public void ShowSaveDialog_offers_the_types_files_and_returns_the_chosen_name_or_null()
        {
            IDocumentType type = null;
            using var kernel = Start(e =>
            {
                type = e.CreateDocumentType(38100);
                type.FileFilter = "Drawings";
                type.FileExtensions = new[] { ".drw", ".dr2" };
            });
            var seen = new List<string>();
            // ShowSaveDialog is modal and blocks, so a Windows Forms timer, whose ticks run on the
            // UI thread while the dialog's message loop runs, finds the open modal form and acts
            // as the user.
            string Answer(Action<Form> user)
            {
                int ticks = 0;
                Exception failure = null;
                using var timer = new Timer { Interval = 50 };
                timer.Tick += (s, a) =>
                {
                    Form dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Modal);
                    if (null == dialog)
                        return;
                    try
                    {
                        // The user action runs only on ticks 1 to 49; at tick 50, about 2.5 s at
                        // 50 ms, the dialog is closed anyway so the test cannot hang.
                        if (++ticks < 50)
                            user(dialog);
                    }
                    catch (Exception x)
                    {
                        // An exception on the UI thread is stored, the dialog is closed, and the
                        // failure is asserted after ShowSaveDialog returns.
                        failure = x;
                    }
                    if (dialog.Visible && (null != failure || ticks >= 50))
                        dialog.Close();
                };
                timer.Start();
                string result = type.ShowSaveDialog("first");
                Assert.Null(failure);
                return result;
            }
            // The user cancels: null. The dialog offers the type's filter and the initial name.
            Assert.Null(Answer(d => { seen.AddRange(Controls(d).OfType<ComboBox>().Select(c => c.Text)); d.Close(); }));
            // The combo boxes are found depth first, so the filter comes before the initial file
            // name.
            Assert.Equal(new[] { "Drawings", "first" }, seen.Take(2));
            // The user names a file without extension and saves: the type's first extension is added.
            string chosen = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Assert.Equal(chosen + ".drw", Answer(d =>
            {
                // The name combo box is found by its initial text "first".
                Controls(d).OfType<ComboBox>().Single(c => "first" == c.Text).Text = chosen;
                Controls(d).OfType<Button>().Single(b => "Save" == b.Text).PerformClick();
            }));
        }

        /// <summary>
        /// Returns every descendant control depth first, each parent before its children, so
        /// controls nested inside the dialog's panels are found.
        /// </summary>
        private static IEnumerable<Control> Controls(Control parent) => parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Controls(c)));
    }
}
