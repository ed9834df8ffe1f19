/*
 * Bridges managed code and native MFC-style windows, documents and frames, using native routines
 * declared with extern and a set of small static helpers the native side calls back into. Managed
 * objects such as sites, message filters, placements, settings, document types and keyboard
 * managers are kept in eight-byte native slots through GCHandle helpers. A slot is filled by its
 * Alloc helper with a handle to null, then given its object by Set, read by Get, and finally
 * released by Free, which also zeroes it. The remaining helpers answer runtime-class and
 * message-map queries, forward destroy and system-command handling to the native base handlers
 * after the managed side has had its say, and translate window-state, docking and close requests
 * into calls on the managed site objects.
 */
using torneTec.Common.FrameComponent;
using torneTec.Common.Keyboard;
using torneTec.XDeskFrame.Component;
using torneTec.XDeskFrameLib2;
using Microsoft.VisualC.MFC;
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;

#nullable disable
internal partial class Module1
{
    /// <summary>
    /// FixedAddressValueType pins this static value-type field at one address for its whole
    /// lifetime, so a pointer to it that native code takes stays valid while the runtime moves
    /// managed objects.
    /// </summary>
    [FixedAddressValueType]
    internal static a.ModuleStateBlock PrimaryModuleState;

    /// <summary>
    /// Second block of the same type, also pinned, so native code can hold pointers to both blocks
    /// at once.
    /// </summary>
    [FixedAddressValueType]
    internal static a.ModuleStateBlock SecondaryModuleState;

    /// <summary>
    /// Record fields follow the same primary/secondary pairing as the blocks above and carry the
    /// same fixed-address guarantee.
    /// </summary>
    [FixedAddressValueType]
    internal static a.ModuleStateRecord PrimaryRecord;

    [FixedAddressValueType]
    internal static a.ModuleStateRecord SecondaryRecord;

    /// <summary>
    /// DecodePointer reverses EncodePointer within the same process, so a value stored encoded must
    /// go through it before it is used as an address; decoding a pointer that was never encoded
    /// gives a different, unusable value.
    /// </summary>
    [DllImport("KERNEL32.dll", EntryPoint = "DecodePointer")]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [SuppressUnmanagedCodeSecurity]
    [SecurityCritical]
    public static extern unsafe void* DecodePointer(void* _Ptr);

    /// <summary>
    /// Encoded results are only meaningful to DecodePointer in this process; they must not be
    /// dereferenced or called directly.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    [ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
    [SecurityCritical]
    [DllImport("KERNEL32.dll", EntryPoint = "EncodePointer")]
    public static extern unsafe void* EncodePointer(void* _Ptr);

    /// <summary>
    /// Takes the same block type that EnterMaintainState returns, so the pointer from that call is
    /// what gets handed back here.
    /// </summary>
    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void ReleaseMaintainState(AFX_MAINTAIN_STATE2* p0);

    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe AFX_MODULE_STATE* AfxGetAppModuleState();

    /// <summary>
    /// The second argument takes a module state such as the one AfxGetAppModuleState or
    /// AfxGetModuleState returns; the first is storage the caller provides.
    /// </summary>
    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe AFX_MAINTAIN_STATE2* EnterMaintainState(AFX_MAINTAIN_STATE2* p0, AFX_MODULE_STATE* p1);

    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void delete(void* p0);

    /// <summary>
    /// Returns raw, unconstructed storage of the given byte count; the @ prefix lets the C# keyword
    /// serve as the method name. CreateDocumentFrame uses it to get room for a frame before
    /// constructing one in place.
    /// </summary>
    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void* @new(ulong p0);

    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe CWnd* WndFromHandle(HWND__* p0);

    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe char* SysAllocString(char* p0);

    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int ClientToScreen(HWND__* p0, tagPOINT* p1);

    /// <summary>
    /// No DllImport here: MethodImpl with Unmanaged binds the call directly, and PreserveSig keeps
    /// the native signature unchanged. The size argument must match the size the storage was
    /// allocated with.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal static extern unsafe void DeleteSized(void* p0, ulong p1);

    /// <summary>
    /// Sized overload of delete, bound the same way as DeleteSized.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void delete(void* p0, ulong p1);

    /// <summary>
    /// Creates a hosted control from a creation-info block; ConstructControlCreationInfo fills that
    /// block in place first.
    /// </summary>
    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int CreateControl(
      CWnd* p0,
      CControlCreationInfo* p1,
      uint p2,
      tagPOINT* p3,
      tagSIZE* p4,
      CWnd* p5,
      uint p6);

    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void AfxmEnsureManagedInitialization();

    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int CopyRect(tagRECT* p0, tagRECT* p1);

    /// <summary>
    /// Constructs the creation-info block in caller-supplied storage and returns the same pointer,
    /// the construct-in-place shape used by the other Construct routines here.
    /// </summary>
    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe CControlCreationInfo* ConstructControlCreationInfo(CControlCreationInfo* p0);

    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int RedrawWindow(
      HWND__* p0,
      tagRECT* p1,
      HRGN__* p2,
      uint p3);

    /// <summary>
    /// The 64-bit wParam and lParam widths match the widths the message handlers in this class
    /// receive, such as GetDockingState and the workbook-tab handlers.
    /// </summary>
    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe long SendMessageW(
      HWND__* p0,
      uint p1,
      ulong p2,
      long p3);

    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int EnableWindow(HWND__* p0, int p1);

    /// <summary>
    /// Constructs a window object in storage the caller owns; DestructWnd is its counterpart and
    /// does not free that storage.
    /// </summary>
    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe CWnd* ConstructWnd(CWnd* p0);

    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int OnCreateWnd(CWnd* p0, tagCREATESTRUCTW* p1);

    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int PreTranslateWndMessage(CWnd* p0, tagMSG* p1);

    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe HWND__* GetWindow(HWND__* p0, uint p1);

    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe CFrameWnd* GetParentFrame(CWnd* p0);

    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int FilterWndMessage(CWnd* p0, tagMSG* p1);

    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int GetClientRect(HWND__* p0, tagRECT* p1);

    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void OnSetFocusWnd(CWnd* p0, CWnd* p1);

    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe HWND__* SetFocus(HWND__* p0);

    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int IsWindow(HWND__* p0);

    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void OnDestroyWnd(CWnd* p0);

    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe long DefaultWnd(CWnd* p0);

    /// <summary>
    /// CreateWnd and CreateWndEx below differ in that the Ex form takes an extra leading style
    /// value and an opaque creation parameter instead of a create-context block.
    /// </summary>
    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int CreateWnd(
      CWnd* p0,
      char* p1,
      char* p2,
      uint p3,
      tagRECT* p4,
      CWnd* p5,
      uint p6,
      CCreateContext* p7);

    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void AfxThrowInvalidArgException();

