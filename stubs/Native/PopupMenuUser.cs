// Stand-in for the user of Win32 popup menus: the managed side of the hooks of libwin32stub.so
// (stubs/Native/win32stub.c), which tells the next TrackPopupMenu what to pick and reads back the
// last menu it showed.
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Stubs.Native;

/// <summary>
/// Picks from and reads the popup menus shown through TrackPopupMenu.
/// </summary>
public static class PopupMenuUser
{
    private const string Library = "libwin32stub.so";

    [DllImport(Library)]
    private static extern void StubSetPopupMenuChoice(uint id);

    [DllImport(Library)]
    private static extern int StubGetLastPopupMenuCount();

    [DllImport(Library)]
    private static extern int StubGetLastPopupMenuId(int index);

    [DllImport(Library)]
    private static extern int StubGetLastPopupMenuFlags(int index);

    [DllImport(Library)]
    private static extern unsafe int StubGetLastPopupMenuText(int index, char* buffer, int size);

    /// <summary>
    /// The command the user picks in the next popup menu (once); 0 dismisses it. A command the menu
    /// does not hold enabled counts as dismissed.
    /// </summary>
    public static void Choose(int commandId) => StubSetPopupMenuChoice((uint)commandId);

    /// <summary>
    /// The items of the last menu tracked, depth first: a submenu's items follow its popup entry
    /// (MF_POPUP in Flags), whose Id is the number of those entries. Text is null for items without
    /// text (separators).
    /// </summary>
    public static unsafe List<(int Id, int Flags, string Text)> LastMenu
    {
        get
        {
            int count = StubGetLastPopupMenuCount();
            var items = new List<(int Id, int Flags, string Text)>(count);
            for (int i = 0; i < count; i++)
            {
                int length = StubGetLastPopupMenuText(i, null, 0);
                string text = null;
                if (length >= 0)
                {
                    char[] buffer = new char[length + 1];
                    fixed (char* p = buffer)
                        StubGetLastPopupMenuText(i, p, buffer.Length);
                    text = new string(buffer, 0, length);
                }
                items.Add((StubGetLastPopupMenuId(i), StubGetLastPopupMenuFlags(i), text));
            }
            return items;
        }
    }
}
