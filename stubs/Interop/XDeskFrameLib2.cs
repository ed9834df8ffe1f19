// Stand-in for the host's COM interop types (torneTec.XDeskFrameLib2): plain interfaces and enums with the members
// the kernel calls or implements; GUIDs are invented and set only where the kernel reads typeof(X).GUID.
namespace torneTec.XDeskFrameLib2
{
    using System;
    using System.Runtime.InteropServices;

    public enum EXFToolbarControlType { xftbctButton, xftbctPopup, xftbctEdit, xftbctComboBox, xftbctMenuExpander }

    public enum EXFViewSetStateChange { XFViewSetState_Set, XFViewSetState_Delete, XFViewSetState_ActiveStateChanged, XFViewSetState_EnabledStateChanged, XFViewSetState_ConcealmentStateChanged }

    public enum EXFControlbarTabStateChange { EXFControlbarTabStateChangeUnknown, EXFControlbarTabStateChangeHidden, EXFControlbarTabStateChangeClosed }

    public enum EXFCoveredState { EXFCoveredStateUnknown, EXFCoveredStateVisible, EXFCoveredStateCovered }

    [Flags]
    public enum EXFTabDockingOptionFlags { EXFTabDockingOptionNoClose = 0x01, EXFTabDockingOptionNoAutoHide = 0x02, EXFTabDockingOptionNoFloating = 0x04, EXFTabDockingOptionNoMDIChild = 0x08, EXFTabDockingOptionNoDockable = 0x10 }

    public enum ShutdownCanceledReasonConstants { xfscrNone, xfscrComponentCanceled, xfscrUserCanceled, xfscrError }

    public enum WindowStateConstants { }

    public interface IComponentInitialize
    {
        void Connect(object punkOwner, object varReserved);
        string GetResourcePath(object varProduct, object varLocale);
        void ConnectToOtherComponents();
        void InsertGUIElements();
        void StartupCompleted();
    }

    public interface IComponentInitialize2
    {
        void FinalizeInitialization();
    }

    public interface IComponentFinalize
    {
        void ShutDownRequest(ref sbyte pbIsPossible);
        void StartShutdown(ref sbyte pbStopShutdown);
        void RemoveNonPersistentGUIElements();
        void RemoveGUIElements();
        void RemoveComponentConnections();
        void Disconnect();
    }

    public interface IComponentFinalize2
    {
        void ShutdownCanceled(ShutdownCanceledReasonConstants reason);
    }

    /// <summary>Host messages to a component: commands, command state queries, control notifications.</summary>
    [Guid("5B0E6C2A-3F1D-4C8E-9A71-0D2F4E6B8C11")]
    public interface IMessageSink
    {
        void OnCommand(int nID, out int pbHandled);
        void OnUpdateCommandUI(int nID, out int pbEnabled, out int pbChecked, out int pbHandled);
        void OnControlNotify(int nID, int nCode, out int pbHandled);
    }

    [Guid("5B0E6C2A-3F1D-4C8E-9A71-0D2F4E6B8C12")]
    public interface IMessageManager
    {
        void AdviseAll(ref Guid riid, object sink, out uint cookie);
        void Unadvise(uint cookie);
    }

    [Guid("5B0E6C2A-3F1D-4C8E-9A71-0D2F4E6B8C13")]
    public interface IManagedFileType
    {
        void New();
        void Open(string bstrPath, string bstrPassword);
        void Save(string bstrID);
        void Close(string bstrID);
        void SaveAs(string bstrID);
        void Print(string bstrID);
        void PrintPreview(string bstrID);
        void IsModified(string bstrID, out sbyte pbModified);
        void IsAllowedToOpen(string bstrPath, out sbyte pbRet);
        void GetFileTypeFlags(out int plFileTypeFlags);
        void Register(string bstrProduct, string bstrExePath);
        void Unregister(string bstrProduct, string bstrExePath);
    }

    public interface IManagedFileType2 : IManagedFileType
    {
        void SaveDocument(int lDocumentID);
        void CloseDocument(int lDocumentID);
        void SaveDocumentAs(int lDocumentID);
        void PrintDocument(int lDocumentID);
        void PrintPreviewDocument(int lDocumentID);
        int ManagesDocument(int lDocumentID);
        int IsDocumentReadOnly(int lDocumentID);
    }

