using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;


using torneTec.XDeskFrameLib2;
using torneTec.Common;
using torneTec.Common.FrameComponent;

namespace torneTec.XDeskFrame.Component
{
    /// <summary>
    /// Implementation of the <see cref="IRibbon"/> interface.
    /// </summary>
    [ComVisible(false)]
    internal class Ribbon : IRibbon
    {
        private Application m_application;
        private IXFRibbon m_ribbon;

        public Ribbon(Application application, IXFRibbon ribbon)
        {
            m_application = application;
            m_ribbon = ribbon;
        }// constructor

        /// <summary>
        /// Indicates whether this ribbon exists.
        /// </summary>
        public virtual bool Exists
        {
            get { return (null != m_ribbon); }
        }

        /// <summary>
        /// The identifier of the selected tab
        /// </summary>
        public virtual int SelectedTabID
        {
            get
            {
                // Copied to a local so a Disconnect between the check and the call cannot cause a
                // null access; reads as 0 when disconnected.
                IXFRibbon ribbon = m_ribbon;
                return (null != ribbon) ? ribbon.SelectedTabID : 0;
            }
            set
            {
                if (null != m_ribbon)
                {
                    // Errors from the ribbon are logged and swallowed, so a rejected tab id leaves
                    // the selection unchanged without telling the caller.
                    try { m_ribbon.SelectedTabID = value; }
                    catch (Exception exc) { Log.Exception(exc, null, "d:\\_build\\_work\\197\\s\\Sources\\BaseLibraries\\XDeskBaseLibraries\\ComponentKernelNET\\Sources\\Ribbon.h", 52); }
                }
            }
        }// SelectedTabID

        /// <summary>
        /// Shows or hides the specified ribbon tabs.
        /// </summary>
        /// <param name="tabIds">
        /// An array of tab identifiers. The identifers must belong
        /// to tabs of this ribbon.
        /// </param>
        /// <param name="visible">
        /// Flag indicating whether the tabs should be shown (<c>true</c>)
        /// or hidden (<c>false</c>).
        /// </param>
        private void ShowTabs(int[] tabIds, bool visible)
        {
            try
            {
                if (null != m_ribbon && null != tabIds)
                {
                    // An exception on one id stops the loop, so later ids in the array are left
                    // untouched while earlier ones have already changed.
                    foreach (int id in tabIds)
                    { m_ribbon.ShowTab(id, visible ? 1 : 0); }
                }
            }
            catch (Exception exc) { Log.Exception(exc, null, "d:\\_build\\_work\\197\\s\\Sources\\BaseLibraries\\XDeskBaseLibraries\\ComponentKernelNET\\Sources\\Ribbon.h", 141); }
        }// ShowTabs()

        /// <summary>
        /// Shows the specified ribbon tabs.
        /// </summary>
        /// <param name="tabIds">
        /// An array of tab identifiers. The identifers must belong
        /// to tabs of this ribbon.
        /// </param>
        public virtual void ShowTabs(int[] tabIds)
        {
            this.ShowTabs(tabIds, true);
        }// ShowTabs()

        /// <summary>
        /// Hides the specified ribbon tabs.
        /// </summary>
        /// <param name="tabIds">
        /// An array of tab identifiers. The identifers must belong
        /// to tabs of this ribbon.
        /// </param>
        public virtual void HideTabs(int[] tabIds)
        {
            this.ShowTabs(tabIds, false);
        }// HideTabs()

        /// <summary>
        /// Shows or hides the specified ribbon groups.
        /// </summary>
        /// <param name="groupIds">
        /// An array of group identifiers. The identifers must belong
        /// to groups of this ribbon.
        /// </param>
        /// <param name="visible">
        /// Flag indicating whether the groups should be shown (<c>true</c>)
        /// or hidden (<c>false</c>).
        /// </param>
        private void ShowGroups(int[] groupIds, bool visible)
        {
            try
            {
                if (null != m_ribbon && null != groupIds)
                {
                    // As with tabs, one failing id aborts the rest of the array after logging.
                    foreach (int id in groupIds)
                    { m_ribbon.ShowGroup(id, visible ? 1 : 0); }
                }
            }
            catch (Exception exc) { Log.Exception(exc, null, "d:\\_build\\_work\\197\\s\\Sources\\BaseLibraries\\XDeskBaseLibraries\\ComponentKernelNET\\Sources\\Ribbon.h", 160); }
        }// ShowGroups()

        /// <summary>
        /// Shows the specified ribbon groups.
        /// </summary>
        /// <param name="groupIds">
        /// An array of group identifiers. The identifers must belong
        /// to groups of this ribbon.
        /// </param>
        public virtual void ShowGroups(int[] groupIds)
        {
            this.ShowGroups(groupIds, true);
        }// ShowGroups()

