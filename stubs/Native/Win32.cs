// Stand-in for the Win32/MFC primitives that compiled code names: the opaque handle structs of the
// Windows headers and the MFC CWnd/CMenu wrappers, reduced to the handle field they carry. They are
// used only through pointers; the functions that act on the handles live in libwin32stub.so
// (stubs/Native/win32stub.c).

/// <summary>Opaque window handle target (HWND).</summary>
public struct HWND__ { public int unused; }

/// <summary>Opaque icon handle target (HICON).</summary>
public struct HICON__ { public int unused; }

/// <summary>Opaque bitmap handle target (HBITMAP).</summary>
public struct HBITMAP__ { public int unused; }

/// <summary>Opaque menu handle target (HMENU).</summary>
public struct HMENU__ { public int unused; }

/// <summary>MFC window wrapper: the attached window handle.</summary>
public unsafe struct CWnd { public HWND__* m_hWnd; }

/// <summary>MFC menu wrapper: the attached menu handle.</summary>
public unsafe struct CMenu { public HMENU__* m_hMenu; }