    [Guid("5B0E6C2A-3F1D-4C8E-9A71-0D2F4E6B8C14")]
    public interface IFileManager
    {
        void AddFileTemplate(ref Guid iid, object fileType, string docString, int flags, ref uint cookie);
        IXFIcon GetIcon(int typeId);
        void SetActiveFileID(uint cookie, int docId);
    }

    public interface IXFIcon
    {
        void SetHbitmap(int hBitmap);
        void SetHicon(int hIcon);
    }

    public interface IXFApplication
    {
        void AddToRecentFileList(string path);
        IXFMainWindow3 MainWindow { get; }
        object RecentFileList { get; }
        int MaximalRecentFileListLength { get; set; }
        int CanOpenRecentFile(int index);
        void OpenRecentFile(int index);
        void GetKeyboardManager(ref Guid riid, out object ppv);
        void GetHelpManager(ref Guid riid, out object ppv);
        void GetFileManager(ref Guid riid, out object ppv);
        [Obsolete("Messages reach a component through its IMessageSink; kept for advising that sink.")]
        void GetMessageManager(ref Guid riid, out object ppv);
    }

    public interface _Application
    {
        _MainWindow MainWindow { get; }
        string Name { get; }
        string Version { get; }
        int Visible { get; }
        _ApplicationVariables Variables { get; }
    }

    [Guid("5B0E6C2A-3F1D-4C8E-9A71-0D2F4E6B8C15")]
    public interface _ApplicationEvents
    {
        void Started();
        void Quitting();
        void ClosingMultipleDocuments();
        void ClosedMultipleDocuments();
        void WindowPosChanged(int windowHandle);
        void RecentFileListChanged();
    }

    public interface _ApplicationVariable
    {
        string Value { get; }
    }

    public interface _ApplicationVariables
    {
        int Find(string name);
        _ApplicationVariable Item(int index);
        void SetVariable(string name, string value);
    }

    public interface _MainWindow
    {
        int Hwnd { get; }
        object Toolbars { get; }
        object Statusbar { get; }
    }

    [Guid("5B0E6C2A-3F1D-4C8E-9A71-0D2F4E6B8C16")]
    public interface _MainWindowEvents
    {
        void StateChanged(WindowStateConstants state);
        void ViewSetActivated(IXFViewSet viewSet);
        void VisibleChanged(bool isVisible);
        void RibbonTabSelected(int tabId);
        void RibbonBackstageLoading();
        void CustomCommandExecuted(object command);
        void CustomMenuOpening(object menu);
        void ViewSetStateChange(IXFViewSet viewSet, EXFViewSetStateChange change);
    }

    public interface IXFMainWindow3
    {
        IXFToolbars Toolbars { get; }
        IXFControlbars Controlbars { get; }
        IXFViewSets ViewSets { get; }
        void ExecuteCommand(int commandId);
        int CanExecuteCommand(int commandId);
        void SetHicon(int iconId, int hIcon);
        void SetHbitmap(int iconId, int hBitmap);
        int AddHicon(int hIcon);
        int AddHbitmap(int hBitmap);
        string[] GetMenuItemGroups(string menuKey);
        void OnActivateView(int hWnd);
    }

    public interface _Statusbar2
    {
        string Text { get; set; }
        _StatusbarPanes2 StatusbarPanes2 { get; }
    }

    public interface _StatusbarPanes2
    {
        int Find(string name);
        _StatusbarPaneBase Item(int index);
    }

    public interface _StatusbarPaneBase
    {
    }

    public interface _StatusbarExtendedTextPane : _StatusbarPaneBase
    {
    }

    public interface _StatusbarExtendedProgressPane : _StatusbarPaneBase
    {
    }

    public interface IXFCommand
    {
        int CommandID { get; }
        string Title { get; set; }
        string Description { get; set; }
        string Tooltip { get; set; }
        string Category { get; set; }
        int Visible { get; set; }
        int HelpId { get; set; }
        IXFIcon Icon { get; }
    }