        /// <summary>
        /// Hides the specified ribbon groups.
        /// </summary>
        /// <param name="groupIds">
        /// An array of group identifiers. The identifers must belong
        /// to groups of this ribbon.
        /// </param>
        public virtual void HideGroups(int[] groupIds)
        {
            this.ShowGroups(groupIds, false);
        }// HideGroups()

        /// <summary>
        /// Activates the specified backstage tab if the backstage view
        /// contains a tab window with this identifier.
        /// </summary>
        /// <param name="tabId">Identifier of the backstage tab window.</param>
        /// <remarks>
        /// If the component kernel has not yet initialized the backstage
        /// view, then it is initialized on demand when this method is called.
        /// </remarks>
        public virtual void ActivateBackstageTab(int tabId)
        {
            // The backstage windows are created before activation so a tab window with this id can
            // exist when the ribbon looks it up.
            Application application = m_application;
            if (null != application)
            { application.CreateBackstageWindows(); }

            IXFRibbon ribbon = m_ribbon;

            if (null != ribbon)
            { ribbon.ActivateBackstageTabWindow(tabId); }
        }// ActivateBackstageTab()

        /// <summary>
        /// The active tab has changed.
        /// </summary>
        public virtual event EventHandler<RibbonTabEventArgs> TabSelected;

        protected virtual void raise_TabSelected(Object sender, RibbonTabEventArgs e)
        {
            EventHandler<RibbonTabEventArgs> handler = TabSelected;
            if (handler != null)
                handler(sender, e);
        }
        /// <summary>
        /// Disconnects the component from the Ribbon.
        /// </summary>
        internal void Disconnect()
        {
            // After this, Exists is false and all ribbon operations quietly do nothing.
            m_ribbon = null;
        }// Disconnect()

        /// <summary>
        /// React on tab selection events from the ribbon.
        /// </summary>
        internal void OnRibbonTabSelected(int tabId)
        {
            // Selection notifications arriving after Disconnect are dropped.
            if (null != m_ribbon)
            { raise_TabSelected(this, new RibbonTabEventArgs(tabId)); }
        }// OnRibbonTabSelected()

        /// <summary>
        /// Updates the ribbon's backstage view after the user executed a command.
        /// </summary>
        internal void CloseBackstage()
        {
            // Copied to a local so a concurrent Disconnect cannot null the field between check and
            // call.
            IXFRibbon ribbon = m_ribbon;
            if (null != ribbon)
            { ribbon.CloseBackstageView(); }
        }// CloseBackstage()

    }// class Ribbon

    /// <summary>
    /// Implementation of the <c>torneTec.Common.FrameComponent.IApplicationVariables</c> interface.
    /// </summary>
    [ComVisible(false)]
    internal class ApplicationVariables : IApplicationVariables
    {
        private _ApplicationVariables m_applicationVariables;

        public ApplicationVariables(_ApplicationVariables applicationVariables)
        {
            m_applicationVariables = applicationVariables;
        }// constructor

        public virtual void SetValue(string name, string value)
        {
            // No null check on the field, so after Disconnect this throws NullReferenceException,
            // while TryGetValue returns false.
            m_applicationVariables.SetVariable(name, value);
        }// SetValue()

        public virtual string GetValue(string name)
        {
            string value = null;
            // A missing variable, a null entry or any exception from the lookup turns into
            // IndexOutOfRangeException, so the cause of a failure is not passed on.
            if (!TryGetValue(name, out value))
                throw new IndexOutOfRangeException();
            return value;
        }// GetValue()

        public virtual bool TryGetValue(string name, out string value)
        {
            value = null;
            bool result = false;

            try
            {
                // A negative index from Find means the name is absent.
                int index = m_applicationVariables.Find(name);
                if (index >= 0)
                {
                    _ApplicationVariable variable = m_applicationVariables.Item(index);
                    if (null != variable)
                    {
                        value = variable.Value;
                        result = true;
                    }
                }
            }
            catch (Exception) { /* nop */ }
            return result;
        }// TryGetValue()

        /// <summary>
        /// Disconnects the component from the application variables.
        /// </summary>
        internal void Disconnect()
        {
            m_applicationVariables = null;
        }// Disconnect()

    }// class ApplicationVariables