    /// <summary>
    /// Runs the window destructor in place; ReleaseEventsWindow calls it for hosted WinForms
    /// controls.
    /// </summary>
    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void DestructWnd(CWnd* p0);

    /// <summary>
    /// GetWndClass supplies the runtime class that GetBackstageRuntimeClass and
    /// GetPeekControlRuntimeClass return.
    /// </summary>
    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe CRuntimeClass* GetWndClass();

    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int CreateWndEx(
      CWnd* p0,
      uint p1,
      char* p2,
      char* p3,
      uint p4,
      tagRECT* p5,
      CWnd* p6,
      uint p7,
      void* p8);

    /// <summary>
    /// The ComString routines work on native string objects: Construct builds one (empty, as a
    /// copy, or from a character pointer), Assign and Append replace or extend its text,
    /// GetComStringBuffer exposes its characters, and Destruct ends its lifetime in place.
    /// </summary>
    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    [return: MarshalAs(UnmanagedType.U1)]
    internal static extern unsafe bool IsComStringEmpty(ATL.ComStringHandle* p0);

    /// <summary>
    /// Copy overload: the first argument is the storage being constructed and the second is the
    /// existing string being copied.
    /// </summary>
    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe ATL.ComStringPointer* ConstructComString(ATL.ComStringPointer* p0, ATL.ComStringPointer* p1);

    /// <summary>
    /// Overload that builds the string from a null-terminated wide character buffer.
    /// </summary>
    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe ATL.ComStringPointer* ConstructComString(ATL.ComStringPointer* p0, char* p1);

    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe char* GetComStringBuffer(ATL.ComStringHandle* p0);

    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe ATL.ComStringPointer* AssignComString(ATL.ComStringPointer* p0, char* p1);

    /// <summary>
    /// Works on the handle form of a string rather than the pointer form that Destruct takes; the
    /// two must not be swapped.
    /// </summary>
    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void ReleaseComString(ATL.ComStringHandle* p0);

    /// <summary>
    /// CopyIcon returns a new icon handle that the holder must later pass to DestroyIcon.
    /// </summary>
    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe HICON__* CopyIcon(HICON__* p0);

    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int DestroyIcon(HICON__* p0);

    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void DestructComString(ATL.ComStringPointer* p0);

    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe ATL.ComStringPointer* ConstructComString(ATL.ComStringPointer* p0);

    /// <summary>
    /// Appends an item to a raw menu handle, such as one from CreatePopupMenu or GetSystemMenu.
    /// </summary>
    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int AppendMenuW(
      HMENU__* p0,
      uint p1,
      ulong p2,
      char* p3);

    /// <summary>
    /// DetachMenu returns the raw handle and unbinds it from the wrapper, and AttachMenu binds a
    /// raw handle to a wrapper, so a handle is owned by one wrapper at a time.
    /// </summary>
    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe HMENU__* DetachMenu(CMenu* p0);

    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int AttachMenu(CMenu* p0, HMENU__* p1);

    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe HMENU__* CreatePopupMenu();

    /// <summary>
    /// Unlike DetachMenu, this destroys the menu that the wrapper holds.
    /// </summary>
    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int DestroyMenu(CMenu* p0);

    /// <summary>
    /// Case-insensitive comparison of two null-terminated wide strings; zero means equal.
    /// </summary>
    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int _wcsicmp(char* p0, char* p1);

    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe AFX_MODULE_STATE* AfxGetModuleState();

    /// <summary>
    /// Loads text into a native string object by numeric id and returns nonzero on success.
    /// </summary>
    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int LoadComString(ATL.ComStringPointer* p0, uint p1);

    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void ScreenToClientRect(CWnd* p0, tagRECT* p1);

    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int GetWindowRect(HWND__* p0, tagRECT* p1);

    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe HWND__* GetParent(HWND__* p0);

    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe CFrameWnd* GetTopLevelFrame(CWnd* p0);

    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe ATL.ComStringPointer* AppendComString(ATL.ComStringPointer* p0, char* p1);

    /// <summary>
    /// Returns the object only if its runtime class matches the given class, otherwise null.
    /// </summary>
    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe CObject* AfxDynamicDownCast(
      CRuntimeClass* p0,
      CObject* p1);

    /// <summary>
    /// Opens a document through a multi-document template; the two trailing integers are passed
    /// through unchanged.
    /// </summary>
    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe CDocument* OpenDocumentFile(
      CMultiDocTemplate* p0,
      char* p1,
      int p2,
      int p3);

    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void DestructDocTemplate(CMultiDocTemplate* p0);

    /// <summary>
    /// Constructs a multi-document template in place from a resource id and three runtime classes,
    /// for example those from GetDocumentClass, GetMdiChildClass and GetViewClass.
    /// </summary>
    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe CMultiDocTemplate* ConstructDocTemplate(
      CMultiDocTemplate* p0,
      uint p1,
      CRuntimeClass* p2,
      CRuntimeClass* p3,
      CRuntimeClass* p4);

    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void DeleteException(CException* p0);

    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe CRuntimeClass* GetDocTemplateClass();

    /// <summary>
    /// Raises a document event on the native document object, for the event kinds its enum defines.
    /// </summary>
    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void RaiseDocumentEvent(CDocument* p0, CDocument.DocumentEvent p1);

    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void OnCloseDocumentBase(CDocument* p0);

    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int IsWindowVisible(HWND__* p0);

    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void SetDocumentTitle(CDocument* p0, char* p1);

    /// <summary>
    /// DestructDocument and ConstructDocument form the in-place lifetime pair for native document
    /// objects.
    /// </summary>
    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void DestructDocument(CDocument* p0);

    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe CDocument* ConstructDocument(CDocument* p0);

    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe CRuntimeClass* GetDocumentClass();

    /// <summary>
    /// The __Cxx routines below register, filter, size and detect rethrow of native exception
    /// objects as they cross into managed code; they are meant for the exception-handling
    /// machinery, not for direct calls.
    /// </summary>
    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void __CxxUnregisterExceptionObject(void* p0, int p1);

    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern int __CxxQueryExceptionSize();

    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int __CxxDetectRethrow(void* p0);

    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int __CxxRegisterExceptionObject(
      void* p0,
      void* p1);

    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int __CxxExceptionFilter(
      void* p0,
      void* p1,
      int p2,
      void* p3);

    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int OnNcActivateMdiChild(CMDIChildWnd* p0, int p1);

    /// <summary>
    /// OnSysCommandBase is the native default system-command handling that HandleSystemCommand
    /// falls through to.
    /// </summary>
    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void OnSysCommandBase(
      CFrameWnd* p0,
      uint p1,
      long p2);

