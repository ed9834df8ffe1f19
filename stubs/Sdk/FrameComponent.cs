// Stand-in for the maker's SDK types (torneTec.Common.FrameComponent): the interfaces a plug-in component and the
// kernel share, with the members the kernel implements or calls, and the small classes (command bindings, event
// data, document window settings) written from their callers.
namespace torneTec.Common.FrameComponent
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Drawing;

    /// <summary>A plug-in component; the kernel hands it its site.</summary>
    public interface IFrameComponent
    {
        string Name { get; }
        void SetSite(IFrameComponentSite site);
    }

    /// <summary>What a component sees of the kernel: lifecycle events, commands, user interface elements.</summary>
    public interface IFrameComponentSite : Impl.ICreateUserInterface
    {
        event EventHandler<EventArgs> ConnectToOtherComponents;
        event EventHandler<CreateUserInterfaceEventArgs> CreateUserInterface;
        event EventHandler<EventArgs> FinalizeInitialization;
        event EventHandler<EventArgs> StartupCompleted;
        event EventHandler<ShutdownEventArgs> ShutdownRequest;
        event EventHandler<ShutdownEventArgs> StartShutdown;
        event EventHandler<StoppedShutdownEventArgs> StoppedShutdown;
        event EventHandler<EventArgs> RemoveNonPersistentUserInterface;
        event EventHandler<EventArgs> RemoveUserInterface;
        event EventHandler<EventArgs> RemoveComponentConnections;
        event EventHandler<EventArgs> Disconnect;
        string Name { get; }
        IApplication Application { get; }
        FrameCommandBindings Commands { get; set; }
        IPredefinedFrameCommands PredefinedCommands { get; }
        IFrameCommand GetCommand(int commandId);
        IKeyboardContext CreateKeyboardContext(string name);
        void ShowControls(int[] commandIds);
        void HideControls(int[] commandIds);
    }

    public interface IApplication
    {
        string Name { get; }
        string Version { get; }
        bool IsVisible { get; }
        IViewSets ViewSets { get; }
        IStatusBar StatusBar { get; }
        IRibbon Ribbon { get; }
        IApplicationVariables Variables { get; }
        IntPtr MainWindowHandle { get; }
        IDocumentCommands DocumentCommands { get; }
        IApplicationCommands ApplicationCommands { get; }
        void SetIcon(int iconId, Bitmap bitmap);
        void SetIcon(int iconId, Icon icon);
        event EventHandler<EventArgs> IsVisibleChanged;
        event EventHandler<EventArgs> ClosingMultipleDocuments;
        event EventHandler<EventArgs> ClosedMultipleDocuments;
    }

    public interface ICustomUI
    {
        void AddExtensionsFile(string path);
    }

    public interface IApplicationVariables
    {
        void SetValue(string name, string value);
        string GetValue(string name);
        bool TryGetValue(string name, out string value);
    }

    public interface IDocumentCommands
    {
        void CreateNew(int documentTypeId);
        bool CanCreateNew(int documentTypeId);
        void Open();
        bool CanOpen();
        void Save();
        bool CanSave();
        void SaveAs();
        bool CanSaveAs();
        void SaveAll();
        bool CanSaveAll();
        void Close();
        bool CanClose();
        void CloseAll();
        bool CanCloseAll();
        void Print();
        bool CanPrint();
        void PrintPreview();
        bool CanPrintPreview();
        void PrintSetup();
        bool CanPrintSetup();
        void OpenRecentFile(int index);
        bool CanOpenRecentFile(int index);
        string[] RecentFiles { get; }
        int MaximalNumberOfRecentFiles { get; set; }
        event EventHandler<EventArgs> RecentFilesChanged;
    }

    public interface IApplicationCommands
    {
        void Exit();
        bool CanExit();
    }

    public interface IRibbon
    {
        bool Exists { get; }
        int SelectedTabID { get; set; }
        void ShowTabs(int[] tabIds);
        void HideTabs(int[] tabIds);
        void ShowGroups(int[] groupIds);
        void HideGroups(int[] groupIds);
        void ActivateBackstageTab(int tabId);
        event EventHandler<RibbonTabEventArgs> TabSelected;
    }

    public interface IStatusBar
    {
        string Text { get; set; }
        IStatusBarPane GetPane(string name);
        bool TryGetPane(string name, out IStatusBarPane pane);
    }

    public interface IStatusBarPane
    {
    }

    public interface IViewSet
    {
        Guid ViewSetID { get; }
        bool IsActive { get; }
        void Activate();
        bool IsEnabled { get; set; }
        bool IsConcealed { get; set; }
        bool IsDeleted { get; }
    }

    public interface IViewSets : IEnumerable<IViewSet>
    {
        int Count { get; }
        IViewSet this[int index] { get; }
        IViewSet ActiveViewSet { get; }
        IViewSet GetViewSet(Guid guid);
        bool TryGetViewSet(Guid guid, ref IViewSet rViewSet);
        event EventHandler<ActiveViewSetChangedEventArgs> ActiveViewSetStateChange;
    }

    public interface IIconHolder
    {
        Bitmap Bitmap { set; }
        Icon Icon { set; }
    }

    public interface IFrameCommand : IIconHolder
    {
        int CommandID { get; }
        string Caption { get; set; }
        string Description { get; set; }
        string Tooltip { get; set; }
        string Category { get; set; }
        bool Visible { get; set; }
        int HelpID { get; set; }
    }

    public interface IPredefinedFrameCommands
    {
        IFrameCommand EditCut { get; }
        IFrameCommand EditCopy { get; }
        IFrameCommand EditPaste { get; }
        IFrameCommand EditDelete { get; }
        IFrameCommand DocumentSave { get; }
        IFrameCommand DocumentSaveAs { get; }
        IFrameCommand DocumentClose { get; }
        IFrameCommand DocumentPrint { get; }
        IFrameCommand DocumentPrintPreview { get; }
    }

    public interface IKeyboardContext
    {
        IKeyboardContext CreateChild(string contextId);
    }

    public interface IMenuItem
    {
        int CommandID { get; }
        string Caption { get; set; }
        string Description { get; set; }
        string Tooltip { get; set; }
        int HelpID { get; set; }
        int IconID { get; set; }
        Icon Icon { set; }
        Bitmap Bitmap { set; }
        string Category { get; set; }
        bool BeginGroup { get; set; }
        bool Visible { get; set; }
        event EventHandler<UpdateCommandStateEventArgs> UpdateCommandState;
    }

    public interface IMenuButton : IMenuItem
    {
        event EventHandler<EventArgs> Executed;
    }

    public interface IMenuItems
    {
        void AddCommand(IFrameCommand command, bool beginGroup);
        void AddCommand(IFrameCommand command);
        IMenuButton AddButton();
        IMenuButton AddButton(int commandId);
        IMenuItems AddSubmenu(string caption, bool beginGroup);
        IMenuItems AddSubmenu(string caption);
    }

    public interface IMenuExpander : IMenuItems
    {
        int CommandID { get; }
        event EventHandler<CreateMenuItemsEventArgs> Opening;
    }

    public interface IEditBox : IMenuItem
    {
        string EditText { get; set; }
        string EditHint { get; set; }
        int Width { get; set; }
        bool IsValid { get; }
        event EventHandler<EventArgs> LostFocus;
    }

    public interface IComboBox : IMenuItem
    {
        int ItemCount { get; }
        int SelectedIndex { get; set; }
        object SelectedItem { get; }
        void ClearItems();
        void RemoveItem(object item);
        void RemoveItemAt(int index);
        void InsertItem(object item, int index);
        void AddItem(object item);
        object GetItemAt(int index);
        bool HasEditBox { get; set; }
        string EditText { get; set; }
        string EditHint { get; set; }
        bool AutoComplete { get; set; }
        int Width { get; set; }
        int DropDownWidth { get; set; }
        int DropDownItemCount { get; set; }
        bool IsValid { get; }
        event EventHandler<EventArgs> DropDown;
        event EventHandler<EventArgs> SelectedIndexChanged;
        event EventHandler<EventArgs> LostFocus;
    }

    public interface IContextMenu
    {
        event EventHandler<ContextMenuOpeningEventArgs> Opening;
        IMenuItems Items { get; }
        object Window { get; }
        void ClearItems();
        void Show(IntPtr windowHandle, int xPos, int yPos);
        void Show(int windowHandle, int xPos, int yPos);
        void Show();
    }

    public interface IWorkbookTab
    {
        event EventHandler<EventArgs> MenuOpening;
        string Caption { get; set; }
        string Tooltip { get; set; }
        Bitmap Bitmap { set; }
        Icon Icon { set; }
        IMenuItems MenuItems { get; }
        void ClearMenuItems();
    }

    public interface IDocumentType : IIconHolder
    {
        string UnsavedDocumentTitle { get; set; }
        string FileFilter { get; set; }
        string[] FileExtensions { get; set; }
        IFrameCommand NewCommand { get; }
        bool CanBeCreated { get; set; }
        bool CanBeOpened { get; set; }
        bool CanBeClosed { get; set; }
        bool CanBeSaved { get; set; }
        bool CanBeSavedAs { get; set; }
        bool CanBePrinted { get; set; }
        Func<string, FileOpenConfidence> TestFileType { set; }
        Type DocumentWindowType { get; set; }
        Func<object> CreateDocumentWindow { set; }
        object NewDocument(DocumentWindowSettings settings);
        object NewDocument();
        object OpenDocument(string fileName);
        string ShowSaveDialog(string initialFileName);
        event EventHandler<OpeningDocumentFileEventArgs> OpeningDocumentFile;
    }

    /// <summary>A window hosted by a site: its command bindings and keyboard context.</summary>
    public interface IWindow
    {
        FrameCommandBindings Commands { get; }
        IKeyboardContext KeyboardContext { get; }
    }

    public interface IDocumentWindow : IWindow
    {
        void SetSite(IDocumentWindowSite site);
    }

    public interface IDocumentWindowSite : IWindowSite
    {
        bool IsModified { get; set; }
    }

    public interface IToolWindow : IWindow
    {
    }

    /// <summary>The members every window site shares (activation, help).</summary>
    public interface IBaseWindowSite
    {
        int HelpID { get; set; }
        bool IsActive { get; }
        event EventHandler<EventArgs> Activated;
        event EventHandler<EventArgs> Deactivating;
        event EventHandler<EventArgs> Destroying;
        event EventHandler<HelpRequestedEventArgs> HelpRequested;
    }

    public interface IWindowSite : IBaseWindowSite
    {
        event EventHandler<EventArgs> IsCoveredChanged;
        string Caption { get; set; }
        Bitmap Bitmap { set; }
        Icon Icon { set; }
        IContextMenu ContextMenu { get; }
        IWorkbookTab WorkbookTab { get; }
        bool CanBeDocked { get; set; }
        bool CanBeAutoHidden { get; set; }
        bool CanBeFloated { get; set; }
        bool CanBeMdiChild { get; set; }
        bool IsCovered { get; }
        Func<object> GetAutomationContent { set; }
        Func<int, bool> HandleCommand { set; }
        Func<UpdateCommandStateEventArgs, bool> UpdateCommandState { set; }
        IFrameCommand GetCommand(int commandId);
        IKeyboardContext CreateKeyboardContext(string name);
        IPredefinedFrameCommands PredefinedCommands { get; }
        void ShowControls(int[] commandIds);
        void HideControls(int[] commandIds);
    }

    public interface IToolWindowSite : IWindowSite
    {
        bool CanBeClosed { get; set; }
        bool IsVisible { get; }
        bool IsClosed { get; set; }
        bool IsConcealed { get; set; }
        event EventHandler<EventArgs> IsClosedChanged;
    }

    public interface IBackstageWindowSite : IBaseWindowSite
    {
        void Activate();
        void CloseBackstage();
        event EventHandler<UpdateCommandStateEventArgs> UpdateButtonState;
    }

    /// <summary>A backstage window that takes its site; the kernel hands it over when it creates the window.</summary>
    public interface IBackstageWindow
    {
        void SetSite(IBackstageWindowSite site);
    }

    public interface INavigationBarPeekControlSite : IBaseWindowSite
    {
        Guid ViewSetId { get; }
        void ClosePopup();
    }

    /// <summary>
    /// Ties handlers to one command id. The kernel calls <see cref="OnExecuted"/> and
    /// <see cref="OnUpdateCommandState"/> when the host routes a command or a state query to it.
    /// </summary>
    public class FrameCommandBinding
    {
        public FrameCommandBinding(int commandId)
        {
            m_commandId = commandId;
        }

        public int CommandID => m_commandId;

        public event EventHandler<EventArgs> Executed;

        public event EventHandler<UpdateCommandStateEventArgs> UpdateCommandState;

        public void OnExecuted(object sender)
        {
            Executed?.Invoke(sender, EventArgs.Empty);
        }

        public void OnUpdateCommandState(object sender, UpdateCommandStateEventArgs e)
        {
            UpdateCommandState?.Invoke(sender, e);
        }

        private readonly int m_commandId;
    }

    /// <summary>The bindings a component or window registers; looked up by command id.</summary>
    public class FrameCommandBindings : Collection<FrameCommandBinding>
    {
        /// <summary>Returns the first binding with the command id, or null.</summary>
        public FrameCommandBinding TryGetBinding(int commandId)
        {
            foreach (FrameCommandBinding binding in this)
            {
                if (binding.CommandID == commandId)
                {
                    return binding;
                }
            }
            return null;
        }
    }

    /// <summary>A state query for one command; the command starts disabled and unchecked.</summary>
    public class UpdateCommandStateEventArgs : EventArgs
    {
        public UpdateCommandStateEventArgs(int commandId)
        {
            m_commandId = commandId;
        }

        public int CommandID => m_commandId;

        public bool IsEnabled { get; set; }

        public bool IsChecked { get; set; }

        private readonly int m_commandId;
    }

    /// <summary>Handed to CreateUserInterface handlers; creates user interface elements through the kernel.</summary>
    public class CreateUserInterfaceEventArgs : EventArgs
    {
        public CreateUserInterfaceEventArgs(Impl.ICreateUserInterface site)
        {
            m_site = site;
        }

        public IDocumentType CreateDocumentType(int documentTypeId) => m_site.CreateDocumentType(documentTypeId);

        public IMenuExpander CreateMenuExpander(int commandId) => m_site.CreateMenuExpander(commandId);

        public IEditBox CreateEditBox(int commandId) => m_site.CreateEditBox(commandId);

        public IComboBox CreateComboBox(int commandId) => m_site.CreateComboBox(commandId);

        public void AddRibbonBackstageWindow(int tabId, Func<int, object> createControl) => m_site.AddRibbonBackstageWindow(tabId, createControl);

        private readonly Impl.ICreateUserInterface m_site;
    }

    /// <summary>A shutdown vote; a handler sets Cancel to refuse.</summary>
    public class ShutdownEventArgs : CancelEventArgs
    {
    }

    public class StoppedShutdownEventArgs : EventArgs
    {
        public StoppedShutdownEventArgs(StoppedShutdownReason reason)
        {
            m_reason = reason;
        }

        public StoppedShutdownReason Reason => m_reason;

        private readonly StoppedShutdownReason m_reason;
    }

    /// <summary>Raised before a context menu opens; a handler sets Cancel to keep it closed.</summary>
    public class ContextMenuOpeningEventArgs : CancelEventArgs
    {
    }

    /// <summary>Raised when a menu expander opens; handlers add the items.</summary>
    public class CreateMenuItemsEventArgs : EventArgs
    {
        public CreateMenuItemsEventArgs(IMenuItems menuItems)
        {
            m_menuItems = menuItems;
        }

        public IMenuItems MenuItems => m_menuItems;

        private readonly IMenuItems m_menuItems;
    }

    /// <summary>Raised before a document file is opened; handlers may fill in the window settings.</summary>
    public class OpeningDocumentFileEventArgs : EventArgs
    {
        public OpeningDocumentFileEventArgs(string fileName, DocumentWindowSettings settings)
        {
            m_fileName = fileName;
            m_settings = settings;
        }

        public string FileName => m_fileName;

        public DocumentWindowSettings Settings => m_settings;

        private readonly string m_fileName;
        private readonly DocumentWindowSettings m_settings;
    }

    public class RibbonTabEventArgs : EventArgs
    {
        public RibbonTabEventArgs(int tabId)
        {
            m_tabId = tabId;
        }

        public int TabID => m_tabId;

        private readonly int m_tabId;
    }

    public class ActiveViewSetChangedEventArgs : EventArgs
    {
        public ActiveViewSetChangedEventArgs(IViewSet viewSet, ViewSetStateChangeReason reason)
        {
            m_viewSet = viewSet;
            m_reason = reason;
        }

        public IViewSet ViewSet => m_viewSet;

        public ViewSetStateChangeReason Reason => m_reason;

        private readonly IViewSet m_viewSet;
        private readonly ViewSetStateChangeReason m_reason;
    }

    /// <summary>A help request; a handler either shows help itself (Handled) or names a help id.</summary>
    public class HelpRequestedEventArgs : EventArgs
    {
        public bool Handled { get; set; }

        public int HelpID { get; set; }
    }

    /// <summary>How a new document window is placed; empty values keep the site's defaults.</summary>
    public class DocumentWindowSettings
    {
        public string DocumentKey { get; set; }

        public string Placement { get; set; }
    }

    public enum FileOpenConfidence
    {
        None,
        Possible,
        Exact,
    }

    public enum StoppedShutdownReason
    {
        Unspecific,
        ComponentCanceledShutdown,
        UserCanceledShutdown,
        AnErrorOccurred,
    }

    public enum ViewSetStateChangeReason
    {
        ViewSetState_ActiveStateChanged,
        ViewSetState_ConcealmentStateChanged,
        ViewSetState_EnabledStateChanged,
        ViewSetState_Delete,
        ViewSetState_Set,
    }
}