    /// <summary>
    /// Implementation of the <c>torneTec.Common.FrameComponent.IDocumentCommands</c>
    /// and <c>torneTec.Common.FrameComponent.IApplicationCommands</c> interfaces.
    /// </summary>
    [ComVisible(false)]
    internal class DocumentCommands : IDocumentCommands, IApplicationCommands
    {
        /// <summary>
        /// Fixed frame command identifiers passed to the main window's ExecuteCommand and
        /// CanExecuteCommand.
        /// </summary>
        internal const int ID_FILE_OPEN = 57601;
        internal const int ID_FILE_SAVE = 32772;
        internal const int ID_FILE_SAVE_AS = 32773;
        internal const int ID_FILE_SAVE_ALL = 32775;
        internal const int ID_FILE_CLOSE = 32774;
        internal const int ID_FILE_CLOSE_ALL = 32781;
        internal const int ID_FILE_PRINT = 57607;
        internal const int ID_FILE_PRINT_PREVIEW = 57609;
        internal const int ID_FILE_PRINT_SETUP = 57606;
        internal const int ID_FILE_EXIT = 57665;

        /// <summary>
        /// The document type identifier is itself executed as a frame command, so it must be a
        /// command id the main window understands.
        /// </summary>
        public virtual void CreateNew(int documentTypeId)
        {
            IXFMainWindow3 window = GetMainWindow();
            if (null != window)
            {
                window.ExecuteCommand(documentTypeId);
            }
        }// CreateNew()

        public virtual bool CanCreateNew(int documentTypeId)
        {
            return CanExecute(documentTypeId);
        }// CanCreateNew

        public virtual void Open()
        {
            IXFMainWindow3 window = GetMainWindow();
            if (null != window)
            {
                window.ExecuteCommand(ID_FILE_OPEN);
            }
        }// Open()

        public virtual bool CanOpen()
        {
            return CanExecute(ID_FILE_OPEN);
        }// CanOpen()

        public virtual void Save()
        {
            IXFMainWindow3 window = GetMainWindow();
            if (null != window)
            {
                window.ExecuteCommand(ID_FILE_SAVE);
            }
        }// Save()

        public virtual bool CanSave()
        {
            return CanExecute(ID_FILE_SAVE);
        }// CanSave()

        public virtual void SaveAs()
        {
            IXFMainWindow3 window = GetMainWindow();
            if (null != window)
            {
                window.ExecuteCommand(ID_FILE_SAVE_AS);
            }
        }// SaveAs()

        public virtual bool CanSaveAs()
        {
            return CanExecute(ID_FILE_SAVE_AS);
        }// CanSaveAs()

        public virtual void SaveAll()
        {
            IXFMainWindow3 window = GetMainWindow();
            if (null != window)
            {
                window.ExecuteCommand(ID_FILE_SAVE_ALL);
            }
        }// SaveAll()

        public virtual bool CanSaveAll()
        {
            return CanExecute(ID_FILE_SAVE_ALL);
        }// CanSaveAll()

        public virtual void Close()
        {
            IXFMainWindow3 window = GetMainWindow();
            if (null != window)
            {
                window.ExecuteCommand(ID_FILE_CLOSE);
            }
        }// Close()

        public virtual bool CanClose()
        {
            return CanExecute(ID_FILE_CLOSE);
        }// CanClose()

        public virtual void CloseAll()
        {
            IXFMainWindow3 window = GetMainWindow();
            if (null != window)
            {
                window.ExecuteCommand(ID_FILE_CLOSE_ALL);
            }
        }// CloseAll()

        public virtual bool CanCloseAll()
        {
            return CanExecute(ID_FILE_CLOSE_ALL);
        }// CanCloseAll()

        public virtual void Print()
        {
            IXFMainWindow3 window = GetMainWindow();
            if (null != window)
            {
                window.ExecuteCommand(ID_FILE_PRINT);
            }
        }// Print()

        public virtual bool CanPrint()
        {
            return CanExecute(ID_FILE_PRINT);
        }// CanPrint()

        public virtual void PrintPreview()
        {
            IXFMainWindow3 window = GetMainWindow();
            if (null != window)
            {
                window.ExecuteCommand(ID_FILE_PRINT_PREVIEW);
            }
        }// PrintPreview()

        public virtual bool CanPrintPreview()
        {
            return CanExecute(ID_FILE_PRINT_PREVIEW);
        }// CanPrintPreview()

        public virtual void PrintSetup()
        {
            IXFMainWindow3 window = GetMainWindow();
            if (null != window)
            {
                window.ExecuteCommand(ID_FILE_PRINT_SETUP);
            }
        }// PrintSetup()

        public virtual bool CanPrintSetup()
        {
            return CanExecute(ID_FILE_PRINT_SETUP);
        }// CanPrintSetup()

