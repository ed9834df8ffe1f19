// Stand-in for the maker's SDK types (torneTec.Common.ContextMenuService): the context menu service, its menus,
// menu items, buttons and the menu context, with the members the kernel implements or calls.
namespace torneTec.Common.ContextMenuService
{
    using System;
    using System.Collections;

    public interface IDsContextMenuService
    {
        IDsMenuContext PendingMenuContext { get; }
        IDsContextMenu CreateMenu();
        void ClearPendingMenuContext();
        int AddBitmapHandle(IntPtr bitmapHandle);
        int AddBitmapHandle(int bitmapHandle);
        int AddIconHandle(IntPtr iconHandle);
        int AddIconHandle(int iconHandle);
    }

    public interface IDsContextMenu
    {
        IDsMenuContext Context { get; set; }
        object DefaultItem { get; set; }
        IDsMenuItems Items { get; }
    }

    /// <summary>What the menu is opened for; its key selects the item groups.</summary>
    public interface IDsMenuContext
    {
        string MenuKey { get; }
    }

    public interface IDsMenuItems : IEnumerable
    {
        string Key { get; set; }
        int Count { get; }
        string[] ItemGroups { get; set; }
        object GetItem(int index);
        string GetItemGroup(int index);
        void RemoveItem(int index);
        void Clear();
        IDsMenuButton AddButton(int commandId);
        IDsMenuButton AddButtonToGroup(int commandId, string itemGroup);
        IDsMenuButton InsertButton(int commandId, int index);
        IDsMenuItems AddSubmenu(string caption);
        IDsMenuItems AddSubmenuToGroup(string caption, string itemGroup);
        IDsMenuItems InsertSubmenu(string caption, int index);
        int FindItem(object key);
        void SetGroupSeparator(string itemGroup, bool hasSeparator);
        bool HasGroupSeparator(string itemGroup);
        bool HasSeparator(int index);
        void SetSeparator(int index, bool hasSeparator);
    }

    public interface IDsMenuButton
    {
        string Key { get; set; }
        int CommandId { get; }
        bool IsVisible { get; set; }
        bool IsEnabled { get; set; }
        bool IsChecked { get; set; }
        int HelpId { get; set; }
        int IconId { get; set; }
        int ShortcutKey { get; set; }
        object UserData { get; set; }
        Action<IDsMenuButton, IDsMenuContext> Execute { get; set; }
        Action<IDsMenuButton, IDsMenuContext> UpdateState { get; set; }
    }
}