    /// <summary>
    /// The Base routines for MDI children run the native default behaviour for activation, sizing
    /// and title updates.
    /// </summary>
    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void OnMdiActivateBase(
      CMDIChildWnd* p0,
      int p1,
      CWnd* p2,
      CWnd* p3);

    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void OnSizeBase(
      CMDIChildWnd* p0,
      uint p1,
      int p2,
      int p3);

    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int EnableMenuItem(
      HMENU__* p0,
      uint p1,
      uint p2);

    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe CMenu* MenuFromHandle(HMENU__* p0);

    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe HMENU__* GetSystemMenu(HWND__* p0, int p1);

    /// <summary>
    /// Default create handling for an MDI child window; a nonzero or zero result follows the native
    /// create convention.
    /// </summary>
    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int OnCreateMdiChild(
      CMDIChildWnd* p0,
      tagCREATESTRUCTW* p1);

    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void OnUpdateFrameTitleBase(CMDIChildWnd* p0, int p1);

    /// <summary>
    /// GetWndPlacement and SetWndPlacement read and apply the full placement record of a window.
    /// </summary>
    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int GetWndPlacement(
      CWnd* p0,
      tagWINDOWPLACEMENT* p1);

    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int SetWndPlacement(
      CWnd* p0,
      tagWINDOWPLACEMENT* p1);

    /// <summary>
    /// The int pointer receives an extra flag from the frame alongside the active child.
    /// </summary>
    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe CMDIChildWnd* GetActiveMdiChild(
      CMDIFrameWnd* p0,
      int* p1);

    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void AfxSetWindowText(HWND__* p0, char* p1);

    /// <summary>
    /// wcscat_s and wcsncpy_s take the destination capacity in characters; their int result is an
    /// error code such as the ones AfxCrtErrorCheck sorts.
    /// </summary>
    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int wcscat_s(char* p0, ulong p1, char* p2);

    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int wcsncpy_s(
      char* p0,
      ulong p1,
      char* p2,
      ulong p3);

    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe uint GetWndStyle(CWnd* p0);

    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe CMDIFrameWnd* GetMdiFrame(CMDIChildWnd* p0);

    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe CView* GetActiveView(CFrameWnd* p0);

    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void OnDestroyFrame(CFrameWnd* p0);

    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe CMDIChildWnd* ConstructMdiChild(CMDIChildWnd* p0);

    /// <summary>
    /// AfxCrtErrorCheck calls this for the one error code it pairs with a memory failure.
    /// </summary>
    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void AfxThrowMemoryException();

    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe CRuntimeClass* GetMdiChildClass();

    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern int _purecall();

    /// <summary>
    /// Returns a short whose sign bit is set while the queried key is down; GetModifierKeyFlags
    /// tests that bit with a less-than-zero comparison.
    /// </summary>
    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern short GetKeyState(int p0);

    /// <summary>
    /// ConstructView and DestructView are the in-place lifetime pair for native views;
    /// OnDestroyView is the default destroy handler that DsCDocumentWnd's OnDestroy ends with.
    /// </summary>
    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe CView* ConstructView(CView* p0);

    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int OnCreateView(CView* p0, tagCREATESTRUCTW* p1);

    /// <summary>
    /// Default command routing for a view; OnCmdMsgTarget below is the same routing at the general
    /// command-target level.
    /// </summary>
    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int OnCmdMsgView(
      CView* p0,
      uint p1,
      int p2,
      void* p3,
      AFX_CMDHANDLERINFO* p4);

    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe CWnd* GetOwnerWnd(CWnd* p0);

    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void OnDestroyView(CView* p0);

    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void DestructView(CView* p0);

    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe CRuntimeClass* GetViewClass();

    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int OnCmdMsgTarget(
      CCmdTarget* p0,
      uint p1,
      int p2,
      void* p3,
      AFX_CMDHANDLERINFO* p4);

    /// <summary>
    /// Converts a color value through an optional palette and writes the result through the third
    /// argument.
    /// </summary>
    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int OleTranslateColor(
      uint p0,
      HPALETTE__* p1,
      uint* p2);

    /// <summary>
    /// The critical-section and ATL module routines are bound directly as unmanaged methods, like
    /// DeleteSized, rather than through DllImport.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal static extern unsafe int InitCriticalSectionEx(_RTL_CRITICAL_SECTION* p0, uint p1, uint p2);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal static extern unsafe ATL.CAtlComModule* ConstructAtlComModule(ATL.CAtlComModule* p0);

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal static extern unsafe void DestructAtlComModule(ATL.CAtlComModule* p0);

    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void free(void* p0);

    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int IsIconic(HWND__* p0);

    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe CWinThread* AfxGetThread();

    /// <summary>
    /// Returns an identifier for the current fiber.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal static extern unsafe void* _getFiberPtrId();

    /// <summary>
    /// _cexit, Sleep and abort are process-level runtime routines; abort does not return.
    /// </summary>
    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void _cexit();

    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void Sleep(uint p0);

    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void abort();

    /// <summary>
    /// Sets up the stack-protection value used by native code in this module.
    /// </summary>
    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal static extern void __security_init_cookie();

    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe int __FrameUnwindFilter(_EXCEPTION_POINTERS* p0);

    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void** __current_exception_context();

    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void terminate();