        /// <summary>
        /// Unlike the other commands this calls the host without checking Frame.IsConnected.
        /// </summary>
        public virtual void OpenRecentFile(int index)
        {
            Frame.Host.OpenRecentFile(index);
        }// OpenRecentFile()

        public virtual bool CanOpenRecentFile(int index)
        {
            // Also skips the connection check; a non-zero host result means the entry can be
            // opened.
            bool result = (Frame.Host.CanOpenRecentFile(index) != 0);
            return result;
        }// CanOpenRecentFile()

        public virtual string[] RecentFiles
        {
            get
            {
                string[] recentFiles = null;
                if (Frame.IsConnected)
                {
                    // The host list is accepted only if it is a string array; any other shape, or
                    // no connection, yields an empty array, never null.
                    recentFiles = Frame.Host.RecentFileList as string[];
                }
                if (null == recentFiles)
                {
                    recentFiles = new string[0];
                }
                return recentFiles;
            }// get

        }// RecentFiles

        public virtual int MaximalNumberOfRecentFiles
        {
            get
            {
                // Reads as 0 when not connected; the setter is silently ignored in that state.
                int maximalNumberOfRecentFiles = 0;
                if (Frame.IsConnected)
                {
                    maximalNumberOfRecentFiles = Frame.Host.MaximalRecentFileListLength;
                }
                return maximalNumberOfRecentFiles;
            }// get

            set
            {
                if (Frame.IsConnected)
                {
                    Frame.Host.MaximalRecentFileListLength = value;
                }
            }// set

        }// MaximalNumberOfRecentFiles

        public virtual event EventHandler<EventArgs> RecentFilesChanged;

        protected virtual void raise_RecentFilesChanged(Object sender, EventArgs e)
        {
            EventHandler<EventArgs> handler = RecentFilesChanged;
            if (handler != null)
                handler(sender, e);
        }
        /// <summary>
        /// Executes the File>Exit command.
        /// </summary>
        public virtual void Exit()
        {
            IXFMainWindow3 window = GetMainWindow();
            if (null != window)
            {
                window.ExecuteCommand(ID_FILE_EXIT);
            }
        }// Exit()

        /// <summary>
        /// Checks whether the File>Exit command can be executed.
        /// </summary>
        public virtual bool CanExit()
        {
            return CanExecute(ID_FILE_EXIT);
        }// CanExit()

        /// <summary>
        /// Called when the platform has changed the list of most recently used files.
        /// </summary>
        internal void OnRecentFilesChanged()
        {
            // Raised with this object as sender and EventArgs.Empty, since the change carries no
            // details.
            raise_RecentFilesChanged(this, EventArgs.Empty);
        }// OnRecentFilesChanged()

        /// <summary>
        /// Gets a reference to the platform's main window if available.
        /// </summary>
        /// <returns>
        /// Main window or <c>null</c>.
        /// </returns>
        private IXFMainWindow3 GetMainWindow()
        {
            IXFMainWindow3 result = null;
            if (Frame.IsConnected)
            {
                // Both casts are direct, so a host that is not an _Application or a window without
                // IXFMainWindow3 throws InvalidCastException rather than yielding null.
                result = (IXFMainWindow3)((_Application)Frame.Host).MainWindow;
            }
            return result;
        }// GetMainWindow()

        /// <summary>
        /// Executes a platform command.
        /// </summary>
        /// <param name="iCmd">The identifier of the command to execute.</param>
        private void Execute(int iCmd)
        {
            IXFMainWindow3 window = GetMainWindow();
            if (null != window)
            {
                window.ExecuteCommand(iCmd);
            }
        }// Execute()

        /// <summary>
        /// Checks whether a platform command can be executed.
        /// </summary>
        /// <param name="iCmd">The identifier of the command to execute.</param>
        private bool CanExecute(int iCmd)
        {
            // Reports false whenever the frame is not connected, so every Can* method is false
            // before connection and after disconnect.
            bool result = false;
            IXFMainWindow3 window = GetMainWindow();
            if (null != window)
            {
                // The platform answers with an integer; any non-zero value means the command is
                // available.
                result = (window.CanExecuteCommand(iCmd) != 0);
            }
            return result;
        }// CanExecute()

    }// class DocumentCommands

    /// <summary>
    /// Implementation of the <see cref="IMenuExpander"/> and <see cref="IMenuItems"/> interfaces.
    /// </summary>
    [ComVisible(false)]
    internal class MenuExpander : IMenuExpander, IMenuItems
    {
        public MenuExpander(int commandId)
        {
            m_commandId = commandId;
            m_items = new List<IContextMenuItem>();
        }// constructor

