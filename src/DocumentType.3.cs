using torneTec.Common.FrameComponent;
using torneTec.XDeskFrameLib2;
using System;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Forms;

#pragma warning disable 108

namespace torneTec.XDeskFrame.Component
{
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    partial class DocumentType : IDocumentType, IIconHolder, IManagedFileType, IDisposable
    {
        int m_documentTypeId;
        IFrameCommand m_newCommand;
        int m_fileTypeFlags;
        string m_unsavedDocumentTitle;
        string m_fileFilter;
        string[] m_fileExtensions;
        Type m_documentWindowType;
        Icon m_icon;
        Bitmap m_bitmap;
        Func<string, FileOpenConfidence> m_testFileType;
        Func<object> m_createDocumentWindow;
        unsafe DsCComponentDocTemplate* m_pDocTemplate;
        uint m_cookie;

        public unsafe DocumentType(int documentTypeId)
        {
            m_documentTypeId = documentTypeId;
            m_newCommand = ComponentSite.Instance.GetCommand(documentTypeId);
            // Default flags are 103: created (2), saved (4), opened (32), closed (64) plus bit 1.
            // Printing (16) is off, and save-as is allowed because bit 128 is clear.
            m_fileTypeFlags = (1 + 2 + 4 + 32 + 64);
            m_testFileType = null;
            m_createDocumentWindow = null;
            m_pDocTemplate = null;
            m_cookie = 0;

            // The id is also the frame command id; only 38100..38199 inclusive are accepted, e.g.
            // 38100 passes and 38200 throws. The command lookup above runs before this check.
            if (documentTypeId < 38100 ||
                documentTypeId >= 38200)
            {
                throw new ArgumentException("Invalid command ID (must be in range 38100..38199).");
            }
        }

        #region IDocumentType Members

        public virtual string UnsavedDocumentTitle
        {
            get
            {
                return m_unsavedDocumentTitle;
            }
            set
            {
                m_unsavedDocumentTitle = value;
            }
        }

        public virtual string FileFilter
        {
            get
            {
                return m_fileFilter;
            }
            set
            {
                m_fileFilter = value;
            }
        }

        public virtual string[] FileExtensions
        {
            get
            {
                return m_fileExtensions;
            }
            set
            {
                m_fileExtensions = value;
            }
        }

        public virtual IFrameCommand NewCommand
        {
            get
            {
                return m_newCommand;
            }
        }
        public virtual bool CanBeCreated
        {
            get
            {
                return GetFileTypeFlag(2);
            }
            set
            {
                SetFileTypeFlag(2, value);
            }
        }

        public virtual bool CanBeOpened
        {
            get
            {
                return GetFileTypeFlag(32);
            }
            set
            {
                SetFileTypeFlag(32, value);
            }
        }

        public virtual bool CanBeClosed
        {
            get
            {
                return GetFileTypeFlag(64);
            }
            set
            {
                SetFileTypeFlag(64, value);
            }
        }

        public virtual bool CanBeSaved
        {
            get
            {
                return GetFileTypeFlag(4);
            }
            set
            {
                SetFileTypeFlag(4, value);
            }
        }

        public virtual bool CanBeSavedAs
        {
            get
            {
                // Bit 128 is stored inverted: a set bit forbids save-as, so the default of zero
                // allows it.
                return !GetFileTypeFlag(128);
            }
            set
            {
                bool tmp = !value;
                SetFileTypeFlag(128, tmp);
            }
        }
        public virtual bool CanBePrinted
        {
            get
            {
                return GetFileTypeFlag(16);
            }
            set
            {
                SetFileTypeFlag(16, value);
            }
        }

        public virtual Bitmap Bitmap
        {
            set
            {
                if (null == value)
                {
                    throw new System.ArgumentNullException();
                }

                // Bitmap and icon are exclusive: setting either disposes both before storing a
                // clone, so the caller keeps ownership of the value it passed.
                ClearIcons();
                m_bitmap = (Bitmap)value.Clone();
            }
        }

        public virtual Icon Icon
        {
            set
            {
                if (null == value)
                {
                    throw new System.ArgumentNullException();
                }

                ClearIcons();
                m_icon = (Icon)value.Clone();
            }
        }

        public virtual Func<string, FileOpenConfidence> TestFileType
        {
            set
            {
                m_testFileType = value;
            }
        }

        public virtual unsafe object NewDocument(DocumentWindowSettings settings)
        {
            if (null == settings)
            {
                settings = new DocumentWindowSettings();
            }

            DocumentWindowSite dws = CreateDocument(null, false, settings);
            return (null == dws ? null : dws.GetWindow());
        }
        public virtual object NewDocument()
        {
            return NewDocument(null);
        }

        public virtual object OpenDocument(string fileName)
        {
            return OpenDocument(fileName, false, null);
        }

        public virtual string ShowSaveDialog(string initialFileName)
        {
            return ShowSaveDialog(initialFileName, null);
        }

        public virtual Type DocumentWindowType
        {
            get
            {
                return m_documentWindowType;
            }
            set
            {
                if (null == value)
                {
                    throw new System.ArgumentNullException();
                }

                m_documentWindowType = value;
            }
        }

        public virtual Func<object> CreateDocumentWindow
        {
            set
            {
                m_createDocumentWindow = value;
            }
        }

        #endregion

        #region internals

        internal int TypeId
        {
            get
            {
                return m_documentTypeId;
            }
        }

        internal unsafe void EnsureCanAdd()
        {
            // A type can be added only once; a non-null template marks it as already added.
            if (null != m_pDocTemplate)
            {
                throw new System.NotSupportedException("This document type already has been added.");
            }

            // The 192 bytes are raw native storage for the template, built in place by
            // ConstructDocTemplate. If construction throws, the block is released and the
            // exception rethrown, leaving m_pDocTemplate unchanged.
            DsCComponentDocTemplate* p = (DsCComponentDocTemplate*)NativeMethods.Allocate(192u);
            try
            {
                if (null == p)
                {
                    m_pDocTemplate = null;
                }
                else
                {
                    m_pDocTemplate = NativeMethods.ConstructDocTemplate(p, this);
                }
            }
            catch
            {
                if (null != p)
                {
                    NativeMethods.DeleteDocTemplate(p);
                }

                throw;
            }

            // The cookie is reset here and set later through SetCookie; until then activation
            // reports cookie 0.
            m_cookie = 0;
        }

        internal void SetCookie(uint cookie)
        {
            m_cookie = cookie;
        }

        internal void SetIcon(IXFIcon icon)
        {
            if (null != icon)
            {
                IconHolder ih = new IconHolder(icon);

                // A bitmap takes precedence over an icon when both paths are possible.
                Bitmap bm = m_bitmap;
                if (null != bm)
                {
                    ih.Bitmap = bm;
                }
                else
                {
                    Icon ic = m_icon;
                    if (null != ic)
                    {
                        ih.Icon = ic;
                    }
                }
            }
        }

        internal string GetDocString()
        {
            // Fields are separated by newlines in a fixed order, with two empty fields before the
            // command id. With title "Doc", caption "Sheet", filter "*.sht" and extensions
            // {".sht", ".bak"}, the result is "\nDoc\nSheet\n*.sht\n.sht;.bak\n\n\n" followed by
            // the id.
            return string.Format("\n{0}\n{1}\n{2}\n{3}\n\n\n{4}",
                m_unsavedDocumentTitle,
                m_newCommand.Caption,
                m_fileFilter,
                (null == m_fileExtensions ? "" : string.Join(";", m_fileExtensions)),
                m_newCommand.CommandID);
        }

        /// <summary>
        /// The returned handle is always a new one owned by the caller. The icon path copies the
        /// handle because the Icon keeps its own, and GetHicon already creates a fresh handle.
        /// Returns null when neither image is set.
        /// </summary>
        internal unsafe HICON__* GetCopiedIcon()
        {
            HICON__* hIcon = null;

            Icon ic = m_icon;
            if (null != ic)
            {
                IntPtr h = ic.Handle;
                hIcon = (HICON__*)h.ToPointer();
                if (null != hIcon)
                {
                    hIcon = NativeMethods.CopyIcon(hIcon);
                }
            }
            else
            {
                Bitmap bm = m_bitmap;
                if (null != bm)
                {
                    IntPtr h = bm.GetHicon();
                    hIcon = (HICON__*)h.ToPointer();
                }
            }

            return hIcon;
        }

        internal unsafe void OnDocumentWindowActivated(HWND__* hWnd, int iDocumentID)
        {
            ComponentSite c = ComponentSite.Instance;
            if (c.IsConnected)
            {
                // The document id is passed to the file manager as its decimal string.
                c.FileManager.SetActiveFile(m_cookie, System.Convert.ToString(iDocumentID));
                c.MainWindow.OnActivateView(hWnd);
            }
        }
        internal void OnDocumentWindowDeactivated()
        {
            ComponentSite c = ComponentSite.Instance;
            if (c.IsConnected)
            {
                // uint.MaxValue with an empty id clears the active file.
                c.FileManager.SetActiveFile(uint.MaxValue, "");
            }
        }
        #endregion
        #region IManagedFileType Members

        void IManagedFileType.New()
        {
            NewDocument();
        }

        void IManagedFileType.Open(string bstrPath, string bstrPassword)
        {
            OpenDocument(bstrPath, true, null);
        }

        void IManagedFileType.Save(string bstrID)
        {
            ExecuteWindowCommand(bstrID, ComponentSite.Instance.PredefinedCommands.DocumentSave);
        }

        void IManagedFileType.Close(string bstrID)
        {
            ExecuteWindowCommand(bstrID, ComponentSite.Instance.PredefinedCommands.DocumentClose);
        }

        void IManagedFileType.SaveAs(string bstrID)
        {
            ExecuteWindowCommand(bstrID, ComponentSite.Instance.PredefinedCommands.DocumentSaveAs);
        }

        void IManagedFileType.Print(string bstrID)
        {
            ExecuteWindowCommand(bstrID, ComponentSite.Instance.PredefinedCommands.DocumentPrint);
        }

        void IManagedFileType.PrintPreview(string bstrID)
        {
            ExecuteWindowCommand(bstrID, ComponentSite.Instance.PredefinedCommands.DocumentPrintPreview);
        }

        void IManagedFileType.IsAllowedToOpen(string bstrPath, out sbyte pbRet)
        {
            // The out value is always 49 here, whatever the path.
            pbRet = 49;
        }

        void IManagedFileType.GetFileTypeFlags(out int plFileTypeFlags)
        {
            plFileTypeFlags = m_fileTypeFlags;
        }

        void IManagedFileType.Register(string bstrProduct, string bstrExePath)
        {
        }

        void IManagedFileType.Unregister(string bstrProduct, string bstrExePath)
        {
        }
        #endregion

        /// <summary>
        /// A factory result takes priority; only if it is missing or returns null is the configured
        /// window type instantiated through its parameterless constructor.
        /// </summary>
        private object OnCreateDocumentWindow()
        {
            object o = null;
            if (null != m_createDocumentWindow)
            {
                o = m_createDocumentWindow.Invoke();
            }

            if (null == o)
            {
                if (null == (object)m_documentWindowType)
                {
                    throw new System.NotSupportedException("No document window type defined.");
                }

                o = Activator.CreateInstance(m_documentWindowType);
            }

            return o;
        }

        /// <summary>
        /// An open file wins over any test. A custom test replaces the extension check entirely.
        /// Otherwise Undefined is returned unless the extension matches.
        /// </summary>
        private FileOpenConfidence CanOpen(string fileName)
        {
            FileOpenConfidence foc = FileOpenConfidence.Undefined;

            if (IsAlreadyOpen(fileName))
            {
                foc = FileOpenConfidence.AlreadyOpen;
            }
            else if (null != m_testFileType)
            {
                foc = m_testFileType(fileName);
            }
            else
            {
                try
                {
                    // Extension includes the dot, so entries in FileExtensions must include it
                    // too, e.g. ".sht". Any failure here, such as an invalid path or null
                    // extension list, leaves the result Undefined.
                    string sExt = new FileInfo(fileName).Extension;
                    if (!string.IsNullOrEmpty(sExt))
                    {
                        string[] auts = m_fileExtensions;
                        for (int i = 0; i < auts.Length; i++)
                        {
                            string uts = auts[i];
                            if (0 == string.Compare(sExt, uts, System.StringComparison.InvariantCultureIgnoreCase))
                            {
                                foc = FileOpenConfidence.ByExtension;
                                break;
                            }
                        }
                    }
                }
                catch (System.Exception)
                {
                }
            }

            return foc;
        }

        private unsafe bool IsAlreadyOpen(string fileName)
        {
            return (0 != (nint)GetOpenDocument(fileName));
        }

        private bool GetFileTypeFlag(int flag)
        {
            return (0 != (m_fileTypeFlags & flag));
        }
        private void SetFileTypeFlag(int flag, bool val)
        {
            if (val)
            {
                m_fileTypeFlags |= flag;
            }
            else
            {
                // Clears only the given bits and leaves the others unchanged.
                m_fileTypeFlags &= ~flag;
            }
        }

        /// <summary>
        /// Throws until EnsureCanAdd has created the template, so documents cannot be created
        /// before the type is added.
        /// </summary>
        private unsafe DsCComponentDocTemplate* GetDocTemplate()
        {
            DsCComponentDocTemplate* dcdt = m_pDocTemplate;
            if (null == dcdt)
            {
                throw new System.NotSupportedException("This document type has not been added.");
            }

            return dcdt;
        }

        /// <summary>
        /// Unknown ids or documents without a window site are ignored without error.
        /// </summary>
        private unsafe void ExecuteWindowCommand(string documentId, IFrameCommand command)
        {
            DsCComponentDocument* doc = GetDocumentForID(documentId);
            if (null != doc)
            {
                DocumentWindowSite ws = NativeMethods.GetWindowSite(doc);
                if (null != ws)
                {
                    ws.Execute(command);
                }
            }
        }

        private unsafe DocumentWindowSite CreateDocument(char* pszFileName, bool bAddToMRU, DocumentWindowSettings settings)
        {
            DsCComponentDocTemplate* pDocTemplate = GetDocTemplate();
            object obj = OnCreateDocumentWindow();
            if (null == obj)
            {
                throw new System.NotSupportedException("No document window created.");
            }

            // The window must be a Windows Forms Control or a WPF UIElement and must also
            // implement IDocumentWindow.
            Control control = (obj as Control);
            UIElement uIElement = (obj as UIElement);

            if (null == control && null == uIElement)
            {
                throw new System.NotSupportedException("Window type not supported.");
            }

            IDocumentWindow documentWindow = (obj as IDocumentWindow);
            if (null == documentWindow)
            {
                throw new System.NotSupportedException("IDocumentWindow interface missing.");
            }

            // The close permission is read once here, so later changes to CanBeClosed do not
            // affect windows already created.
            DocumentWindowSite documentWindowSite = new DocumentWindowSite(this, documentWindow, CanBeClosed);
            // On failure the site is detached and the window disposed, and null is returned, which
            // NewDocument passes on as a null window.
            bool flag = !NativeMethods.AddDocumentWindow(pDocTemplate, obj, documentWindowSite, pszFileName, bAddToMRU ? 1 : 0, settings);
            if (flag)
            {
                documentWindowSite.DetachHost();
                documentWindowSite = null;

                IDisposable disposable = (obj as IDisposable);
                if (null != disposable)
                {
                    disposable.Dispose();
                }
            }

            return documentWindowSite;
        }

        private void ThrowSaveException()
        {
            // The HRESULT is E_FAIL.
            throw new COMException("A document was not saved.", -2147467259);
        }

        /// <summary>
        /// Both fields are nulled so a later Clone or dispose never touches a disposed image.
        /// </summary>
        private void ClearIcons()
        {
            if (null != m_bitmap)
            {
                m_bitmap.Dispose();
            }

            m_bitmap = null;
            if (null != m_icon)
            {
                m_icon.Dispose();
            }

            m_icon = null;
        }

        /// <summary>
        /// Managed resources are released only on the explicit Dispose path.
        /// </summary>
        protected virtual void Dispose(bool isManaged)
        {
            if (isManaged)
            {
                DisposeManagedResources();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }
}
