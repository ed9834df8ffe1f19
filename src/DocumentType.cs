/*
 * Describes one kind of document to the frame and links it to a native document template. It holds
 * the title, file filter, extensions, image, capability bits and a way to build document windows,
 * and turns them into the template's doc string and icon. EnsureCanAdd must run first: it builds
 * the native template whose linked chain of documents is searched by id and by path, and SetCookie
 * then supplies the value reported to the file manager when a window activates. Creating or
 * opening a document builds a window, wraps it in a DocumentWindowSite and hands it to the
 * template. Save, close, print and preview requests, by numeric or string id, run the matching
 * predefined frame command on that document's site.
 */
using torneTec.Common.FrameComponent;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace torneTec.XDeskFrame.Component
{

    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    internal partial class DocumentType : torneTec.Common.FrameComponent.IDocumentType, IIconHolder, torneTec.XDeskFrameLib2.IManagedFileType2, IDisposable
    {
        /// <summary>
        /// Range-checked in the constructor to 38100..38199, and used to look up the frame command
        /// that becomes NewCommand.
        /// </summary>
        private int m_documentTypeId;
        private string m_unsavedDocumentTitle;
        private string m_fileFilter;
        private string[] m_fileExtensions;
        /// <summary>
        /// Capability bit set read and written by the Can* properties and returned unchanged by
        /// GetFileTypeFlags_; bit 128 is inverted and means Save As is not allowed.
        /// </summary>
        private int m_fileTypeFlags;
        private IFrameCommand m_newCommand;
        /// <summary>
        /// At most one of m_bitmap and m_icon is set, because each image setter calls ClearIcons
        /// before storing its clone.
        /// </summary>
        private Bitmap m_bitmap;
        private Icon m_icon;
        private Func<string, FileOpenConfidence> m_testFileType;
        /// <summary>
        /// Fallback for OnCreateDocumentWindow when no factory is set or the factory returns null.
        /// </summary>
        private Type m_documentWindowType;
        private Func<object> m_createDocumentWindow;
        /// <summary>
        /// Native template, null until EnsureCanAdd succeeds and null again after ReleaseResources;
        /// GetDocTemplate throws while it is null.
        /// </summary>
        private unsafe DsCComponentDocTemplate* m_pDocTemplate;
        /// <summary>
        /// Zero until SetCookie is called after EnsureCanAdd; passed to the file manager when one
        /// of this type's windows activates.
        /// </summary>
        private uint m_cookie;
        private EventHandler<OpeningDocumentFileEventArgs> openingDocumentHandlers;

        /// <summary>
        /// Images and the native template are released only on the disposing path.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
            if (disposing)
            {
                this.ReleaseResources();
            }
        }


        public void Dispose()
        {
            this.Dispose(true);
            // Images and template are already released, so the runtime need not run a finalizer
            // for this object.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Returns a new native icon handle that is separate from the one the managed Icon owns, so
        /// it stays valid after ClearIcons disposes the Icon; null when no image is set.
        /// </summary>
        internal unsafe HICON__* GetCopiedIcon()
        {
            HICON__* result = null;
            Icon icon = this.m_icon;
            if (null != icon)
            {
                IntPtr handle = icon.Handle;
                // An icon with a zero handle yields null instead of a copy.
                result = (HICON__*)handle.ToPointer();
                if (result != null)
                {
                    // CopyIcon makes an independent handle, so the caller owns the returned
                    // handle.
                    result = NativeMethods.CopyIcon(result);
                }
            }
            else
            {
                Bitmap bitmap = this.m_bitmap;
                if (null != bitmap)
                {
                    // GetHicon creates a new icon handle each call, which the Bitmap does not own
                    // or free.
                    IntPtr hicon = bitmap.GetHicon();
                    result = (HICON__*)hicon.ToPointer();
                }
            }
            return result;
        }

        /// <summary>
        /// Does nothing while the frame is disconnected; otherwise marks the document active under
        /// this type's cookie and tells the main window which view is now active.
        /// </summary>
        internal unsafe void OnDocumentWindowActivated(HWND__* hWnd, int iDocumentID)
        {
            if (Frame.IsConnected)
            {
                Frame.FileManager.SetActiveFileID(this.m_cookie, iDocumentID);
                Frame.MainWindow.OnActivateView((int)hWnd);
            }
        }

        internal void OnDocumentWindowDeactivated()
        {
            if (Frame.IsConnected)
            {
                // uint.MaxValue with id 0 replaces this type's cookie, so no file stays marked
                // active after deactivation.
                Frame.FileManager.SetActiveFileID(uint.MaxValue, 0);
            }
        }

        /// <summary>
        /// A factory set through CreateDocumentWindow wins; if it is missing or returns null,
        /// DocumentWindowType is instantiated instead.
        /// </summary>
        private object OnCreateDocumentWindow()
        {
            object obj = null;
            if (null != this.m_createDocumentWindow)
            {
                obj = this.m_createDocumentWindow();
            }
            if (null == obj)
            {
                if (null == this.m_documentWindowType)
                {
                    // Neither a factory result nor a window type is available, so no window can be
                    // made.
                    throw new NotSupportedException("No document window type defined.");
                }
                // Needs a public parameterless constructor on the window type.
                obj = Activator.CreateInstance(this.m_documentWindowType);
            }
            return obj;
        }

        /// <summary>
        /// True when any bit of the mask is set in m_fileTypeFlags.
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        private bool GetFileTypeFlag(int flag)
        {
            return 0 != (this.m_fileTypeFlags & flag);
        }

        /// <summary>
        /// Sets or clears the mask bits and leaves the others unchanged; for example, with flags
        /// 103, setting 16 gives 119 and clearing 2 gives 101.
        /// </summary>
        private void SetFileTypeFlag(int flag, [MarshalAs(UnmanagedType.U1)] bool val)
        {
            if (val)
            {
                this.m_fileTypeFlags |= flag;
            }
            else
            {
                this.m_fileTypeFlags &= ~flag;
            }
        }

        /// <summary>
        /// Callers that create documents go through here, so a type that was never added, or has
        /// been released, fails before any window is built.
        /// </summary>
        private unsafe DsCComponentDocTemplate* GetDocTemplate()
        {
            DsCComponentDocTemplate* pDocTemplate = this.m_pDocTemplate;
            if (pDocTemplate == null)
            {
                throw new NotSupportedException("This document type has not been added.");
            }
            return pDocTemplate;
        }

        /// <summary>
        /// GetDocumentForID throws for an unknown id, so the null check covers only a document that
        /// has no site.
        /// </summary>
        private unsafe void ExecuteWindowCommand(int iDocumentId, torneTec.Common.FrameComponent.IFrameCommand command)
        {
            DocumentWindowSite documentWindowSite = NativeMethods.GetDocumentWindowSite(this.GetDocumentForID(iDocumentId));
            if (null != documentWindowSite)
            {
                documentWindowSite.Execute(command);
            }
        }

        /// <summary>
        /// Null or empty gives 0, so the lookup that follows searches for document id 0. "12" gives
        /// 12, and a non-numeric string makes Convert.ToInt32 throw.
        /// </summary>
        private int GetDocumentID(string documentId)
        {
            int result = 0;
            if (!string.IsNullOrEmpty(documentId))
            {
                result = Convert.ToInt32(documentId);
            }
            return result;
        }

        /// <summary>
        /// Turns a failed lookup into a COMException, so the COM callers see an error result
        /// instead of a null pointer.
        /// </summary>
        private unsafe DsCComponentDocument* GetDocumentForID(int iDocumentId)
        {
            DsCComponentDocument* ptr = this.FindDocumentForID(iDocumentId);
            if (ptr == null)
            {
                throw new COMException("No such document.", -2147467259);
            }
            return ptr;
        }

        /// <summary>
        /// The documents of this type, newest first; none before EnsureCanAdd.
        /// </summary>
        private unsafe DsCComponentDocument* FindDocumentForID(int iDocumentId)
        {
            // Returns null both when the template does not exist yet and when no document in the
            // chain has this id.
            DsCComponentDocument* ptr = null != this.m_pDocTemplate ? this.m_pDocTemplate->m_pFirstDocument : null;
            while (ptr != null && ptr->m_id != iDocumentId)
            {
                ptr = ptr->m_pNext;
            }
            return ptr;
        }

        /// <summary>
        /// The open document with this file, compared as full paths without regard to case; null
        /// when the file is not open in this type.
        /// </summary>
        private unsafe DsCComponentDocument* GetOpenDocument(string fileName)
        {
            // The argument is made absolute first, so a relative name and the full path of the
            // same file match the stored path name.
            string path = Path.GetFullPath(fileName);
            DsCComponentDocument* ptr = null != this.m_pDocTemplate ? this.m_pDocTemplate->m_pFirstDocument : null;
            while (ptr != null && !string.Equals(path, new string(ptr->m_pszPathName), StringComparison.OrdinalIgnoreCase))
            {
                ptr = ptr->m_pNext;
            }
            return ptr;
        }

        /// <summary>
        /// A null pszFileName makes a new, unnamed document, as NewDocument does. The window is
        /// checked step by step: it must exist, be a Windows Forms Control or a WPF UIElement, and
        /// implement IDocumentWindow.
        /// </summary>
        private unsafe DocumentWindowSite CreateDocument(char* pszFileName, [MarshalAs(UnmanagedType.U1)] bool bAddToMRU, DocumentWindowSettings settings)
        {
            DsCComponentDocTemplate* docTemplate = this.GetDocTemplate();
            object obj = this.OnCreateDocumentWindow();
            if (null == obj)
            {
                throw new NotSupportedException("No document window created.");
            }
            if (null == obj as Control && !IsWpfElement(obj))
            {
                throw new NotSupportedException("Window type not supported.");
            }
            IDocumentWindow documentWindow = (obj as IDocumentWindow);
            if (null == documentWindow)
            {
                throw new NotSupportedException("IDocumentWindow interface missing.");
            }
            // The site takes the value of CanBeClosed when the document is created, so changing
            // the property later does not affect windows that are already open.
            DocumentWindowSite documentWindowSite = new DocumentWindowSite(this, documentWindow, this.CanBeClosed);
            // Empty or null key and placement leave the site's own values in place.
            if (!string.IsNullOrEmpty(settings.DocumentKey))
            {
                documentWindowSite.DocumentKey = settings.DocumentKey;
            }
            if (!string.IsNullOrEmpty(settings.Placement))
            {
                documentWindowSite.Placement = settings.Placement;
            }
            // The native template takes both the window object and its site; bAddToMRU becomes 1
            // or 0 for the native call.
            if (!NativeMethods.AddDocumentToTemplate(docTemplate, obj, documentWindowSite, pszFileName, bAddToMRU ? 1 : 0, settings))
            {
                // When the template refuses the document, the site is detached, the window is
                // disposed if it supports IDisposable, and null is returned to the caller.
                documentWindowSite.DetachHost();
                documentWindowSite = null;
                IDisposable disposable = obj as IDisposable;
                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
            return documentWindowSite;
        }

        /// <summary>
        /// The WPF check sits in a method of its own, so the Windows Forms path never loads WPF.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static bool IsWpfElement(object obj)
        {
            return null != (obj as System.Windows.UIElement);
        }

        /// <summary>
        /// Drops the images and the native template; the sites of its open documents are detached.
        /// </summary>
        private unsafe void ReleaseResources()
        {
            this.ClearIcons();
            if (null != this.m_pDocTemplate)
            {
                NativeMethods.ReleaseDocTemplate(this.m_pDocTemplate);
                // Nulling the pointer keeps a second Dispose from releasing it again and makes
                // GetDocTemplate report the type as not added.
                this.m_pDocTemplate = null;
            }
        }

        /// <summary>
        /// Carries the same HRESULT as the "No such document." error.
        /// </summary>
        private void ThrowSaveException()
        {
            throw new COMException("A document was not saved.", -2147467259);
        }

        /// <summary>
        /// Disposes whichever images are held and nulls both fields, which the image setters rely
        /// on to keep only one image at a time.
        /// </summary>
        private void ClearIcons()
        {
            Bitmap bitmap = this.m_bitmap;
            if (bitmap != null)
            {
                bitmap.Dispose();
            }
            this.m_bitmap = null;
            Icon icon = this.m_icon;
            if (icon != null)
            {
                icon.Dispose();
            }
            this.m_icon = null;
        }

        /// <summary>
        /// The underscore methods take string ids from the COM side, parse them with GetDocumentID
        /// and forward them to the id-based helpers.
        /// </summary>
        private void New_()
        {
            this.NewDocument();
        }

        private void Save_(string bstrID)
        {
            this.SaveDocument_(this.GetDocumentID(bstrID));
        }

        private void Close_(string bstrID)
        {
            this.CloseDocument_(this.GetDocumentID(bstrID));
        }

        private void SaveAs_(string bstrID)
        {
            this.SaveDocumentAs_(this.GetDocumentID(bstrID));
        }

        private void Print_(string bstrID)
        {
            this.PrintDocument_(this.GetDocumentID(bstrID));
        }

        private void PrintPreview_(string bstrID)
        {
            this.PrintPreviewDocument_(this.GetDocumentID(bstrID));
        }

        /// <summary>
        /// The out value is 49 when the document's modified field is nonzero and 48 otherwise.
        /// </summary>
        private void IsModified_(string bstrID, out sbyte pbModified)
        {
            pbModified = 48;
            if (this.IsDocumentModified_(this.GetDocumentID(bstrID)) != 0)
            {
                pbModified = 49;
            }
        }

        /// <summary>
        /// Gives 49 for every path without looking at it.
        /// </summary>
        private void IsAllowedToOpen_(string bstrPath, out sbyte pbRet)
        {
            pbRet = 49;
        }

        /// <summary>
        /// Returns the raw bit set; with the constructor's 103 that means create, save, open and
        /// close allowed, print not allowed, and Save As allowed because bit 128 is clear.
        /// </summary>
        private void GetFileTypeFlags_(out int plFileTypeFlags)
        {
            plFileTypeFlags = this.m_fileTypeFlags;
        }

        /// <summary>
        /// Registration and unregistration take their arguments but do nothing.
        /// </summary>
        private void Register_(string bstrProduct, string bstrExePath)
        {
        }

        private void Unregister_(string bstrProduct, string bstrExePath)
        {
        }

        /// <summary>
        /// Each explicit IManagedFileType2 member looks up the document by numeric id, which throws
        /// COMException if it is unknown, and runs one predefined command on its site.
        /// </summary>
        unsafe void torneTec.XDeskFrameLib2.IManagedFileType2.SaveDocument(int lDocumentID)
        {
            torneTec.Common.FrameComponent.IFrameCommand documentSave = Frame.PredefinedCommands.DocumentSave;
            DocumentWindowSite documentWindowSite = NativeMethods.GetDocumentWindowSite(this.GetDocumentForID(lDocumentID));
            if (null != documentWindowSite)
            {
                documentWindowSite.Execute(documentSave);
            }
        }

        unsafe void torneTec.XDeskFrameLib2.IManagedFileType2.CloseDocument(int lDocumentID)
        {
            torneTec.Common.FrameComponent.IFrameCommand documentClose = Frame.PredefinedCommands.DocumentClose;
            DocumentWindowSite documentWindowSite = NativeMethods.GetDocumentWindowSite(this.GetDocumentForID(lDocumentID));
            if (null != documentWindowSite)
            {
                documentWindowSite.Execute(documentClose);
            }
        }

        unsafe void torneTec.XDeskFrameLib2.IManagedFileType2.SaveDocumentAs(int lDocumentID)
        {
            torneTec.Common.FrameComponent.IFrameCommand documentSaveAs = Frame.PredefinedCommands.DocumentSaveAs;
            DocumentWindowSite documentWindowSite = NativeMethods.GetDocumentWindowSite(this.GetDocumentForID(lDocumentID));
            if (null != documentWindowSite)
            {
                documentWindowSite.Execute(documentSaveAs);
            }
        }

        unsafe void torneTec.XDeskFrameLib2.IManagedFileType2.PrintDocument(int lDocumentID)
        {
            torneTec.Common.FrameComponent.IFrameCommand documentPrint = Frame.PredefinedCommands.DocumentPrint;
            DocumentWindowSite documentWindowSite = NativeMethods.GetDocumentWindowSite(this.GetDocumentForID(lDocumentID));
            if (null != documentWindowSite)
            {
                documentWindowSite.Execute(documentPrint);
            }
        }

        unsafe void torneTec.XDeskFrameLib2.IManagedFileType2.PrintPreviewDocument(int lDocumentID)
        {
            torneTec.Common.FrameComponent.IFrameCommand documentPrintPreview = Frame.PredefinedCommands.DocumentPrintPreview;
            DocumentWindowSite documentWindowSite = NativeMethods.GetDocumentWindowSite(this.GetDocumentForID(lDocumentID));
            if (null != documentWindowSite)
            {
                documentWindowSite.Execute(documentPrintPreview);
            }
        }

        /// <summary>
        /// The numeric-id helpers behind the string entry points; each passes one predefined frame
        /// command to ExecuteWindowCommand.
        /// </summary>
        private void SaveDocument_(int iDocumentId)
        {
            this.ExecuteWindowCommand(iDocumentId, Frame.PredefinedCommands.DocumentSave);
        }

        private void CloseDocument_(int iDocumentId)
        {
            this.ExecuteWindowCommand(iDocumentId, Frame.PredefinedCommands.DocumentClose);
        }

        private void SaveDocumentAs_(int iDocumentId)
        {
            this.ExecuteWindowCommand(iDocumentId, Frame.PredefinedCommands.DocumentSaveAs);
        }

        private void PrintDocument_(int iDocumentId)
        {
            this.ExecuteWindowCommand(iDocumentId, Frame.PredefinedCommands.DocumentPrint);
        }

        private void PrintPreviewDocument_(int iDocumentId)
        {
            this.ExecuteWindowCommand(iDocumentId, Frame.PredefinedCommands.DocumentPrintPreview);
        }

        /// <summary>
        /// Reads the native document's modified field; nonzero means modified.
        /// </summary>
        private unsafe int IsDocumentModified_(int iDocumentId)
        {
            return this.GetDocumentForID(iDocumentId)->m_bModified;
        }

        // Constructor
        public unsafe DocumentType(int documentTypeId)
        {
            // The new command is looked up before the id is range-checked below.
            this.m_documentTypeId = documentTypeId;
            this.m_newCommand = Frame.GetCommand(documentTypeId);
            // 103 sets bits 1, 2, 4, 32 and 64, so a new type can be created, saved, opened and
            // closed but not printed; bit 128 is clear, so Save As is allowed.
            this.m_fileTypeFlags = 103;
            this.m_fileExtensions = null;
            this.m_testFileType = null;
            this.m_createDocumentWindow = null;
            this.m_pDocTemplate = null;
            this.m_cookie = 0U;
            // Accepts 38100 through 38199; 38200 and 38099 both throw.
            if (38100 > documentTypeId || 38200 <= documentTypeId)
            {
                throw new ArgumentException("Invalid command ID (must be in range 38100..38199).");
            }
        }

        public virtual string UnsavedDocumentTitle
        {
            get
            {
                return this.m_unsavedDocumentTitle;
            }
            set
            {
                this.m_unsavedDocumentTitle = value;
            }
        }

        public virtual string FileFilter
        {
            get
            {
                return this.m_fileFilter;
            }
            set
            {
                this.m_fileFilter = value;
            }
        }

        public virtual string[] FileExtensions
        {
            get
            {
                return this.m_fileExtensions;
            }
            set
            {
                this.m_fileExtensions = value;
            }
        }

        public virtual IFrameCommand NewCommand
        {
            get
            {
                return this.m_newCommand;
            }
        }

        /// <summary>
        /// Each Can* getter shifts its bit down and tests it; for example, flags 103 shifted right
        /// by 1 gives 51, and 51 AND 1 is 1, so CanBeCreated is true.
        /// </summary>
        public virtual bool CanBeCreated
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return (1 & (this.m_fileTypeFlags >> 1)) != 0;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                this.SetFileTypeFlag(2, value);
            }
        }

        public virtual bool CanBeOpened
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return (1 & (this.m_fileTypeFlags >> 5)) != 0;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                this.SetFileTypeFlag(32, value);
            }
        }

        public virtual bool CanBeClosed
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return (1 & (this.m_fileTypeFlags >> 6)) != 0;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                this.SetFileTypeFlag(64, value);
            }
        }

        public virtual bool CanBeSaved
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return (1 & (this.m_fileTypeFlags >> 2)) != 0;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                this.SetFileTypeFlag(4, value);
            }
        }

        /// <summary>
        /// Inverted: bit 128 set means Save As is not allowed, so setting this to true clears the
        /// bit and setting it to false sets it.
        /// </summary>
        public virtual bool CanBeSavedAs
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return 0 == (1 & (this.m_fileTypeFlags >> 7));
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                this.SetFileTypeFlag(128, !value);
            }
        }

        public virtual bool CanBePrinted
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return (1 & (this.m_fileTypeFlags >> 4)) != 0;
            }
            [param: MarshalAs(UnmanagedType.U1)]
            set
            {
                this.SetFileTypeFlag(16, value);
            }
        }

        /// <summary>
        /// Stores a clone after dropping any earlier image, so the caller may dispose its own
        /// bitmap; a null value throws.
        /// </summary>
        public virtual Bitmap Bitmap
        {
            set
            {
                if (null == value)
                {
                    throw new ArgumentNullException();
                }
                this.ClearIcons();
                this.m_bitmap = (Bitmap)value.Clone();
            }
        }

        /// <summary>
        /// Same rule as Bitmap: a stored Icon replaces any bitmap, and a null value throws.
        /// </summary>
        public virtual Icon Icon
        {
            set
            {
                if (null == value)
                {
                    throw new ArgumentNullException();
                }
                this.ClearIcons();
                this.m_icon = (Icon)value.Clone();
            }
        }

        public virtual Func<string, FileOpenConfidence> TestFileType
        {
            set
            {
                this.m_testFileType = value;
            }
        }

        /// <summary>
        /// Null settings become a default DocumentWindowSettings. The result is the site's window,
        /// or null when the template refused the document.
        /// </summary>
        public virtual unsafe object NewDocument(DocumentWindowSettings settings)
        {
            if (null == settings)
            {
                settings = new DocumentWindowSettings();
            }
            // Passing null for the file name and false for the recent-file list makes an unnamed
            // document that does not appear in that list.
            DocumentWindowSite documentWindowSite = this.CreateDocument(null, false, settings);
            object result;
            if (null == documentWindowSite)
            {
                result = null;
            }
            else
            {
                result = documentWindowSite.GetWindow();
            }
            return result;
        }

        public virtual object NewDocument()
        {
            return this.NewDocument(null);
        }

        /// <summary>
        /// The public overload opens with default settings and keeps the file off the recent-file
        /// list.
        /// </summary>
        public virtual object OpenDocument(string fileName)
        {
            return this.OpenDocument(fileName, false, null);
        }

        public virtual string ShowSaveDialog(string initialFileName)
        {
            return this.ShowSaveDialog(initialFileName, null);
        }

        /// <summary>
        /// CanOpen decides first: a type that cannot open the file returns null, and a file this
        /// type already has open returns its window. Otherwise OpeningDocumentFile lets handlers
        /// adjust the settings before the document is created.
        /// </summary>
        private unsafe object OpenDocument(string fileName, [MarshalAs(UnmanagedType.U1)] bool addToMru, DocumentWindowSettings settings)
        {
            if (FileOpenConfidence.None == this.CanOpen(fileName))
            {
                return null;
            }
            DsCComponentDocument* ptr = this.GetOpenDocument(fileName);
            if (ptr != null)
            {
                return NativeMethods.GetDocumentWindowSite(ptr).GetWindow();
            }
            // The same settings object goes to the event handlers and then to CreateDocument, so
            // changes the handlers make are used for the new window.
            settings = settings ?? new DocumentWindowSettings();
            this.raise_OpeningDocumentFile(this, new OpeningDocumentFileEventArgs(fileName, settings));
            // Pins the string so its characters keep their address while the native template reads
            // them.
            fixed (char* pszFileName = fileName)
            {
                return this.CreateDocument(pszFileName, addToMru, settings)?.GetWindow();
            }
        }

        /// <summary>
        /// Offers the type's filter (the description with the extensions as pattern, or a filter
        /// that already carries its "|" pattern) and its first extension as default. Returns the
        /// chosen file name, or null when the user cancels.
        /// </summary>
        private string ShowSaveDialog(string initialFileName, IWin32Window owner)
        {
            // Null extensions are treated as an empty list, so the pattern and default extension
            // below still build.
            string[] fileExtensions = this.m_fileExtensions ?? new string[0];
            using (SaveFileDialog dialog = new SaveFileDialog())
            {
                string filter = this.m_fileFilter ?? "";
                // For example, filter "Text files" with extensions ".txt" and ".log" gives "Text
                // files|*.txt;*.log"; with no extensions it gives "Text files|*".
                dialog.Filter = filter.Contains("|") ? filter : filter + "|*" + string.Join(";*", fileExtensions);
                // The leading dot is trimmed, so ".txt" becomes the default extension "txt".
                dialog.DefaultExt = fileExtensions.Length > 0 ? fileExtensions[0].TrimStart('.') : "";
                dialog.FileName = initialFileName;
                // A null owner lets the dialog pick its own owner window.
                return DialogResult.OK == dialog.ShowDialog(owner) ? dialog.FileName : null;
            }
        }

        /// <summary>
        /// Null is rejected, so once set the fallback used by OnCreateDocumentWindow stays
        /// available.
        /// </summary>
        public virtual Type DocumentWindowType
        {
            get
            {
                return this.m_documentWindowType;
            }
            set
            {
                if (null == value)
                {
                    throw new ArgumentNullException();
                }
                this.m_documentWindowType = value;
            }
        }

        public virtual Func<object> CreateDocumentWindow
        {
            set
            {
                this.m_createDocumentWindow = value;
            }
        }

        public virtual event EventHandler<OpeningDocumentFileEventArgs> OpeningDocumentFile
        {
            // Synchronized locks on this instance, so concurrent add and remove calls do not lose
            // handlers.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add
            {
                this.openingDocumentHandlers = (EventHandler<OpeningDocumentFileEventArgs>)Delegate.Combine(this.openingDocumentHandlers, value);
            }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove
            {
                this.openingDocumentHandlers = (EventHandler<OpeningDocumentFileEventArgs>)Delegate.Remove(this.openingDocumentHandlers, value);
            }
        }

        protected virtual void raise_OpeningDocumentFile(object sender, OpeningDocumentFileEventArgs e)
        {
            // Copying to a local keeps a concurrent remove from nulling the delegate between the
            // check and the call.
            EventHandler<OpeningDocumentFileEventArgs> handlers = this.openingDocumentHandlers;
            if (handlers != null)
            {
                handlers(sender, e);
            }
        }

        internal int TypeId
        {
            get
            {
                return this.m_documentTypeId;
            }
        }

        /// <summary>
        /// A type can be added only once; a second call throws while the template exists.
        /// </summary>
        internal unsafe void EnsureCanAdd()
        {
            if (this.m_pDocTemplate != null)
            {
                throw new NotSupportedException("This document type already has been added.");
            }
            // Raw native memory for the template, then constructed in place with this instance as
            // its owner.
            DsCComponentDocTemplate* pDocTemplate = (DsCComponentDocTemplate*)NativeMethods.@new(368uL);
            bool constructed = false;
            DsCComponentDocTemplate* ptr;
            try
            {
                if (null != pDocTemplate)
                {
                    ptr = NativeMethods.ConstructDocTemplate(pDocTemplate, this);
                    constructed = true;
                }
                else
                {
                    // A failed allocation leaves the pointer null, so the type stays unadded and
                    // GetDocTemplate keeps throwing.
                    ptr = null;
                    constructed = true;
                }
            }
            finally
            {
                // constructed is still false only when ConstructDocTemplate throws; the memory is
                // then freed through the template's delete routine while the exception continues.
                if (!constructed)
                {
                    NativeMethods.___CxxCallUnwindDelDtor(&NativeMethods.DeleteDocTemplate, pDocTemplate);
                }
            }
            this.m_pDocTemplate = ptr;
            // Resets the cookie for the new template; SetCookie must supply the real value.
            this.m_cookie = 0U;
        }

        internal void SetCookie(uint cookie)
        {
            this.m_cookie = cookie;
        }

        /// <summary>
        /// Wraps the frame's icon object and passes it this type's image, with the bitmap chosen
        /// first; a null icon leaves everything unchanged.
        /// </summary>
        internal void SetIcon(torneTec.XDeskFrameLib2.IXFIcon icon)
        {
            if (null != icon)
            {
                IconHolder iconHolder = new IconHolder(icon);
                Bitmap bitmap = this.m_bitmap;
                if (null != bitmap)
                {
                    iconHolder.Bitmap = bitmap;
                }
                else
                {
                    Icon heldIcon = this.m_icon;
                    if (null != heldIcon)
                    {
                        iconHolder.Icon = heldIcon;
                    }
                }
            }
        }

        /// <summary>
        /// Builds a newline-separated doc string: leading empty field, title, New command caption,
        /// filter, ";"-joined extensions, two empty fields, then the command id. For example
        /// "\nUntitled\nText\nText files\n.txt\n\n\n38100"; a null title or filter gives an empty
        /// field.
        /// </summary>
        internal string GetDocString()
        {
            string[] fileExtensions = this.m_fileExtensions;
            string extensions = (null == fileExtensions) ? "" : string.Join(";", fileExtensions);
            return string.Format("\n{0}\n{1}\n{2}\n{3}\n\n\n{4}", new object[]
            {
                this.m_unsavedDocumentTitle,
                this.m_newCommand.Caption,
                this.m_fileFilter,
                extensions,
                this.m_newCommand.CommandID.ToString()
            });
        }
    }
}