        /// <summary>
        /// Gets the identifier of this menu expander.
        /// </summary>
        public int CommandID
        {
            get { return m_commandId; }
        }// CommandID

        /// <summary>
        /// The expander menu is about to open.
        /// </summary>
        public virtual event EventHandler<CreateMenuItemsEventArgs> Opening;

        protected virtual void raise_Opening(Object sender, CreateMenuItemsEventArgs e)
        {
            EventHandler<CreateMenuItemsEventArgs> handler = Opening;
            if (handler != null)
                handler(sender, e);
        }
        #region IMenuItems members

        /// <summary>
        /// Adds a menu item that invokes the execution of the specified command.
        /// </summary>
        /// <param name="command">The command to execute.</param>
        /// <param name="beginGroup">
        /// Indicates whether the added menu item begins a group. 
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="command"/> is a null reference.
        /// </exception>
        public void AddCommand(IFrameCommand command, bool beginGroup)
        {
            // The exception carries no parameter name.
            if (null == command)
                throw new ArgumentNullException();
            m_items.Add(new MenuButton(command, null, beginGroup));
        }// AddCommand()

        /// <summary>
        /// Adds a menu item that invokes the execution of the specified command.
        /// </summary>
        /// <param name="command">The command to execute.</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="command"/> is a null reference.
        /// </exception>
        public void AddCommand(IFrameCommand command)
        {
            this.AddCommand(command, false);
        }// AddCommand()

        /// <summary>
        /// Adds a user-defined menu item to this menu.
        /// </summary>
        public IMenuButton AddButton()
        { return this.AddButton(0); }

        /// <summary>
        /// Adds a user-defined menu item to this menu. Uses 
        /// <paramref name="commandId"/> as new command identifier
        /// of this menu item. This identfier must have a negative
        /// value and must not be unique within this commandbar.
        /// </summary>
        public IMenuButton AddButton(int commandId)
        {
            // No check on commandId is made here; AddButton() passes 0.
            MenuButton button = new MenuButton(commandId, null);
            m_items.Add(button);
            return button;
        }// AddButton()

        /// <summary>
        /// Adds a menu item that is a submenu.
        /// </summary>
        /// <param name="caption">The caption of the submenu.</param>
        /// <param name="beginGroup">
        /// Indicates whether the submenu begins a group. 
        /// </param>
        /// <returns>
        /// The menu items of the submenu.
        /// </returns>
        public IMenuItems AddSubmenu(string caption, bool beginGroup)
        {
            SubMenu submenu = new SubMenu(caption, null, beginGroup);
            m_items.Add(submenu);
            return submenu;
        }// AddSubmenu()

        /// <summary>
        /// Adds a menu item that is a submenu.
        /// </summary>
        /// <param name="caption">The caption of the submenu.</param>
        /// <returns>
        /// The menu items of the submenu.
        /// </returns>
        public IMenuItems AddSubmenu(string caption)
        {
            return this.AddSubmenu(caption, false);
        }// AddSubmenu()

        #endregion IMenuItems members

        /// <summary>
        /// Handler for the OnOpening event.
        /// </summary>
        /// <param name="expanderButton">The toolbar button to which this menu expander belongs.</param>
        internal void OnOpening(IXFToolbarButton expanderButton)
        {
            // The item list is rebuilt on every opening: handlers of Opening repopulate it through
            // the IMenuItems methods on this same object.
            m_items.Clear();

            CreateMenuItemsEventArgs args = new CreateMenuItemsEventArgs(this);
            raise_Opening(this, args);

            // Items are inserted as temporary controls directly after the expander button, in the
            // order they were added; for example with the button at index 4 the items go to 5, 6,
            // 7.
            IXFToolbarControls controls = expanderButton.Parent.Controls;
            int index = expanderButton.Index + 1;

            foreach (IContextMenuItem item in m_items)
            {
                item.InsertTemporaryItem(controls, expanderButton, index++);
            }
        }// OnOpening()

        /// <summary>
        /// Returns the <see cref="FrameCommandBinding"/> associated with a specified command id.
        /// </summary>
        /// <param name="commandId">The identifier of a command.</param>
        /// <returns>
        /// Returns <see cref="FrameCommandBinding"/> or <c>null</c>.
        /// </returns>
        internal FrameCommandBinding TryGetBinding(int commandId)
        {
            // Returns the first binding any item reports for the id, so with duplicate ids the
            // earliest added item wins; only items from the latest opening are searched.
            FrameCommandBinding binding = null;
            foreach (IContextMenuItem item in m_items)
            {
                binding = item.TryGetBinding(commandId);
                if (null != binding)
                    break;
            }
            return binding;
        }// TryGetBinding()