    public interface IXFToolbars
    {
        IXFCommand GetCommand(int commandId);
        IXFToolbarControls InitialControls { get; }
        object FindControl(EXFToolbarControlType type, int commandId, int reserved);
        void ShowControl(int commandId, int visible);
        int HasRibbon { get; }
        IXFRibbon Ribbon { get; }
        void AddCustomUIExtensionsFile(string path);
        int AttachObserver(IXFToolbarsEvents observer);
        void DetachObserver(int cookie);
        void CloseNavigationBarPeekPopup();
    }

    public interface IXFToolbarsEvents
    {
        void CreateTemporaryItems(IXFToolbarButton dynamicButton);
    }

    public interface IXFToolbar
    {
        IXFToolbarControls Controls { get; }
    }

    public interface IXFToolbarControls
    {
        object CreateControl(int commandId, EXFToolbarControlType type, int index);
        object CreateTemporaryControl(IXFToolbarButton expanderButton, int commandId, EXFToolbarControlType type, int index);
    }

    public interface IXFToolbarControl
    {
        string Title { get; set; }
        string Description { get; set; }
        string Tooltip { get; set; }
        string Category { get; set; }
        int HelpId { get; set; }
        int IconId { get; set; }
        int TempIconId { set; }
        int BeginGroup { get; set; }
        int Visible { get; set; }
    }

    public interface IXFToolbarButton : IXFToolbarControl
    {
        int CommandID { get; }
        int Index { get; }
        IXFToolbar Parent { get; }
        int Dynamic { set; }
        int IsEnabled { set; }
        int IsChecked { set; }
        int IsDefaultItem { set; }
        int ShortcutKey { set; }
        void AdviseEvents(IXFToolbarButtonEvents events);
    }

    public interface IXFToolbarButtonEvents
    {
        void UpdateState(IXFToolbarButton button);
        void Execute(IXFToolbarButton button);
    }

    public interface IXFToolbarPopupButton : IXFToolbarControl
    {
        IXFToolbar ChildToolbar { get; }
        void SetGroupSeparators(int[] separators);
    }

    public interface IXFToolbarEdit : IXFToolbarControl
    {
        string EditText { get; set; }
        string EditHint { get; set; }
        int Width { get; set; }
        int IsValid { get; }
    }

    public interface IXFToolbarComboBox : IXFToolbarControl
    {
        int CurrentSelection { get; set; }
        void ClearItems();
        void DeleteItem(int index);
        void InsertString(string text, int index);
        int HasEditControl { get; set; }
        string EditText { get; set; }
        string EditHint { get; set; }
        int AutoComplete { get; set; }
        int Width { get; set; }
        int DropDownWidth { get; set; }
        int DropDownItemCount { get; set; }
        int IsValid { get; }
    }

    public interface IXFRibbon
    {
        int SelectedTabID { get; set; }
        void ShowTab(int tabId, int visible);
        void ShowGroup(int groupId, int visible);
        void AddBackstageTabWindow(int tabId, object window);
        void ActivateBackstageTabWindow(int tabId);
        void CloseBackstageView();
    }

    public interface IXFControlbars
    {
        int AttachTabIdObserver(int tabId, IXFControlbarTabEvents observer);
        void DetachObserver(int cookie);
        IXFControlbarTab FindTabId(int tabId);
    }

    public interface IXFControlbarTab
    {
        string Title { set; }
        IXFIcon Icon { get; }
        int Visible { get; set; }
        int IsConcealed { get; set; }
        int DockingOptions { set; }
        EXFCoveredState CoveredState { get; }
    }

    public interface IXFControlbarTabEvents
    {
        void TabStateChanged(IXFControlbarTab tab, EXFControlbarTabStateChange state);
    }

    public interface IXFViewSets
    {
        int Count { get; }
        IXFViewSet Item(int index);
        IXFViewSet ActiveViewSet { get; }
    }

    public interface IXFViewSet
    {
        Guid Id { get; }
        bool Active { get; }
        bool IsEnabled { get; set; }
        bool IsConcealed { get; set; }
        void Activate();
    }
}