    [DllImport("", EntryPoint = "", CallingConvention = CallingConvention.Cdecl, SetLastError = true)]
    [MethodImpl(MethodImplOptions.Unmanaged)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern unsafe void** __current_exception();

    /// <summary>
    /// The _Init_thread routines coordinate one-time initialization of function-level statics
    /// across threads: lock and unlock guard the shared state, wait blocks until another thread
    /// finishes, and notify wakes the waiters.
    /// </summary>
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void _Init_thread_wait(uint p0);

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void _Init_thread_notify();

    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    [SuppressUnmanagedCodeSecurity]
    internal static extern void _Init_thread_unlock();

    [SuppressUnmanagedCodeSecurity]
    [MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
    internal static extern void _Init_thread_lock();

    /// <summary>
    /// Returns 0 and does nothing else.
    /// </summary>
    internal static int _AfxInitManaged()
    {
        return 0;
    }

    /// <summary>
    /// Adapts the single-argument delete to the delegate*&lt;void*, void&gt; shape, so
    /// CreateDocumentFrame can pass it as the cleanup callback when a constructor throws.
    /// </summary>
    internal static unsafe void DeleteAllocation(void* p)
    {
        Module1.delete(p);
    }

    /// <summary>
    /// The backstage window reports the generic window runtime class, so runtime-class checks on it
    /// treat it as a plain window.
    /// </summary>
    internal static unsafe CRuntimeClass* GetBackstageRuntimeClass()
    {
        return GetWndClass();
    }

    /// <summary>
    /// The window argument is ignored; every backstage window shares the map from
    /// GetBackstageOwnMessageMap.
    /// </summary>
    internal static unsafe AFX_MSGMAP* GetBackstageMessageMap(DsCBackstageWnd* window)
    {
        return GetBackstageOwnMessageMap();
    }

    /// <summary>
    /// The native int flag becomes a bool: any nonzero bShow, for example 1 or -1, shows the
    /// backstage and 0 hides it. nStatus has no effect on the result.
    /// </summary>
    internal static unsafe void SetBackstageVisibility(
      DsCBackstageWnd* window,
      int bShow,
      uint nStatus)
    {
        bool flag = 0 != bShow;
        ShowBackstage(window, flag);
    }

    /// <summary>
    /// The managed side is released first and the native base destroy handler runs after it, so the
    /// window object is still intact during the release.
    /// </summary>
    internal static unsafe void DestroyBackstage(DsCBackstageWnd* window)
    {
        ReleaseBackstage(window);
        OnDestroyWnd((CWnd*) window);
    }

    /// <summary>
    /// The slot's first eight bytes hold a GCHandle in IntPtr form written by AllocBackstageSite.
    /// The cast throws InvalidCastException if the stored object is not a BackstageWindowSite, and
    /// the result is null while nothing has been set. A slot that has been freed holds zero, and
    /// GCHandle.FromIntPtr throws on zero.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe BackstageWindowSite GetBackstageSite(BackstageSiteHandle* handle)
    {
        IntPtr target = new IntPtr(*(long*) handle);
        GCHandle gcHandle = GCHandle.FromIntPtr(target);
        return (BackstageWindowSite) gcHandle.Target;
    }

    /// <summary>
    /// Replaces the object the existing handle refers to without allocating a new handle, so the
    /// slot value stays the same; the handle keeps the new site reachable until it is replaced or
    /// freed. Returns the slot pointer so calls can be chained.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe BackstageSiteHandle* SetBackstageSite(
      BackstageSiteHandle* handle,
      BackstageWindowSite value)
    {
        IntPtr target = new IntPtr(*(long*) handle);
        GCHandle gcHandle = GCHandle.FromIntPtr(target);
        gcHandle.Target = (object) value;
        return handle;
    }

    /// <summary>
    /// Frees the handle so the site can be collected, then zeroes the slot. A second Free or any
    /// later Get or Set on this slot fails in GCHandle.FromIntPtr instead of reaching a released
    /// handle.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void FreeBackstageSite(BackstageSiteHandle* handle)
    {
        IntPtr target = new IntPtr(*(long*) handle);
        GCHandle gcHandle = GCHandle.FromIntPtr(target);
        gcHandle.Free();
        *(long*) handle = 0L;
    }

    /// <summary>
    /// Must run before any Get, Set or Free on the slot: it allocates a handle whose target is null
    /// and stores its IntPtr form as a 64-bit value in the slot. Calling it again on a filled slot
    /// overwrites the old value without freeing the earlier handle.
    /// </summary>
    [SecuritySafeCritical]
    [DebuggerStepThrough]
    internal static unsafe BackstageSiteHandle* AllocBackstageSite(BackstageSiteHandle* handle)
    {
        GCHandle gcHandle = GCHandle.Alloc((object) null);
        *(long*) handle = (long) GCHandle.ToIntPtr(gcHandle);
        return handle;
    }

    /// <summary>
    /// Returning 1 without drawing tells the native erase path the background is already handled,
    /// so nothing is painted underneath; OnPaintSite below draws nothing either.
    /// </summary>
    internal static unsafe int OnEraseBackgroundLowerLevel(
      CComponentDocWndSite* site,
      CDC* dc)
    {
        return 1;
    }

    internal static unsafe void OnPaintSite(CComponentDocWndSite* site, CDC* dc)
    {
    }

    /// <summary>
    /// Same slot scheme as the backstage site, holding a WinForms message filter;
    /// AllocMessageFilter must have filled the slot first.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe MessageFilterHandle* SetMessageFilter(
      MessageFilterHandle* handle,
      System.Windows.Forms.IMessageFilter value)
    {
        IntPtr target = new IntPtr(*(long*) handle);
        GCHandle gcHandle = GCHandle.FromIntPtr(target);
        gcHandle.Target = (object) value;
        return handle;
    }

    /// <summary>
    /// Zeroing after Free marks the slot empty, so reuse needs a new AllocMessageFilter call.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe void FreeMessageFilter(MessageFilterHandle* handle)
    {
        IntPtr target = new IntPtr(*(long*) handle);
        GCHandle gcHandle = GCHandle.FromIntPtr(target);
        gcHandle.Free();
        *(long*) handle = 0L;
    }

    /// <summary>
    /// Returns null until SetMessageFilter has stored a filter, so callers must handle a null
    /// result.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe System.Windows.Forms.IMessageFilter GetMessageFilter(MessageFilterHandle* handle)
    {
        IntPtr target = new IntPtr(*(long*) handle);
        GCHandle gcHandle = GCHandle.FromIntPtr(target);
        return (System.Windows.Forms.IMessageFilter) gcHandle.Target;
    }

    /// <summary>
    /// Allocates the filter slot's handle with a null target, in the same layout the other Alloc
    /// helpers use.
    /// </summary>
    [DebuggerStepThrough]
    [SecuritySafeCritical]
    internal static unsafe MessageFilterHandle* AllocMessageFilter(MessageFilterHandle* handle)
    {
        GCHandle gcHandle = GCHandle.Alloc((object) null);
        *(long*) handle = (long) GCHandle.ToIntPtr(gcHandle);
        return handle;
    }

    /// <summary>
    /// SerializeObject, AssertObjectValid, DumpObject and ExchangeWindowData take their native
    /// arguments and do nothing with them, so serialization, validity checks, dumps and data
    /// exchange have no effect for these objects.
    /// </summary>
    internal static unsafe void SerializeObject(CObject* obj, CArchive* ar)
    {
    }

    internal static unsafe void AssertObjectValid(CObject* obj)
    {
    }

    internal static unsafe void DumpObject(CObject* obj, CDumpContext* dc)
    {
    }

    internal static unsafe void ExchangeWindowData(CWnd* window, CDataExchange* pDX)
    {
    }