        private int m_commandId;
        private List<IContextMenuItem> m_items;

    }// class MenuExpander

    /// <summary>
    /// Represents a single view set and the context through which it has been accessed.
    /// </summary>
    /// <remarks>
    /// Represents an <see cref="IViewSet"/> and is used by the <see cref="ViewSets"/> implementation.
    /// </remarks>
    [ComVisible(false)]
    internal class ViewSet : IViewSet
    {
        public virtual Guid ViewSetID
        {
            // Every member below goes through GetViewSet and so throws InvalidOperationException
            // once the facade is detached; only IsDeleted stays usable.
            get { return GetViewSet().Id; }// get
        }

        public virtual bool IsActive
        {
            get { return GetViewSet().Active; }// get
        }

        public virtual void Activate()
        {
            GetViewSet().Activate();
        }// Activate()

        public virtual bool IsEnabled
        {
            get { return GetViewSet().IsEnabled; }// get
            set { GetViewSet().IsEnabled = value; }// set
        }

        public virtual bool IsConcealed
        {
            get { return GetViewSet().IsConcealed; }// get
            set { GetViewSet().IsConcealed = value; }// set
        }

        public virtual bool IsDeleted
        {
            // True once Detach has run, whether from a platform delete, a prune on Set, or a
            // disconnect.
            get { return (null == m_viewSet); }// get
        }

        /// <summary>
        /// Initializes a instance of the <see cref="ViewSet"/> class.
        /// </summary>
        internal ViewSet(IXFViewSet viewSet)
        {
            m_viewSet = viewSet;
        }// constructor

        /// <summary>
        /// Detaches this facade from the platform's <see cref="IXFViewSet"/>.
        /// </summary>
        internal void Detach()
        {
            m_viewSet = null;
        }// Detach()

        /// <summary>
        /// Checks whether this facade provides functionality to the specified view set.
        /// </summary>
        /// <param name="viewSet">The platform's view set, left side of the operator traditionally called "is a".</param>
        /// <returns>
        /// Returns <c>true</c> if this facade similar <paramref name="viewSet"/>, otherwise <c>false</c>.
        /// </returns>
        internal bool IsFacadeOf(IXFViewSet viewSet)
        {
            // A null argument never matches, so a detached facade, whose reference is null, is not
            // reported as the facade of a null view set.
            return (null != viewSet) && object.ReferenceEquals(viewSet, m_viewSet);
        }// IsFacadeOf()

        /// <summary>
        /// Gets a reference to the platform's view set object represented by this facade.
        /// </summary>
        /// <returns>
        /// Reference to a an instance of the platform's <see cref="IXFViewSet"/>.
        /// </returns>
        /// <exception cref="InvalidOperationException">
        /// The referenced platform view set has been already deleted.
        /// </exception>
        private IXFViewSet GetViewSet()
        {
            // Copied to a local so a concurrent Detach cannot null the field between the check and
            // the return.
            IXFViewSet viewSet = m_viewSet;
            if (null == viewSet)
                throw new InvalidOperationException("View set is deleted.");
            return viewSet;
        }// GetViewSet()

        /// <summary>
        /// Carries the view set to match so a list search can test facades by reference identity;
        /// null facades never match.
        /// </summary>
        internal struct IsFacadePredicate
        {
            public IsFacadePredicate(IXFViewSet viewSet)
            {
                m_viewSet = viewSet;
            }// constructor

            public bool IsMatch(ViewSet facade)
            {
                return facade != null && facade.IsFacadeOf(m_viewSet);
            }// IsMatch()
            private IXFViewSet m_viewSet;

        }// struct IsFacadePredicate

        private IXFViewSet m_viewSet; // Reference to the platform's view set object.

    }// class ViewSet

    /// <summary>
    /// Implementation of the <see cref="IViewSets"/> interface.
    /// </summary>
    [ComVisible(false)]
    internal partial class ViewSets : IViewSets
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ViewSets"/> class.
        /// </summary>
        internal ViewSets()
        {
            // Cache of facades handed out, so the same platform view set keeps mapping to one
            // facade object until it is deleted or pruned.
            m_facades = new List<ViewSet>();
        }// constructor

        #region IViewSets members

        /// <summary>
        /// Returns an enumerator that iterates through a collection.
        /// </summary>
        /// <returns>
        /// An enumerator that can be used to iterate through the collection.
        /// </returns>
        public virtual IEnumerator<IViewSet> GetEnumerator()
        {
            return GetViewSets().GetEnumerator();
        }// GetEnumerator()

