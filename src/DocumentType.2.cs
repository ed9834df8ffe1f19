using System;
using System.Runtime.InteropServices;
using System.IO;
using Microsoft.VisualC;

using torneTec.XDeskFrameLib2;

using torneTec.Common.FrameComponent;

namespace torneTec.XDeskFrame.Component
{
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    internal partial class DocumentType : IDocumentType, IIconHolder, IManagedFileType2, IDisposable
    {
        /// <summary>
        /// Bit values from the frame's file type flags; 8 is not used here, and 128 is inverted
        /// through CanBeSavedAs.
        /// </summary>
        private const int FlagCanBeCreated = 2;
        private const int FlagCanBeSaved = 4;
        private const int FlagCanBePrinted = 16;
        private const int FlagCanBeOpened = 32;
        private const int FlagCanBeClosed = 64;
        private const int FlagCannotBeSavedAs = 128;

        [DllImport("user32.dll")]
        private static extern unsafe HICON__* CopyIcon(HICON__* hIcon);

        public unsafe DocumentType(int documentTypeId)
        {
            m_documentTypeId = documentTypeId;
            m_newCommand = ComponentSite.Instance.GetCommand(documentTypeId);
            // Bit 0x01 is always set and has no property; new types can be created, saved, opened
            // and closed but not printed by default.
            m_fileTypeFlags = 0x01
                | FlagCanBeCreated
                | FlagCanBeSaved
                | FlagCanBeOpened 
                | FlagCanBeClosed;
            m_testFileType = null;
            m_createDocumentWindow = null;
            m_pDocTemplate = null;
            m_cookie = 0u;

            // The ID is checked after the command lookup, so GetCommand runs even for an ID that
            // is rejected here.
            if (38100 > documentTypeId 
                || 38200 <= documentTypeId)
            {
                throw new ArgumentException("Invalid command ID (must be in range 38100..38199).");
            }
        }

        public virtual string UnsavedDocumentTitle
        {
            get { return m_unsavedDocumentTitle; } 
            set { m_unsavedDocumentTitle = value; } 
        }

        public virtual string FileFilter
        {
            get { return m_fileFilter; }
            set { m_fileFilter = value; }
        }

        public virtual string[] FileExtensions
        {
            get { return m_fileExtensions; }
            set { m_fileExtensions = value; }
        }

        public virtual IFrameCommand NewCommand 
        { 
            get { return m_newCommand; }
        }

        public virtual bool CanBeCreated 
        { 
            [return: MarshalAs(UnmanagedType.U1)]
            get { return GetFileTypeFlag(FlagCanBeCreated); }
            [param: MarshalAs(UnmanagedType.U1)]
            set { SetFileTypeFlag(FlagCanBeCreated, value); } 
        }

        public virtual bool CanBeOpened 
        { 
            [return: MarshalAs(UnmanagedType.U1)]
            get { return GetFileTypeFlag(FlagCanBeOpened); } 
            [param: MarshalAs(UnmanagedType.U1)]
            set { SetFileTypeFlag(FlagCanBeOpened, value); } 
        }

        public virtual bool CanBeClosed 
        { 
            [return: MarshalAs(UnmanagedType.U1)]
            get { return GetFileTypeFlag(FlagCanBeClosed); }
            [param: MarshalAs(UnmanagedType.U1)]
            set { SetFileTypeFlag(FlagCanBeClosed, value); } 
        }

        public virtual bool CanBeSaved 
        { 
            [return: MarshalAs(UnmanagedType.U1)]
            get { return GetFileTypeFlag(FlagCanBeSaved); } 
            [param: MarshalAs(UnmanagedType.U1)]
            set { SetFileTypeFlag(FlagCanBeSaved, value); } 
        }

        public virtual bool CanBeSavedAs 
        { 
            [return: MarshalAs(UnmanagedType.U1)]
            get { return !GetFileTypeFlag(FlagCannotBeSavedAs); }
            [param: MarshalAs(UnmanagedType.U1)]
            set { SetFileTypeFlag(FlagCannotBeSavedAs, !value); } 
        }

        public virtual bool CanBePrinted 
        { 
            [return: MarshalAs(UnmanagedType.U1)]
            get { return GetFileTypeFlag(FlagCanBePrinted); } 
            [param: MarshalAs(UnmanagedType.U1)]
            set { SetFileTypeFlag(FlagCanBePrinted, value); } 
        }

        public virtual System.Drawing.Bitmap Bitmap
        {
            set
            {
                if (null == value)
                {
                    throw new ArgumentNullException();
                }

                // Bitmap and Icon exclude each other: setting either disposes both stored images,
                // so only the latest one is kept.
                ClearIcons();
                // A clone is stored, so the caller may dispose its own object afterwards.
                m_bitmap = (System.Drawing.Bitmap)value.Clone();
            }
        }

        public virtual System.Drawing.Icon Icon
        {
            set
            {
                if (null == value)
                {
                    throw new ArgumentNullException();
                }

                ClearIcons();
                m_icon = (System.Drawing.Icon)value.Clone();
            }
        }

        public virtual Func<string, FileOpenConfidence> TestFileType 
        { 
            set { m_testFileType = value; }
        }

        public virtual unsafe object NewDocument(DocumentWindowSettings settings)
        {
            // A null settings argument is replaced with default settings.
            if (null == settings)
            {
                settings = new DocumentWindowSettings();
            }

            DocumentWindowSite ds = CreateDocument(null, false, settings);			
            // Returns null when the template refused to open the document.
            return (null != ds)? ds.GetWindow() : null;
        }

        public virtual object NewDocument()
        {
            return NewDocument((DocumentWindowSettings)null);
        }

        public virtual object OpenDocument(string fileName)
        {
            return OpenDocument(fileName, false, (DocumentWindowSettings)null);
        }

        public virtual string ShowSaveDialog(string initialFileName)
        {
            return ShowSaveDialog(initialFileName, null);
        }

        public virtual Type DocumentWindowType
        {
            get { return m_documentWindowType; }
            set 
            {
                if (null == value)
                {
                    throw new ArgumentNullException();
                }

                m_documentWindowType = value;
            }
        }

        public virtual Func<object> CreateDocumentWindow
        {
            set { m_createDocumentWindow = value; }
        }

        #region internal members (for usage by friends)

        /// <summary>
        /// Type ID of the frame command used to create the DsCComponentDocTemplate object.
        /// </summary>
        internal int TypeId
        {
            get { return m_documentTypeId; }
        }

        /// <summary>
        /// Checks whether this type can be added to a context.
        /// </summary>
        /// <exception cref="NotSupportedException">The document type already has been added to a context</exception>
        internal unsafe void EnsureCanAdd()
        {
            // A type can be added to only one context; the template is created here and the cookie
            // stays 0 until SetCookie is called.
            if (null != m_pDocTemplate)
            {
                throw new NotSupportedException("This document type already has been added.");
            }

            m_pDocTemplate = DsCComponentDocTemplate.Create(this);
            m_cookie = 0;
        }

        /// <summary>
        /// Sets the file type cookie.
        /// </summary>
        /// <param name="cookie">The cookie of the file type as returned by IManagedFile.AddFileType.</param>
        internal void SetCookie(uint cookie)
        {
            m_cookie = cookie;
        }

        /// <summary>
        /// Sets the small and large icons for this file type.
        /// </summary>
        /// <param name="icon">An object implementing the IXFIcon interface.</param>
        internal void SetIcon(IXFIcon icon)
        {
            // A bitmap takes precedence over an icon; with neither set, the holder is left
            // unchanged.
            if (null != icon)
            {
                IconHolder holder = new IconHolder(icon);
                System.Drawing.Bitmap bitmap = m_bitmap;

                if (null != bitmap)
                {
                    holder.Bitmap = bitmap;
                }
                else
                {
                    System.Drawing.Icon obj = m_icon;

                    if (null != obj)
                    {
                        holder.Icon = obj;
                    }
                }
            }
        }

        /// <summary>
        /// Gets the document string for this document type.
        /// </summary>
        /// <returns>A document string as defined for the document template.</returns>
        internal string GetDocString()
        {
            // Example: extensions ".abc" and ".def" become ".abc;.def"; null gives an empty field.
            string extensions = (null != m_fileExtensions)? String.Join(";", m_fileExtensions) : "";

            // Fields are separated by newlines, with two fields left empty before the command ID;
            // the order has to match what the document template expects.
            return String.Format("\n{0}\n{1}\n{2}\n{3}\n\n\n{4}",
                m_unsavedDocumentTitle, 
                m_newCommand.Caption, 
                m_fileFilter, 
                extensions, 
                m_newCommand.CommandID.ToString());
        }

        /// <summary>
        /// Gets a copy of the icon associated with this document type.
        /// </summary>
        /// <returns>The copy of the icon. Ownership is passed to the caller.</returns>
        internal unsafe HICON__* GetCopiedIcon()
        {
            HICON__* hicon = null;
            System.Drawing.Icon icon = m_icon;

            if (null != icon)
            {
                System.IntPtr hiconPt = icon.Handle;
                hicon = (HICON__*)hiconPt.ToPointer();

                if (null != hicon)
                {
                    // CopyIcon gives the caller its own handle, so disposing m_icon later does not
                    // invalidate it.
                    hicon = CopyIcon(hicon);
                }
            }
            else
            {
                System.Drawing.Bitmap bitmap = m_bitmap;

                if (null != bitmap)
                {
                    // GetHicon creates a new handle, which the caller also owns.
                    hicon = (HICON__*)bitmap.GetHicon().ToPointer();
                }
            }

            return hicon;
        }

        /// <summary>
        /// Called when a document window has been activated.
        /// </summary>
        /// <param name="hWnd">The window handle of the document window.</param>
        /// <param name="iDocumentID">The ID of the document.</param>
        internal unsafe void OnDocumentWindowActivated(HWND__* hWnd, int iDocumentID)
        {
            ComponentSite compSite = ComponentSite.Instance;

            if (compSite.IsConnected)
            {
                // Tells the file manager which file type and document are active before the main
                // window switches view.
                compSite.FileManager.SetActiveFileID(m_cookie, iDocumentID);
                compSite.MainWindow.OnActivateView(hWnd);
            }
        }

        /// <summary>
        /// Called when a document window has been deactivated.
        /// </summary>
        internal void OnDocumentWindowDeactivated()
        {
            ComponentSite compSite = ComponentSite.Instance;

            if (compSite.IsConnected)
            {
                // -1 as the cookie with document 0 means no document is active.
                compSite.FileManager.SetActiveFileID(unchecked((uint)-1), 0);
            }
        }

        #endregion

        #region private helpers

        private object OnCreateDocumentWindow()
        {
            object window = null;

            // The factory is tried first; if it returns null, the window type is instantiated with
            // its parameterless constructor instead.
            if (null != m_createDocumentWindow)
            {
                window = m_createDocumentWindow();
            }

            if (null == window)
            {
                if (null == m_documentWindowType)
                {
                    throw new NotSupportedException("No document window type defined.");
                }

                window = Activator.CreateInstance(m_documentWindowType);
            }

            return window;
        }

        private FileOpenConfidence CanOpen(string fileName)
        {
            FileOpenConfidence confidence = FileOpenConfidence.None;

            // A file already open in this type is always claimed as an exact match, ahead of any
            // custom test.
            if (IsAlreadyOpen(fileName))
            {
                confidence = FileOpenConfidence.Exact;
            }
            else if (null != m_testFileType)
            {
                confidence = m_testFileType(fileName);
            }
            else
            {
                try
                {
                    FileInfo fileInfo = new FileInfo(fileName);
                    string fileExtension = fileInfo.Extension;

                    // If the path is invalid or m_fileExtensions is null, the exception is
                    // swallowed and the result stays None.
                    if (!String.IsNullOrEmpty(fileExtension))
                    {
                        foreach (string s in m_fileExtensions)
                        {
                            // Extensions are compared with the leading dot and without regard to
                            // case, so entries need the dot, for example ".abc".
                            if (0 == String.Compare(fileExtension, s, StringComparison.InvariantCultureIgnoreCase))
                            {
                                confidence = FileOpenConfidence.Possible;
                                break;
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
            }

            return confidence;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        private unsafe bool IsAlreadyOpen(string fileName)
        {
            return null != GetOpenDocument(fileName);
        }

        [return: MarshalAs(UnmanagedType.U1)]
        private bool GetFileTypeFlag(int flag)
        {
            return 0 != (m_fileTypeFlags & flag);
        }

        private void SetFileTypeFlag(int flag, 
            [MarshalAs(UnmanagedType.U1)] bool val)
        {
            if (val)
            {
                m_fileTypeFlags |= flag;
            }
            else
            {
                // Clears only the given bit and leaves all the others as they are.
                m_fileTypeFlags &= ~flag;
            }
        }

        private unsafe DsCComponentDocTemplate* GetDocTemplate()
        {
            DsCComponentDocTemplate* pDocTemplate = m_pDocTemplate;

            if (null == pDocTemplate)
            {
                throw new NotSupportedException("This document type has not been added.");
            }

            return pDocTemplate;
        }

        private unsafe void ExecuteWindowCommand(int iDocumentId, IFrameCommand command)
        {
            DocumentWindowSite site = DocumentWindowSite.FromAppDocWindow(GetDocumentForID(iDocumentId));

            if (null != site)
            {
                site.Execute(command);
            }
        }

        private int GetDocumentID(string documentId)
        {
            int id = 0;

            if (!String.IsNullOrEmpty(documentId))
            {
                // An empty or null ID maps to 0; text that is not a number throws FormatException.
                id = Convert.ToInt32(documentId);
            }

            return id;
        }

        private unsafe DocumentWindowSite CreateDocument(char* pszFileName, 
            [MarshalAs(UnmanagedType.U1)] bool bAddToMRU, DocumentWindowSettings settings)
        {
            DsCComponentDocTemplate* pDocTemplate = GetDocTemplate();
            object window = OnCreateDocumentWindow();

            if (null == window)
            {
                throw new NotSupportedException("No document window created.");
            }

            // The window must be a WinForms Control or a WPF UIElement, and it must also implement
            // IDocumentWindow.
            if (!(window is System.Windows.Forms.Control)
                && (null == (window as System.Windows.UIElement)))
            {
                throw new NotSupportedException("Window type not supported.");
            }

            IDocumentWindow documentWindow = window as IDocumentWindow;

            if (null == documentWindow)
            {
                throw new NotSupportedException("IDocumentWindow interface missing.");
            }

            DocumentWindowSite site = new DocumentWindowSite(this, documentWindow, CanBeClosed);
            
            // A null file name creates a new, untitled document.
            if (!DsCComponentDocTemplate.OpenDocumentFile(pDocTemplate, window, 
                site, pszFileName, bAddToMRU ? 1 : 0, settings))
            {
                // On failure the site is detached and the window disposed, so a rejected document
                // leaves nothing behind.
                site.DetachHost();
                site = null;
                System.IDisposable disposable = window as System.IDisposable;

                if (null != disposable)
                {
                    disposable.Dispose();
                }
            }

            return site;
        }

        void ThrowSaveException()
        {
            throw new System.Runtime.InteropServices.COMException("A document was not saved.", unchecked((int)0x80004005));
        }

        void ClearIcons()
        {
            System.IDisposable disposable = m_bitmap;
            
            if (null != disposable)
            {
                disposable.Dispose();
            }

            m_bitmap = null;
            disposable = m_icon;

            if (null != disposable)
            {
                disposable.Dispose();
            }

            m_icon = null;
        }

        #endregion

        #region IManagedFile stubs

        private void New_()
        {
            NewDocument();
        }

        private void Open_(string bstrPath, string bstrPassword)
        {
            OpenDocument(bstrPath, true, (DocumentWindowSettings)null);
        }

        private void Save_(string bstrID)
        {
            SaveDocument_(GetDocumentID(bstrID));
        }

        private void Close_(string bstrID)
        {
            CloseDocument_(GetDocumentID(bstrID));
        }

        private void SaveAs_(string bstrID)
        {
            SaveDocumentAs_(GetDocumentID(bstrID));
        }

        private void Print_(string bstrID)
        {
            PrintDocument_(GetDocumentID(bstrID));
        }

        private void PrintPreview_(string bstrID)
        {
            PrintPreviewDocument_(GetDocumentID(bstrID));
        }

        private void IsModified_(string bstrID, out sbyte pbModified)
        {
            // Reports the result as the characters '0' or '1' rather than as a numeric 0 or 1.
            pbModified = (sbyte)'0';

            if (0 != IsDocumentModified_(GetDocumentID(bstrID)))
            {
                pbModified = (sbyte)'1';
            }
        }

        private void IsAllowedToOpen_(string bstrPath, out sbyte pbRet)
        {
            // Every path is allowed to open.
            pbRet = (sbyte)'1';
        }

        private void GetFileTypeFlags_(out int plFileTypeFlags)
        {
            plFileTypeFlags = m_fileTypeFlags;
        }

        private void Register_(string bstrProduct, string bstrExePath)
        {
        }

        private void Unregister_(string bstrProduct, string bstrExePath)
        {
        }

        #endregion

        #region IManagedFile2 overrides

        unsafe int IManagedFileType2.ManagesDocument(int lDocumentID)
        {
            int bRet = 0;

            try
            {
                // Returns 1 when the lookup succeeds; a COMException from the lookup means the
                // document is not managed by this type.
                GetDocumentForID(lDocumentID);
                bRet = 1;
            }
            catch (COMException)
            {
            }

            return bRet;
        }

        void IManagedFileType2.SaveDocument(int lDocumentID)
        {
            // These calls run the frame's predefined command on the document's window site; an
            // unknown window is ignored.
            ExecuteWindowCommand(lDocumentID, ComponentSite.Instance.PredefinedCommands.DocumentSave);
        }

        void IManagedFileType2.CloseDocument(int lDocumentID)
        {
            ExecuteWindowCommand(lDocumentID, ComponentSite.Instance.PredefinedCommands.DocumentClose);
        }

        void IManagedFileType2.SaveDocumentAs(int lDocumentID)
        {
            ExecuteWindowCommand(lDocumentID, ComponentSite.Instance.PredefinedCommands.DocumentSaveAs);
        }

        void IManagedFileType2.PrintDocument(int lDocumentID)
        {
            ExecuteWindowCommand(lDocumentID, ComponentSite.Instance.PredefinedCommands.DocumentPrint);
        }

        void IManagedFileType2.PrintPreviewDocument(int lDocumentID)
        {
            ExecuteWindowCommand(lDocumentID, ComponentSite.Instance.PredefinedCommands.DocumentPrintPreview);
        }

        unsafe int IManagedFileType2.IsDocumentReadOnly(int lDocumentID)
        {
            byte* pDocument = (byte*)GetDocumentForID(lDocumentID);
            return pDocument[220];
        }

        #endregion

        #region IDisposable Membres

		/// <summary>
		/// Releases all resources.
		/// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                ReleaseResources();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