    /// <summary>
    /// Reads the events helper from its slot; this class has no Alloc or Set for this slot type, so
    /// the slot must be filled by other code before this is called.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe CWinFormsEventsHelper GetWinFormsEventsHelper(
      WinFormsEventsHandle* handle)
    {
        IntPtr target = new IntPtr(*(long*) handle);
        GCHandle gcHandle = GCHandle.FromIntPtr(target);
        return (CWinFormsEventsHelper) gcHandle.Target;
    }

    /// <summary>
    /// Same read as GetWinFormsEventsHelper and the same result for the same slot.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe CWinFormsEventsHelper GetWinFormsEventsHelperCopy(
      WinFormsEventsHandle* handle)
    {
        IntPtr target = new IntPtr(*(long*) handle);
        GCHandle gcHandle = GCHandle.FromIntPtr(target);
        return (CWinFormsEventsHelper) gcHandle.Target;
    }

    /// <summary>
    /// Only destroys the native window object in place; the storage itself is not freed here.
    /// </summary>
    internal static unsafe void ReleaseEventsWindow(AxHostWinFormsControl* control)
    {
        DestructWnd((CWnd*) control);
    }

    /// <summary>
    /// Like the backstage window, the peek control reports the generic window runtime class.
    /// </summary>
    internal static unsafe CRuntimeClass* GetPeekControlRuntimeClass()
    {
        return GetWndClass();
    }

    /// <summary>
    /// Every peek control shares one message map; the window argument is not consulted.
    /// </summary>
    internal static unsafe AFX_MSGMAP* GetPeekControlMessageMap(DsCNavigationBarPeekControlWnd* window)
    {
        return GetPeekControlOwnMessageMap();
    }

    /// <summary>
    /// Same order as DestroyBackstage: managed release first, then the native base destroy handler.
    /// </summary>
    internal static unsafe void DestroyNavigationBarPeek(DsCNavigationBarPeekControlWnd* window)
    {
        ReleasePeekControl(window);
        OnDestroyWnd((CWnd*) window);
    }

    /// <summary>
    /// Returns the fixed style value 4 for every peek control, whatever its state.
    /// </summary>
    internal static unsafe uint GetPeekControlStyle(DsCNavigationBarPeekControlWnd* window)
    {
        return 4U;
    }

    /// <summary>
    /// Slot read for the peek control's site; null until SetPeekControlSite has run, and a cast
    /// failure if the slot holds another type.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe NavigationBarPeekControlSite GetPeekControlSite(PeekControlSiteHandle* handle)
    {
        IntPtr target = new IntPtr(*(long*) handle);
        GCHandle gcHandle = GCHandle.FromIntPtr(target);
        return (NavigationBarPeekControlSite) gcHandle.Target;
    }

    /// <summary>
    /// Replaces the peek site behind the existing handle without changing the slot value.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe PeekControlSiteHandle* SetPeekControlSite(
      PeekControlSiteHandle* handle,
      NavigationBarPeekControlSite value)
    {
        IntPtr target = new IntPtr(*(long*) handle);
        GCHandle gcHandle = GCHandle.FromIntPtr(target);
        gcHandle.Target = (object) value;
        return handle;
    }

    /// <summary>
    /// After this the slot is zero; AllocPeekControlSite must run again before the slot is reused.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe void FreePeekControlSite(PeekControlSiteHandle* handle)
    {
        IntPtr target = new IntPtr(*(long*) handle);
        GCHandle gcHandle = GCHandle.FromIntPtr(target);
        gcHandle.Free();
        *(long*) handle = 0L;
    }

    /// <summary>
    /// Prepares an empty peek-site slot; pair each call with one FreePeekControlSite.
    /// </summary>
    [DebuggerStepThrough]
    [SecuritySafeCritical]
    internal static unsafe PeekControlSiteHandle* AllocPeekControlSite(PeekControlSiteHandle* handle)
    {
        GCHandle gcHandle = GCHandle.Alloc((object) null);
        *(long*) handle = (long) GCHandle.ToIntPtr(gcHandle);
        return handle;
    }

    /// <summary>
    /// wParam and lParam are ignored; the message result is whatever GetWorkbookTabInfo returns for
    /// the tab.
    /// </summary>
    internal static unsafe long OnWorkbookTabGetInfo(DsCWorkbookTabInfo* tabInfo, ulong wParam, long lParam)
    {
        return GetWorkbookTabInfo(tabInfo);
    }

    /// <summary>
    /// Like the info handler, this ignores both message parameters and returns
    /// GetWorkbookTabState's value.
    /// </summary>
    internal static unsafe long OnWorkbookTabGetState(DsCWorkbookTabInfo* tabInfo, ulong wParam, long lParam)
    {
        return GetWorkbookTabState(tabInfo);
    }

    /// <summary>
    /// CheckObject and ValidateDocTemplate accept their argument and perform no check.
    /// </summary>
    internal static unsafe void CheckObject(CObject* obj)
    {
    }

    internal static unsafe void ValidateDocTemplate(DsCComponentDocTemplate* template)
    {
    }

    /// <summary>
    /// Applies a requested window state to whichever container hosts the document. The MDI child is
    /// preferred; the control-bar tab is only looked up when there is no child.
    /// </summary>
    internal static void ApplyWindowState(DocumentWindowSite windowSite, WindowState windowState)
    {
        IMdiChildWindowInternal window = windowSite.GetMdiChild();
        IXFControlbarTab xfControlbarTab = (IXFControlbarTab) null;
        // Because the tab is fetched only when the child is null, at most one of the two is
        // non-null, and the tab branches below only run for documents without an MDI child.
        if (null == (object) window)
            xfControlbarTab = windowSite.GetControlbarTab();
        // States other than Docked, Hidden and Floating fall through with no action, as does any
        // state when both the child and the tab are null.
        switch (windowState)
        {
            case WindowState.Docked:
                if (null != (object) xfControlbarTab)
                    xfControlbarTab.Dock();
                else if (null != (object) window)
                    window.Dock();
                break;
            // Hidden maps to Hide on a tab but to AutoHide on an MDI child; for example, a
            // document in an MDI child set to Hidden is auto-hidden, not closed.
            case WindowState.Hidden:
                if (null != (object) xfControlbarTab)
                    xfControlbarTab.Hide();
                else if (null != (object) window)
                    window.AutoHide();
                break;
            case WindowState.Floating:
                if (null != (object) xfControlbarTab)
                    xfControlbarTab.Float();
                else if (null != (object) window)
                    window.Float();
                break;
        }
    }

    /// <summary>
    /// Slot read for a document placement; the cast is to the interface, so any implementing object
    /// can be stored.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe IXFDocumentPlacement GetPlacement(DocumentPlacementHandle* handle)
    {
        IntPtr target = new IntPtr(*(long*) handle);
        GCHandle gcHandle = GCHandle.FromIntPtr(target);
        return (IXFDocumentPlacement) gcHandle.Target;
    }

    /// <summary>
    /// Stores the placement behind the slot's existing handle; AllocPlacement must have run first.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe DocumentPlacementHandle* SetPlacement(
      DocumentPlacementHandle* handle,
      IXFDocumentPlacement value)
    {
        IntPtr target = new IntPtr(*(long*) handle);
        GCHandle gcHandle = GCHandle.FromIntPtr(target);
        gcHandle.Target = (object) value;
        return handle;
    }

    /// <summary>
    /// Frees the placement handle and zeroes the slot; later Get or Set calls on it throw.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void FreePlacement(DocumentPlacementHandle* handle)
    {
        IntPtr target = new IntPtr(*(long*) handle);
        GCHandle gcHandle = GCHandle.FromIntPtr(target);
        gcHandle.Free();
        *(long*) handle = 0L;
    }

    /// <summary>
    /// Creates the placement slot's handle with a null target; GetPlacement returns null until
    /// SetPlacement runs.
    /// </summary>
    [SecuritySafeCritical]
    [DebuggerStepThrough]
    internal static unsafe DocumentPlacementHandle* AllocPlacement(DocumentPlacementHandle* handle)
    {
        GCHandle gcHandle = GCHandle.Alloc((object) null);
        *(long*) handle = (long) GCHandle.ToIntPtr(gcHandle);
        return handle;
    }

    /// <summary>
    /// Reads the document window settings from their slot, null if none were set.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe DocumentWindowSettings GetDocumentSettings(DocumentSettingsHandle* handle)
    {
        IntPtr target = new IntPtr(*(long*) handle);
        GCHandle gcHandle = GCHandle.FromIntPtr(target);
        return (DocumentWindowSettings) gcHandle.Target;
    }

    /// <summary>
    /// Replaces the settings object in place; the slot value written at allocation stays unchanged.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe DocumentSettingsHandle* SetDocumentSettings(
      DocumentSettingsHandle* handle,
      DocumentWindowSettings value)
    {
        IntPtr target = new IntPtr(*(long*) handle);
        GCHandle gcHandle = GCHandle.FromIntPtr(target);
        gcHandle.Target = (object) value;
        return handle;
    }

    /// <summary>
    /// Releases the settings handle and leaves zero in the slot as the empty marker.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void FreeDocumentSettings(DocumentSettingsHandle* handle)
    {
        IntPtr target = new IntPtr(*(long*) handle);
        GCHandle gcHandle = GCHandle.FromIntPtr(target);
        gcHandle.Free();
        *(long*) handle = 0L;
    }

    /// <summary>
    /// Must precede SetDocumentSettings and GetDocumentSettings on the same slot.
    /// </summary>
    [SecuritySafeCritical]
    [DebuggerStepThrough]
    internal static unsafe DocumentSettingsHandle* AllocDocumentSettings(DocumentSettingsHandle* handle)
    {
        GCHandle gcHandle = GCHandle.Alloc((object) null);
        *(long*) handle = (long) GCHandle.ToIntPtr(gcHandle);
        return handle;
    }

    /// <summary>
    /// Reads the document's window site; CanCloseDocument, GetDockingState and HandleSystemCommand
    /// treat a null site as no site attached.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe DocumentWindowSite GetDocumentSite(DocumentSiteHandle* handle)
    {
        IntPtr target = new IntPtr(*(long*) handle);
        GCHandle gcHandle = GCHandle.FromIntPtr(target);
        return (DocumentWindowSite) gcHandle.Target;
    }

    /// <summary>
    /// Points the existing handle at a new site, or at null to detach it while keeping the handle
    /// alive.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe DocumentSiteHandle* SetDocumentSite(
      DocumentSiteHandle* handle,
      DocumentWindowSite value)
    {
        IntPtr target = new IntPtr(*(long*) handle);
        GCHandle gcHandle = GCHandle.FromIntPtr(target);
        gcHandle.Target = (object) value;
        return handle;
    }

    /// <summary>
    /// Frees the site handle; afterwards the slot is zero and must be reallocated before any other
    /// use.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void FreeDocumentSite(DocumentSiteHandle* handle)
    {
        IntPtr target = new IntPtr(*(long*) handle);
        GCHandle gcHandle = GCHandle.FromIntPtr(target);
        gcHandle.Free();
        *(long*) handle = 0L;
    }

    /// <summary>
    /// Allocates the site slot with a null target, matching the null-site case the close and
    /// docking handlers expect.
    /// </summary>
    [SecuritySafeCritical]
    [DebuggerStepThrough]
    internal static unsafe DocumentSiteHandle* AllocDocumentSite(DocumentSiteHandle* handle)
    {
        GCHandle gcHandle = GCHandle.Alloc((object) null);
        *(long*) handle = (long) GCHandle.ToIntPtr(gcHandle);
        return handle;
    }

    /// <summary>
    /// Reads the document type from its slot; this class has a Free but no Alloc or Set for this
    /// slot type.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe DocumentType GetDocumentType(DocumentTypeHandle* handle)
    {
        IntPtr target = new IntPtr(*(long*) handle);
        GCHandle gcHandle = GCHandle.FromIntPtr(target);
        return (DocumentType) gcHandle.Target;
    }

    /// <summary>
    /// Same read as GetDocumentType, giving the same object for the same slot.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe DocumentType GetDocumentTypeCopy(DocumentTypeHandle* handle)
    {
        IntPtr target = new IntPtr(*(long*) handle);
        GCHandle gcHandle = GCHandle.FromIntPtr(target);
        return (DocumentType) gcHandle.Target;
    }

    /// <summary>
    /// Frees the document-type handle and zeroes the slot, in the same way as the other Free
    /// helpers.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void FreeDocumentType(DocumentTypeHandle* handle)
    {
        IntPtr target = new IntPtr(*(long*) handle);
        GCHandle gcHandle = GCHandle.FromIntPtr(target);
        gcHandle.Free();
        *(long*) handle = 0L;
    }

    /// <summary>
    /// Untyped slot read: returns the stored object as object without a cast, so it never throws
    /// InvalidCastException, but still throws on a zeroed slot.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe object GetHandleTarget(ObjectHandle* handle)
    {
        IntPtr target = new IntPtr(*(long*) handle);
        GCHandle gcHandle = GCHandle.FromIntPtr(target);
        return gcHandle.Target;
    }

    /// <summary>
    /// Accepts any object, including null, as the new target.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe ObjectHandle* SetHandleTarget(
      ObjectHandle* handle,
      object value)
    {
        IntPtr target = new IntPtr(*(long*) handle);
        GCHandle gcHandle = GCHandle.FromIntPtr(target);
        gcHandle.Target = value;
        return handle;
    }

    /// <summary>
    /// Generic Free with the same zeroing rule as the typed variants.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe void FreeHandle(ObjectHandle* handle)
    {
        IntPtr target = new IntPtr(*(long*) handle);
        GCHandle gcHandle = GCHandle.FromIntPtr(target);
        gcHandle.Free();
        *(long*) handle = 0L;
    }

    /// <summary>
    /// Generic Alloc; the slot layout matches the typed helpers, since all of them read and write a
    /// single 64-bit value at the slot pointer.
    /// </summary>
    [DebuggerStepThrough]
    [SecuritySafeCritical]
    internal static unsafe ObjectHandle* AllocHandle(ObjectHandle* handle)
    {
        GCHandle gcHandle = GCHandle.Alloc((object) null);
        *(long*) handle = (long) GCHandle.ToIntPtr(gcHandle);
        return handle;
    }

    /// <summary>
    /// Reports the native base document class as the runtime class of component documents.
    /// </summary>
    internal static unsafe CRuntimeClass* GetDocumentRuntimeClass()
    {
        return GetDocumentClass();
    }

    /// <summary>
    /// All component documents share the map from GetDocumentOwnMessageMap; the document argument
    /// is ignored.
    /// </summary>
    internal static unsafe AFX_MSGMAP* GetDocumentMessageMap(DsCComponentDocument* document)
    {
        return GetDocumentOwnMessageMap();
    }

    /// <summary>
    /// The title is neither stored nor forwarded; the document is left unchanged.
    /// </summary>
    internal static unsafe void SetTitle(DsCComponentDocument* document, char* lpszTitle)
    {
    }

    /// <summary>
    /// Returns 1 (can close) only when the document has no managed site. With a site it always
    /// returns 0, so the native caller never closes the document itself; if the site allows
    /// closing, the close goes through the site's DocumentClose command instead. For example, a
    /// site whose CanBeClosed is false gets 0 and no command.
    /// </summary>
    internal static unsafe int CanCloseDocument(DsCComponentDocument* document, CFrameWnd* pFrame)
    {
        int num = 1;
        DocumentWindowSite documentWindowSite = GetComponentDocumentSite(document);
        if (null != documentWindowSite)
        {
            num = 0;
            if (documentWindowSite.CanBeClosed())
                documentWindowSite.Execute(documentWindowSite.PredefinedCommands.DocumentClose);
        }
        return num;
    }

    /// <summary>
    /// ResetDocument and the document notification hooks below take the document and do nothing, so
    /// opening, creating, closing, view-list changes, content deletion and idle time have no effect
    /// here.
    /// </summary>
    internal static unsafe void ResetDocument(DsCComponentDocument* document)
    {
    }

    internal static unsafe void OnOpenDocument(CDocument* document)
    {
    }

    internal static unsafe void OnNewDocument(CDocument* document)
    {
    }

    internal static unsafe void OnCloseDocument(CDocument* document)
    {
    }

    internal static unsafe void OnChangedViewList(CDocument* document)
    {
    }

    internal static unsafe void DeleteContents(CDocument* document)
    {
    }

    internal static unsafe void OnIdleDocument(CDocument* document)
    {
    }

    /// <summary>
    /// Allocates 512 bytes of native storage and constructs a DsCDocumentFrame in it, returning the
    /// frame as a CObject pointer.
    /// </summary>
    internal static unsafe CObject* CreateDocumentFrame()
    {
        // Raw storage only; the object does not exist until ConstructDocumentFrame has run on it.
        DsCDocumentFrame* p = (DsCDocumentFrame*) Module1.@new(512UL);
        bool flag = false;
        DsCDocumentFrame* dsCdocumentFrame;
        try
        {
            // If @new returned null, the constructor is skipped and the method returns null.
            if (p != null)
                dsCdocumentFrame = ConstructDocumentFrame(p);
            else
                dsCdocumentFrame = null;
            // Set only after construction finishes; if the constructor throws, the flag stays
            // false.
            flag = true;
        }
        finally
        {
            // When the constructor threw, the storage is handed to the unwind routine with
            // DeleteAllocation, so the memory is freed while the exception keeps propagating; on
            // success the caller owns the frame.
            if (!flag)
                ___CxxCallUnwindDelDtor((delegate*<void*, void>) (&DeleteAllocation), (void*) p);
        }
        return (CObject*) dsCdocumentFrame;
    }

    /// <summary>
    /// Document frames report the native MDI child class as their runtime class.
    /// </summary>
    internal static unsafe CRuntimeClass* GetDocumentFrameRuntimeClass()
    {
        return GetMdiChildClass();
    }

    /// <summary>
    /// Every document frame shares one message map; the frame argument is ignored.
    /// </summary>
    internal static unsafe AFX_MSGMAP* GetDocumentFrameMessageMap(DsCDocumentFrame* frame)
    {
        return GetDocumentFrameOwnMessageMap();
    }

    /// <summary>
    /// Goes straight to the native frame destroy handling with nothing done on the managed side
    /// first.
    /// </summary>
    internal static unsafe void OnDestroyDocumentFrame(CMDIChildWnd* frame)
    {
        OnDestroyFrame((CFrameWnd*) frame);
    }

    /// <summary>
    /// Answers a docking query by wParam: 1 always yields 1, 2 yields the site's docking options (0
    /// if there is no site), and any other value yields 0. lParam is not read.
    /// </summary>
    internal static unsafe long GetDockingState(DsCDocumentFrame* frame, ulong wParam, long lParam)
    {
        long num = 0;
        // Example: wParam 2 on a frame whose site reports options 6 returns 6, and on a frame
        // without a site returns 0.
        if (wParam == 1UL)
        {
            num = 1L;
        }
        else if (wParam == 2UL)
        {
            DocumentWindowSite windowSite = GetDocumentFrameSite(frame);
            if (null != windowSite)
                num = windowSite.GetDockingOptions();
        }
        return num;
    }

    /// <summary>
    /// Passes every system command to the native default handling except command 61536, which is
    /// dropped when the frame's site exists and reports it cannot be closed.
    /// </summary>
    internal static unsafe void HandleSystemCommand(DsCDocumentFrame* frame, uint nID, long lParam)
    {
        // With no site, or a site whose CanBeClosed is true, command 61536 goes to
        // OnSysCommandBase like any other.
        if (61536U == nID)
        {
            DocumentWindowSite documentWindowSite = GetDocumentFrameSite(frame);
            if (null != documentWindowSite && !documentWindowSite.CanBeClosed())
                return;
        }
        Module1.OnSysCommandBase((CFrameWnd*) frame, nID, lParam);
    }

    /// <summary>
    /// Always reports 0 for every frame.
    /// </summary>
    internal static unsafe int IsWindowCommandHandled(CMDIChildWnd* frame)
    {
        return 0;
    }

    /// <summary>
    /// Sorts a native error code: 0 and 80 return unchanged, 12 goes to the native memory-exception
    /// routine, and 22, 34 or any other code reach the invalid-argument routine.
    /// </summary>
    internal static int AfxCrtErrorCheck(int error)
    {
        switch (error)
        {
            case 0:
            case 80:
                return error;
            case 12:
                Module1.AfxThrowMemoryException();
                return error;
            case 22:
            case 34:
                break;
            default:
                Module1.AfxThrowInvalidArgException();
                break;
        }
        Module1.AfxThrowInvalidArgException();
        Module1.AfxThrowMemoryException();
        return error;
    }

    /// <summary>
    /// The document window reports the native view class, so it is treated as a view by
    /// runtime-class checks.
    /// </summary>
    internal static unsafe CRuntimeClass* GetDocumentWndRuntimeClass()
    {
        return GetViewClass();
    }

    /// <summary>
    /// Every document window shares the map from GetDocumentWndOwnMessageMap.
    /// </summary>
    internal static unsafe AFX_MSGMAP* GetDocumentWndMessageMap(DsCDocumentWnd* window)
    {
        return GetDocumentWndOwnMessageMap();
    }

    /// <summary>
    /// Managed release first, then the native view destroy handler, the same order as the other
    /// destroy handlers here.
    /// </summary>
    internal static unsafe void OnDestroy(DsCDocumentWnd* window)
    {
        ReleaseDocumentWnd(window);
        OnDestroyView((CView*) window);
    }

    /// <summary>
    /// Returns 1 with no drawing so the host window's background counts as erased; OnPaintHost
    /// below also draws nothing.
    /// </summary>
    internal static unsafe int OnEraseHostBackground(DsCHostWnd* window, CDC* dc)
    {
        return 1;
    }

    internal static unsafe void OnPaintHost(DsCHostWnd* window, CDC* dc)
    {
    }

    /// <summary>
    /// Stores a keyboard manager behind the slot's existing handle; AllocKeyboardManager must have
    /// run on this slot.
    /// </summary>
    [DebuggerStepThrough]
    [SecurityCritical]
    internal static unsafe KeyboardManagerHandle* SetKeyboardManager(
      KeyboardManagerHandle* handle,
      IKeyboardManager value)
    {
        IntPtr target = new IntPtr(*(long*) handle);
        GCHandle gcHandle = GCHandle.FromIntPtr(target);
        gcHandle.Target = (object) value;
        return handle;
    }

    /// <summary>
    /// Frees the keyboard-manager handle and zeroes the slot.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe void FreeKeyboardManager(KeyboardManagerHandle* handle)
    {
        IntPtr target = new IntPtr(*(long*) handle);
        GCHandle gcHandle = GCHandle.FromIntPtr(target);
        gcHandle.Free();
        *(long*) handle = 0L;
    }

    /// <summary>
    /// Fills the keyboard-manager slot with a handle to null.
    /// </summary>
    [SecuritySafeCritical]
    [DebuggerStepThrough]
    internal static unsafe KeyboardManagerHandle* AllocKeyboardManager(KeyboardManagerHandle* handle)
    {
        GCHandle gcHandle = GCHandle.Alloc((object) null);
        *(long*) handle = (long) GCHandle.ToIntPtr(gcHandle);
        return handle;
    }

    /// <summary>
    /// Builds a bit mask from three key states: key 16 down adds 4, key 17 down adds 8, key 18 down
    /// adds 16. Example: with keys 16 and 18 held the result is 4 | 16 = 20; with none held it is
    /// 0.
    /// </summary>
    internal static int GetModifierKeyFlags()
    {
        return (Module1.GetKeyState(16) < (short) 0 ? 4 : 0) | (Module1.GetKeyState(17) < (short) 0 ? 8 : 0) | (Module1.GetKeyState(18) < (short) 0 ? 16 : 0);
    }

    /// <summary>
    /// Returns the stored keyboard manager, or null if none has been set.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe IKeyboardManager GetKeyboardManager(KeyboardManagerHandle* handle)
    {
        IntPtr target = new IntPtr(*(long*) handle);
        GCHandle gcHandle = GCHandle.FromIntPtr(target);
        return (IKeyboardManager) gcHandle.Target;
    }

    /// <summary>
    /// Tool windows share one message map regardless of the window passed in.
    /// </summary>
    internal static unsafe AFX_MSGMAP* GetToolWndMessageMap(DsCToolWnd* window)
    {
        return GetToolWndOwnMessageMap();
    }

    /// <summary>
    /// Releases the managed tool window first, then runs the native base window destroy handler.
    /// </summary>
    internal static unsafe void OnDestroy(DsCToolWnd* window)
    {
        ReleaseToolWnd(window);
        OnDestroyWnd((CWnd*) window);
    }

    /// <summary>
    /// Reads the tool window's site from its slot; null if none was set, and an exception if the
    /// slot was freed.
    /// </summary>
    [SecuritySafeCritical]
    internal static unsafe ToolWindowSite GetToolWindowSite(ToolWindowSiteHandle* handle)
    {
        IntPtr target = new IntPtr(*(long*) handle);
        GCHandle gcHandle = GCHandle.FromIntPtr(target);
        return (ToolWindowSite) gcHandle.Target;
    }

    /// <summary>
    /// Replaces the tool site behind the existing handle; the slot value is unchanged.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe ToolWindowSiteHandle* SetToolWindowSite(
      ToolWindowSiteHandle* handle,
      ToolWindowSite value)
    {
        IntPtr target = new IntPtr(*(long*) handle);
        GCHandle gcHandle = GCHandle.FromIntPtr(target);
        gcHandle.Target = (object) value;
        return handle;
    }

    /// <summary>
    /// Frees the tool-site handle and marks the slot empty with zero.
    /// </summary>
    [SecurityCritical]
    [DebuggerStepThrough]
    internal static unsafe void FreeToolWindowSite(ToolWindowSiteHandle* handle)
    {
        IntPtr target = new IntPtr(*(long*) handle);
        GCHandle gcHandle = GCHandle.FromIntPtr(target);
        gcHandle.Free();
        *(long*) handle = 0L;
    }

    /// <summary>
    /// Allocates the tool-site slot; each Alloc needs exactly one matching FreeToolWindowSite.
    /// </summary>
    [DebuggerStepThrough]
    [SecuritySafeCritical]
    internal static unsafe ToolWindowSiteHandle* AllocToolWindowSite(ToolWindowSiteHandle* handle)
    {
        GCHandle gcHandle = GCHandle.Alloc((object) null);
        *(long*) handle = (long) GCHandle.ToIntPtr(gcHandle);
        return handle;
    }

    /// <summary>
    /// Computes the same 4, 8 and 16 mask from keys 16, 17 and 18 as GetModifierKeyFlags and gives
    /// the same value at the same moment.
    /// </summary>
    internal static int GetModifierKeyFlagsCopy()
    {
        return (Module1.GetKeyState(16) < (short) 0 ? 4 : 0) | (Module1.GetKeyState(17) < (short) 0 ? 8 : 0) | (Module1.GetKeyState(18) < (short) 0 ? 16 : 0);
    }
}