        /// <summary>
        /// Gets the number of view sets in the collection.
        /// </summary>
        public virtual int Count
        {
            get
            {
                // Counts the platform's entries directly, including any null items that
                // enumeration would skip, so Count can exceed the number enumerated.
                return Frame.ViewSets.Count;
            }// get
        }

        /// <summary>
        /// Gets the view set with the specified index.
        /// </summary>
        /// <param name="index">
        /// Zero-based index of the view set.
        /// </param>
        /// <returns>
        /// View set interface.
        /// </returns>
        /// <exception cref="IndexOutOfRangeException">
        /// Index out of range exception is thrown if <paramref name="index"/>
        /// outside valid indexes.
        /// </exception>
        public virtual IViewSet this[int index]
        {
            get
            {
                IXFViewSets viewSets = Frame.ViewSets;
                int count = viewSets.Count;
                // Bounds are checked against the live platform count; for example with 3 view sets
                // only indices 0 to 2 are accepted, anything else throws.
                if (0 <= index && count > index)
                    return GetFacade(viewSets.Item(index));
                else
                    throw new IndexOutOfRangeException();
            }// get
        }

        /// <summary>
        /// Gets the active view set of this component.
        /// </summary>
        public virtual IViewSet ActiveViewSet
        {
            get { return GetFacade(Frame.ViewSets.ActiveViewSet); }// get
        }

        /// <summary>
        /// Gets the view set matching the given identifier.
        /// </summary>
        /// <param name="guid">The view set identifier.</param>
        /// <returns>
        /// The view set matching.
        /// </returns>
        /// <exception cref="IndexOutOfRangeException">
        /// <paramref name="guid"/> did not match any existing view sets.
        /// </exception>
        public virtual IViewSet GetViewSet(Guid guid)
        {
            IViewSet result = null;
            if (!TryGetViewSet(guid, ref result))
                throw new IndexOutOfRangeException();
            return result;
        }// GetViewSet()

        /// <summary>
        /// Gets the view set matching the given identifier.
        /// </summary>
        /// <param name="guid">The view set identifier.</param>
        /// <param name="rViewSet">
        /// Reference to the resulting view set, if this methods return 
        /// <c>true</c>, otherwise displays this reference undefined value
        /// and must no be accessed.
        /// </param>
        /// <returns>
        /// If a view set with this identifier exists, <c>true</c> 
        /// is returned and <paramref name="rViewSet"/> refers to the
        /// view set. Else <c>false</c> is returned and the reference
        /// <paramref name="rViewSet"/> holds an undefined value and must
        /// no be accessed.
        /// </returns>
        public virtual bool TryGetViewSet(Guid guid, ref IViewSet rViewSet)
        {
            // Cleared first so a false return always leaves rViewSet null.
            rViewSet = null;

            IXFViewSets viewSets = Frame.ViewSets;
            // Linear scan by Id; the first platform view set with a matching Guid wins if several
            // share one.
            int last = viewSets.Count;
            for (int index = 0; index < last; ++index)
            {
                IXFViewSet view = viewSets.Item(index);
                if ((null != view) && (guid == view.Id))
                {
                    rViewSet = GetFacade(view);
                    return true;
                }
            }
            return false;
        }// TryGetViewSet()

        /// <summary>
        /// The active viewset state has changed.
        /// </summary>
        public virtual event EventHandler<ActiveViewSetChangedEventArgs> ActiveViewSetStateChange;

        protected virtual void raise_ActiveViewSetStateChange(Object sender, ActiveViewSetChangedEventArgs e)
        {
            EventHandler<ActiveViewSetChangedEventArgs> handler = ActiveViewSetStateChange;
            if (handler != null)
                handler(sender, e);
        }
        #endregion IViewSets members

        /// <summary>
        /// Disconnects this component from the platform.
        /// </summary>
        /// <remarks>
        /// Called during application shutdown.
        /// </remarks>
        internal void Disconnect()
        {
            // Detaching every cached facade makes any IViewSet that add-ins still hold throw
            // InvalidOperationException on use instead of calling into the disconnected platform.
            foreach (ViewSet facade in m_facades)
            { facade.Detach(); }
            m_facades.Clear();
        }// Disconnect()


        /// <summary>
        /// State handler for the frame platform's view sets.
        /// </summary>
        /// <param name="viewSet">
        /// The changed platform view set or <c>null</c>.
        /// </param>
        /// <param name="change">
        /// The view set state change code
        /// </param>
        internal void ViewSetStateChange(IXFViewSet viewSet, EXFViewSetStateChange change)
        {
            // Starts at zero so an unmapped change code is passed on as the zero reason rather
            // than failing.
            ViewSetStateChangeReason reason = 0;
            switch (change)
            {
                case EXFViewSetStateChange.XFViewSetState_ActiveStateChanged:
                    reason = ViewSetStateChangeReason.ViewSetState_ActiveStateChanged;
                    break;
                case EXFViewSetStateChange.XFViewSetState_ConcealmentStateChanged:
                    reason = ViewSetStateChangeReason.ViewSetState_ConcealmentStateChanged;
                    break;
                case EXFViewSetStateChange.XFViewSetState_EnabledStateChanged:
                    reason = ViewSetStateChangeReason.ViewSetState_EnabledStateChanged;
                    break;
                case EXFViewSetStateChange.XFViewSetState_Delete:
                    reason = ViewSetStateChangeReason.ViewSetState_Delete;
                    break;
                case EXFViewSetStateChange.XFViewSetState_Set:
                    reason = ViewSetStateChangeReason.ViewSetState_Set;
                    break;
            }
            // GetFacade is called with whatever viewSet the platform passed, which may be null per
            // the parameter doc; handlers then receive that facade. Listeners are notified before
            // a deleted facade is detached, so during the event a handler can still read the
            // deleted view set's properties through it.
            ViewSet facade = GetFacade(viewSet);
            raise_ActiveViewSetStateChange(this,
                new ActiveViewSetChangedEventArgs(facade, reason));

            // Detach happens after the event so handlers see a live facade; afterwards any
            // property access on that facade throws InvalidOperationException and IsDeleted
            // reports true.
            if (EXFViewSetStateChange.XFViewSetState_Delete == change)
            {
                facade.Detach();
                m_facades.Remove(facade);
            }
            else if (EXFViewSetStateChange.XFViewSetState_Set == change)
            {
                // A Set change prunes the facade cache: every cached facade whose platform view
                // set is no longer in Frame.ViewSets is detached and dropped, so stale facades do
                // not linger.
                IXFViewSets viewSets = Frame.ViewSets;
                int viewSetsCount = viewSets.Count;
                // Iterates backwards so RemoveAt does not shift the indices still to be visited.
                for (int index = m_facades.Count - 1; index >= 0; --index)
                {
                    facade = m_facades[index];
                    // Facades already detached elsewhere are only removed from the list; Detach is
                    // not repeated.
                    if (facade.IsDeleted)
                    {
                        m_facades.RemoveAt(index);
                        continue;
                    }
                    bool foundViewSet = false;
                    // Matching is by reference identity via IsFacadeOf, so a platform object with
                    // the same Id but a different instance does not count as found.
                    for (int setIndex = 0; setIndex < viewSetsCount; ++setIndex)
                    {
                        if (facade.IsFacadeOf(viewSets.Item(setIndex)))
                        {
                            foundViewSet = true;
                            break;
                        }
                    }
                    if (!foundViewSet)
                    {
                        facade.Detach();
                        m_facades.RemoveAt(index);
                    }
                }
            }
        }// ViewSetStateChange()

        /// <summary>
        /// Non-generic enumeration uses the same snapshot as the generic one.
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetViewSets().GetEnumerator();
        }// GetEnumerator()

        /// <summary>
        /// Gets a list of all view set objects currently available in the platform.
        /// </summary>
        /// <returns>
        /// List of <see cref="IViewSet"/> instances.
        /// </returns>
        private List<IViewSet> GetViewSets()
        {
            // Builds a snapshot list, so enumerating it is unaffected by view sets added or
            // removed during iteration; null entries from the platform are skipped, so the result
            // can be shorter than Count.
            List<IViewSet> viewSets = new List<IViewSet>();
            IXFViewSets platformViewSets = Frame.ViewSets;
            int count = platformViewSets.Count;
            for (int index = 0; index < count; ++index)
            {
                IXFViewSet viewSet = platformViewSets.Item(index);
                if (null != viewSet)
                { viewSets.Add(GetFacade(viewSet)); }
            }
            return viewSets;
        }// GetViewSets()

        /// <summary>
        /// Returns the one facade of a platform view set, creating and caching it on first use; a
        /// null view set gets a detached facade that is not cached.
        /// </summary>
        private ViewSet GetFacade(IXFViewSet viewSet)
        {
            ViewSet facade = m_facades.Find(new ViewSet.IsFacadePredicate(viewSet).IsMatch);
            if (null == facade)
            {
                facade = new ViewSet(viewSet);
                if (null != viewSet)
                    m_facades.Add(facade);
            }
            return facade;
        }// GetFacade()

        private List<ViewSet> m_facades;

    }// class ViewSets
}
