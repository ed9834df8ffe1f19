using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using torneTec.Common.ContextMenuService;
using torneTec.Common.FrameComponent;
using torneTec.XDeskFrameLib2;

namespace torneTec.XDeskFrame.Component
{
	/// <summary>
	/// Implements a list of menu items.
	/// </summary>
	internal partial class MenuItems : IContextMenuItem, torneTec.Common.FrameComponent.IMenuItems, torneTec.Common.ContextMenuService.IDsMenuItems, IEnumerable
	{
		List<IContextMenuItem> m_items;
		ItemGroup[] m_itemGroups;
		string m_key;
		torneTec.Common.ContextMenuService.IDsMenuContext m_context;

		/// <summary>
		/// Structure holding information about a menu item group.
		/// </summary>
		struct ItemGroup
		{
			/// <summary>
			/// The group name.
			/// </summary>
			public string m_name;
			/// <summary>
			/// The index of the next item that will be inserted.
			/// </summary>
			public int m_index;

			/// <summary>
			/// A flag value indicating whether a group separator should be added.
			/// </summary>
			public bool m_beginGroup;

			/// <summary>
			/// Initializes a new instance of the ItemGroup struct.
			/// </summary>
			/// <param name="name">The group name.</param>
			public ItemGroup(string name)
			{
				m_name = name;
				m_index = 0;
				m_beginGroup = false;
			}
		}

		/// <summary>
		/// Initializes a new instance of the MenuItems class.
		/// </summary>
		public MenuItems()
		{
			m_items = new List<IContextMenuItem>();
			m_context = null;
			// This assignment builds one unnamed group, so m_itemGroups is never null after
			// construction and the group code can index it without checks.
			ItemGroups = null;
		}

		/// <summary>
		/// Adds a menu button to the menu.
		/// </summary>
		/// <param name="command">The frame command.</param>
		/// <param name="beginGroup">A flag wether to set a separator at the beginning of the item group (row) or not.</param>
		public void AddCommand(IFrameCommand command, [MarshalAs(UnmanagedType.U1)] bool beginGroup)
		{
			if (null == command)
				throw new ArgumentNullException();
			InsertItem(new MenuButton(command, m_context, beginGroup), -1, -1);
		}

		/// <summary>
		/// Adds a menu button to the menu.
		/// </summary>
		/// <param name="command">The frame command.</param>
		public void AddCommand(IFrameCommand command)
		{
			AddCommand(command, false);
		}

		/// <summary>
		/// Creates and adds a new menu button to the menu.
		/// </summary>
		/// <returns>The new button.</returns>
		public IMenuButton AddButton()
		{
			return AddButton(0);
		}

		/// <summary>
		/// Creates and adds a new menu button to the menu.
		/// </summary>
		/// <param name="commandId">The ID of the frame command to be based on.</param>
		/// <returns>The new button.</returns>
		public IMenuButton AddButton(int commandId)
		{
			MenuButton button = new MenuButton(commandId, m_context);
			InsertItem(button, -1, -1);
			return button;
		}

		/// <summary>
		/// Creates and adds a new submenu to the menu.
		/// </summary>
		/// <param name="caption">The caption of the submenu.</param>
		/// <returns>The new submenu.</returns>
		public IMenuItems AddSubmenu(string caption)
		{
			return AddSubmenu(caption, false);
		}

		/// <summary>
		/// Creates and adds a new submenu to the menu.
		/// </summary>
		/// <param name="caption">The caption of the submenu.</param>
		/// <param name="beginGroup">A flag wether to set a separator at the beginning of the item group (row) or not.</param>
		/// <returns>The new submenu.</returns>
		public IMenuItems AddSubmenu(string caption, [MarshalAs(UnmanagedType.U1)] bool beginGroup)
		{
			if (string.IsNullOrEmpty(caption))
				throw new ArgumentException();
			SubMenu subMenu = new SubMenu(caption, m_context, beginGroup);
			InsertItem(subMenu, -1, -1);
			return subMenu;
		}

		/// <summary>
		/// Returns a binding for the given command.
		/// </summary>
		/// <param name="commandId">The ID of the command.</param>
		/// <returns>The binding for the given command or a null reference.</returns>
		public virtual FrameCommandBinding TryGetBinding(int commandId)
		{
			FrameCommandBinding binding = null;
			// The first item in list order that knows the command wins. Nested submenus are
			// searched by their own TryGetBinding.
			foreach (IContextMenuItem item in m_items)
			{
				binding = item.TryGetBinding(commandId);
				if (null != binding)
					break;
			}
			return binding;
		}

		/// <summary>
		/// Inserts a menu item the given position.
		/// </summary>
		/// <param name="item">The item to be inserted.</param>
		/// <param name="itemIndex">The relative position for the new item. Specify -1 to add the item at the end of the list.</param>
		/// <param name="groupIndex">The relative index within the item group. </param>
		void InsertItem(IContextMenuItem item, int itemIndex, int groupIndex)
		{
			//insert the item
			if (0 > itemIndex)
			{
				if (0 > groupIndex)
				{
					int count = m_items.Count;
					if (0 == count)
					{
						groupIndex = 0;
					}
					else
					{
						// Appending with no group given puts the item into the group of the
						// current last item, not into the last group.
						groupIndex = GetGroupIndex(count - 1);
					}
				}
				m_items.Add(item);
			}
			else
			{
				if (0 > groupIndex)
				{
					if (0 == itemIndex)
					{
						groupIndex = 0;
					}
					else
					{
						// Inserting with no group given joins the group of the preceding item. At
						// index 0 it joins group 0.
						groupIndex = GetGroupIndex(itemIndex - 1);
					}
				}
				m_items.Insert(itemIndex, item);
			}

			//adjust the indices of following item groups
			int nextGroupIndex = groupIndex + 1;
			if (nextGroupIndex < m_itemGroups.Length)
			{
				do
				{
					//increment the item index of the next menu item group
					++m_itemGroups[nextGroupIndex].m_index;
					//increment the group index of the submenu group
					++nextGroupIndex;
				} while (nextGroupIndex < m_itemGroups.Length);
			}
		}

		/// <summary>
		/// Inserts the individual items into the menu.
		/// </summary>
		/// <param name="pMenu">The menu to insert the items into.</param>
		/// <returns>True if there was at least one item inserted, false otherwise.</returns>
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual unsafe bool InsertItem(CMenu* pMenu)
		{
			bool anyItemInserted = false;
			// Every item is asked to insert itself, with no early exit. The result is true if any
			// single item was inserted.
			foreach (IContextMenuItem item in m_items)
			{
				if (item.InsertItem(pMenu))
					anyItemInserted = true;
			}
			return anyItemInserted;
		}

		/// <summary>
		/// Inserts the individual items into the OpenTap.
		/// </summary>
		/// <param name="controls">The OpenTap controls to insert into.</param>
		public virtual void InsertItem(IXFToolbarControls controls)
		{
			foreach (IContextMenuItem item in m_items)
				item.InsertItem(controls);
		}

		/// <summary>
		/// Inserts the items into an empty button group for temporary display within a hierarchy of submenus.
		/// </summary>
		/// <param name="controls">The OpenTap controls to insert into.</param>
		/// <param name="expanderButton">The OpenTap button representing the parent submenu.</param>
		/// <param name="index">The index at which to insert the OpenTap buttons.</param>
		public virtual void InsertTemporaryItem(IXFToolbarControls controls, IXFToolbarButton expanderButton, int index)
		{
			//subtemporary submenus don't need to be inserted
		}

		/// <summary>
		/// Sets the context hint for all sub items.
		/// </summary>
		/// <param name="context">The context under which the items will be displayed.</param>
		public void SetContext(IDsMenuContext context)
		{
			m_context = context;
			// The context is stored as well, so items created later get it from their
			// constructors.
			foreach (IContextMenuItem item in m_items)
				item.SetContext(context);
		}

		/// <summary>
		/// Retuns a flag wether there is a separator before the item with the given index.
		/// </summary>
		/// <param name="index">The index of the item.</param>
		/// <returns>True when there is a separator, false otherwise.</returns>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool HasSeparator(int index)
		{
			EnsureValidItemIndex(index);
			return m_items[index].HasSeparator();
		}

		/// <summary>
		/// Retuns a flag wether there is a separator before this item.
		/// </summary>
		/// <returns>True when there is a separator, false otherwise.</returns>
		[return: MarshalAs(UnmanagedType.U1)]
		public virtual bool HasSeparator()
		{
			return false;
		}

		/// <summary>
		/// Sets a separator before the item with the given index.
		/// </summary>
		/// <param name="index">The index of the item.</param>
		/// <param name="hasSeparator">True to add a separator, false to remove a possibly existing separator.</param>
		public void SetSeparator(int index, [MarshalAs(UnmanagedType.U1)] bool hasSeparator)
		{
			EnsureValidItemIndex(index);
			m_items[index].SetSeparator(hasSeparator);
		}

		/// <summary>
		/// Sets a separator before this item.
		/// </summary>
		/// <param name="hasSeparator">True to add a separator, false to remove a possibly existing separator.</param>
		public virtual void SetSeparator([MarshalAs(UnmanagedType.U1)] bool hasSeparator)
		{
			//no separators in submenus
		}

		/// <summary>
		/// Returns a flag wether this object is has the given key.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <returns>True if the key is defined, false otherwise.</returns>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool HasKey(object key)
		{
			// This compares references, so only the identical string instance matches. An equal
			// string built elsewhere does not match, and an empty key never matches.
			return null != key && key.GetType() == typeof(string) && (!string.IsNullOrEmpty(m_key) && (object)m_key == (object)key);
		}

		/// <summary>
		/// Gets or sets an arbitrary key for later identification.
		/// </summary>
		public string Key
		{
			get
			{
				return m_key;
			}
			set
			{
				if (value != m_key)
				{
					m_key = value;
					//update the pre-defined item groups?
					if (!string.IsNullOrEmpty(value))
					{
						// Replacing the group table resets every group start to 0, including when
						// items already exist. The table is only rebuilt when the key actually
						// changes.
						ItemGroups = Frame.MainWindow.GetMenuItemGroups(value);
					}
					else
					{
						ItemGroups = null;
					}
				}
			}
		}

		/// <summary>
		/// Gets the number of items.
		/// </summary>
		public int Count
		{
			get
			{
				return m_items.Count;
			}
		}

		/// <summary>
		/// Gets or sets an array of existing menu item groups.
		/// </summary>
		public string[] ItemGroups
		{
			get
			{
				string[] names = new string[m_itemGroups.Length];
				for (int i = 0; i < names.Length; ++i)
					names[i] = m_itemGroups[i].m_name;
				return names;
			}
			set
			{
				if (null != value)
				{
					// Null and an empty array both give one unnamed group. Every group starts at 0
					// and asks for a separator.
					int groupCount = value.Length;
					if (0 != groupCount)
					{
						m_itemGroups = new ItemGroup[groupCount];
						for (int i = 0; i < value.Length; ++i)
						{
							m_itemGroups[i].m_name = value[i];
							m_itemGroups[i].m_index = 0;
							m_itemGroups[i].m_beginGroup = true;
						}
					}
					else
					{
						m_itemGroups = new ItemGroup[1];
						m_itemGroups[0].m_name = string.Empty;
						m_itemGroups[0].m_index = 0;
						m_itemGroups[0].m_beginGroup = true;
					}
				}
				else
				{
					m_itemGroups = new ItemGroup[1];
					m_itemGroups[0].m_name = string.Empty;
					m_itemGroups[0].m_index = 0;
					m_itemGroups[0].m_beginGroup = true;
				}
			}
		}

		/// <summary>
		/// Returns an item using an integer index.
		/// </summary>
		/// <param name="index">The index of the item.</param>
		/// <returns>The item.</returns>
		public object GetItem(int index)
		{
			EnsureValidItemIndex(index);
			return m_items[index];
		}

		/// <summary>
		/// Return the menu item group that contains the item with the given index.
		/// </summary>
		/// <param name="index">The index of the item.</param>
		/// <returns>The name of the item group.</returns>
		public string GetItemGroup(int index)
		{
			EnsureValidItemIndex(index);
			return m_itemGroups[GetGroupIndex(index)].m_name;
		}

		/// <summary>
		/// Removes an item.
		/// </summary>
		/// <param name="index">The index of the item.</param>
		public void RemoveItem(int index)
		{
			EnsureValidItemIndex(index);
			//adjust item indices of following groups
			for (int i = 0; i < m_itemGroups.Length; ++i)
			{
				// Only groups starting after the removed item move back one. A group starting
				// exactly at the removed index keeps its start and now begins with the next item.
				int groupIndex = m_itemGroups[i].m_index;
				if (index < groupIndex)
					m_itemGroups[i].m_index = groupIndex - 1;
			}
			//remove the item
			m_items.RemoveAt(index);
		}

		/// <summary>
		/// Removes all items.
		/// </summary>
		public virtual void Clear_()
		{
			Clear();
		}

		/// <summary>
		/// Removes all items.
		/// </summary>
		void torneTec.Common.ContextMenuService.IDsMenuItems.Clear()
		{
			Clear_();
		}

		/// <summary>
		/// Creates and adds a new menu button to an existing item group.
		/// </summary>
		/// <param name="commandId">The ID of the frame command to use for this menu item.</param>
		/// <param name="itemGroup">The name of the item group.</param>
		/// <returns>The newly created menu button.</returns>
		public torneTec.Common.ContextMenuService.IDsMenuButton AddButtonToGroup(int commandId, string itemGroup)
		{
			return InsertButtonIntoGroup(commandId, itemGroup, -1);
		}

		/// <summary>
		/// Creates and inserts a new menu button at a position within an existing item group.
		/// </summary>
		/// <param name="commandId">The ID of the frame command to use for this menu item.</param>
		/// <param name="itemGroup">The name of the item group. An unknown group appends the button as AddButton does.</param>
		/// <param name="relativeIndex">The position within the item group or -1 for the end of the group.</param>
		/// <returns>The newly created menu button.</returns>
		public unsafe IDsMenuButton InsertButtonIntoGroup(int commandId, string itemGroup, int relativeIndex)
		{
			int itemIndex;
			int groupIndex;
			GetItemIndex(itemGroup, relativeIndex, &itemIndex, &groupIndex);
			return InsertButton(commandId, itemIndex, groupIndex);
		}

		/// <summary>
		/// Creates and adds a menu button to the end of the menu.
		/// </summary>
		/// <param name="commandId">The ID of the frame command to use for this menu item.</param>
		/// <returns>The newly created menu button.</returns>
		public virtual IDsMenuButton AddButton_(int commandId)
		{
			return InsertButton(commandId, -1);
		}

		/// <summary>
		/// Creates and adds a menu button to the end of the menu.
		/// </summary>
		/// <param name="commandId">The ID of the frame command to use for this menu item.</param>
		/// <returns>The newly created menu button.</returns>
		torneTec.Common.ContextMenuService.IDsMenuButton IDsMenuItems.AddButton(int commandId)
		{
			return this.AddButton_(commandId);
		}

		/// <summary>
		/// Inserts a menu button at the specified position.
		/// </summary>
		/// <param name="commandId">The frame command ID.</param>
		/// <param name="itemIndex">The index at which the new menu button will be inserted or -1 to append it.</param>
		/// <param name="groupIndex">The index of the item group receiving the button or -1 to determine it from the item index.</param>
		/// <returns>The new button.</returns>
		private IDsMenuButton InsertButton(int commandId, int itemIndex, int groupIndex)
		{
			MenuButton button = new MenuButton(commandId, m_context);
			InsertItem(button, itemIndex, groupIndex);
			return button;
		}

		/// <summary>
		/// Inserts a menu button at the specified index.
		/// </summary>
		/// <param name="commandId">The frame command ID.</param>
		/// <param name="index">The index at which the new menu button will be inserted.</param>
		/// <returns>The new button.</returns>
		public IDsMenuButton InsertButton(int commandId, int index)
		{
			int itemIndex = index;
			// An index that is negative or at or past the end appends instead of throwing.
			if (0 > index || m_items.Count <= index)
			{
				itemIndex = -1;
			}
			MenuButton button = new MenuButton(commandId, m_context);
			InsertItem(button, itemIndex, -1);
			return button;
		}

		/// <summary>
		/// Creates and adds a new submenu to an existing item group.
		/// </summary>
		/// <param name="caption">The caption of the submenu.</param>
		/// <param name="itemGroup">The name of the item group.</param>
		/// <returns>The new submenu.</returns>
		public torneTec.Common.ContextMenuService.IDsMenuItems AddSubmenuToGroup(string caption, string itemGroup)
		{
			return InsertSubmenuIntoGroup(caption, itemGroup, -1);
		}

		/// <summary>
		/// Creates and inserts a new submenu at a position within an existing item group.
		/// </summary>
		/// <param name="caption">The caption of the submenu.</param>
		/// <param name="itemGroup">The name of the item group. An unknown group appends the submenu as AddSubmenu does.</param>
		/// <param name="relativeIndex">The position within the item group or -1 for the end of the group.</param>
		/// <returns>The new submenu.</returns>
		public unsafe IDsMenuItems InsertSubmenuIntoGroup(string caption, string itemGroup, int relativeIndex)
		{
			int itemIndex;
			int groupIndex;
			GetItemIndex(itemGroup, relativeIndex, &itemIndex, &groupIndex);
			return InsertSubmenu(caption, itemIndex, groupIndex);
		}

		/// <summary>
		/// Creates and adds a new submenu to the end of this menu.
		/// </summary>
		/// <param name="caption">The caption of the submenu.</param>
		/// <returns>The new submenu.</returns>
		public virtual IDsMenuItems AddSubmenu_(string caption)
		{
			return InsertSubmenu(caption, -1);
		}

		/// <summary>
		/// Creates and adds a new submenu to the end of this menu.
		/// </summary>
		/// <param name="caption">The caption of the submenu.</param>
		/// <returns>The new submenu.</returns>
		torneTec.Common.ContextMenuService.IDsMenuItems IDsMenuItems.AddSubmenu(string caption)
		{
			return this.AddSubmenu_(caption);
		}

		/// <summary>
		/// Creates and inserts a new submenu at the specified position.
		/// </summary>
		/// <param name="caption">The caption of the submenu.</param>
		/// <param name="itemIndex">The index at which the submenu will be inserted or -1 to append it.</param>
		/// <param name="groupIndex">The index of the item group receiving the submenu or -1 to determine it from the item index.</param>
		/// <returns>The new submenu.</returns>
		private torneTec.Common.ContextMenuService.IDsMenuItems InsertSubmenu(string caption, int itemIndex, int groupIndex)
		{
			if (string.IsNullOrEmpty(caption))
				throw new ArgumentException();
			// Submenus added through this path never start with a separator.
			SubMenu subMenu = new SubMenu(caption, m_context, false);
			InsertItem(subMenu, itemIndex, groupIndex);
			return subMenu;
		}

		/// <summary>
		/// Creates and adds a new submenu at the specified index.
		/// </summary>
		/// <param name="caption">The caption of the submenu.</param>
		/// <param name="index">The index at which the new submenu will be inserted.</param>
		/// <returns>The new submenu.</returns>
		public torneTec.Common.ContextMenuService.IDsMenuItems InsertSubmenu(string caption, int index)
		{
			int itemIndex = index;
			// An index that is negative or at or past the end appends instead of throwing.
			if (0 > index || m_items.Count <= index)
			{
				itemIndex = -1;
			}
			return InsertSubmenu(caption, itemIndex, -1);
		}

		/// <summary>
		/// Returns the position of an item within this menu by key.
		/// </summary>
		/// <param name="key">The key.</param>
		/// <returns>The position of the item.</returns>
		public int FindItem(object key)
		{
			int index;
			if (0 < m_items.Count)
			{
				index = 0;
				do
				{
					if (m_items[index].HasKey(key))
						return index;
					++index;
				}
				while (index < m_items.Count);
			}
			return -1;
		}

		/// <summary>
		/// Sets or removes a flag wether an item group shall be preceded by a separator.
		/// </summary>
		/// <param name="itemGroup">The name of the item group.</param>
		/// <param name="hasSeparator">A flag wether to set or remove the group separator.</param>
		public void SetGroupSeparator(string itemGroup, [MarshalAs(UnmanagedType.U1)] bool hasSeparator)
		{
			// Only the first group with that name is changed. An unknown name is ignored.
			for (int i = 0; i < m_itemGroups.Length; ++i)
				if (m_itemGroups[i].m_name == itemGroup)
				{
					m_itemGroups[i].m_beginGroup = hasSeparator;
					break;
				}
		}

		/// <summary>
		/// Returns a flag wether an item group shall be preceded by a separator.
		/// </summary>
		/// <param name="itemGroup">The name of the item group.</param>
		[return: MarshalAs(UnmanagedType.U1)]
		public bool HasGroupSeparator(string itemGroup)
		{
			for (int i = 0; i < m_itemGroups.Length; ++i)
			{
				if (m_itemGroups[i].m_name == itemGroup)
					return m_itemGroups[i].m_beginGroup;
			}
			// An unknown group reports true, which matches the separator flag every group gets
			// when the table is built.
			return true;
		}

		/// <summary>
		/// Gets an enumerator for the menu items.
		/// </summary>
		/// <returns>An enumerator.</returns>
		public virtual IEnumerator GetEnumerator()
		{
			// The items are copied into an array, so adding or removing items during enumeration
			// does not affect the enumerator.
			int count = m_items.Count;
			object[] items = new object[count];
			for (int i = 0; i < count; ++i)
				items[i] = m_items[i];
			return new ObjectEnumerator(items);
		}

		/// <summary>
		/// Removes all menu items.
		/// </summary>
		internal void Clear()
		{
			// Names and separator flags are kept. Only the starts go back to 0, since every group
			// is now empty.
			for (int i = 0; i < m_itemGroups.Length; ++i)
				m_itemGroups[i].m_index = 0;
			m_items.Clear();
		}

		/// <summary>
		/// Sets or removes the default item flag for an item.
		/// </summary>
		/// <param name="itemId">Tre frame command id of the menu button.</param>
		/// <param name="isDefault">A flag wether to set or remove the flag.</param>
		internal void SetDefaultItem(object itemId, [MarshalAs(UnmanagedType.U1)] bool isDefault)
		{
			int index = FindItem(itemId);
			if (0 <= index)
			{
				// Only buttons can carry the default flag. A submenu with that key is left
				// unchanged.
				MenuButton button = m_items[index] as MenuButton;
				if (null != button)
					button.SetDefaultItem(isDefault);
			}
		}

		/// <summary>
		/// Returns the positions of the group separators in this menu.
		/// </summary>
		internal int[] GetGroupSeparators()
		{
			int[] separators = null;
			//calculate separator indices
			int separatorCount = 0;
			// Empty groups share a start, so equal consecutive starts collapse into one separator.
			// The first pass only counts them to size the array.
			int lastSeparatorIndex = -1;
			{
				ItemGroup[] itemGroups = m_itemGroups;
				for (int i = 0; i < itemGroups.Length; ++i)
				{
					if (itemGroups[i].m_beginGroup)
					{
						int separatorIndex = itemGroups[i].m_index;
						if (separatorIndex != lastSeparatorIndex)
						{
							++separatorCount;
							lastSeparatorIndex = separatorIndex;
						}
					}
				}
			}
			// The result is null, not an empty array, when no group asks for a separator.
			if (separatorCount > 0)
			{
				separators = new int[separatorCount];
				int separatorIndex = 0;
				lastSeparatorIndex = -1;
				ItemGroup[] itemGroups = m_itemGroups;
				for (int i = 0; i < itemGroups.Length; ++i)
				{
					ItemGroup itemGroup = itemGroups[i];
					if (itemGroup.m_beginGroup)
					{
						int itemIndex = itemGroup.m_index;
						if (itemIndex != lastSeparatorIndex)
						{
							lastSeparatorIndex = itemIndex;
							separators[separatorIndex] = lastSeparatorIndex;
							++separatorIndex;
						}
					}
				}
			}
			return separators;
		}

		/// <summary>
		/// Validates an item index.
		/// </summary>
		/// <param name="index">The item index.</param>
		void EnsureValidItemIndex(int index)
		{
			if (0 > index || m_items.Count <= index)
				throw new ArgumentException("Item index out of range.");
		}

		/// <summary>
		/// Returns the index of the item group containing the item with the specified index.
		/// </summary>
		/// <param name="itemIndex">Index of the item.</param>
		int GetGroupIndex(int itemIndex)
		{
			ItemGroup[] itemGroups = m_itemGroups;
			int groupIndex = 0;
			int i = 1;
			int count = itemGroups.Length;
			if (i < count)
			{
				// Group starts are ascending, so an item belongs to the last group whose start is
				// at or below its index. With starts 0, 2, 5, item 3 falls in group 1 and item 5
				// in group 2. Empty groups share a start, and the later one wins: with starts 0,
				// 2, 2, item 2 falls in group 2.
				while (itemIndex >= itemGroups[i].m_index)
				{
					groupIndex = i;
					++i;
					if (i >= count)
						break;
				}
			}
			return groupIndex;
		}

		/// <summary>
		/// Determines the item index and the group index for a position relative to an existing item group.
		/// </summary>
		/// <param name="itemGroup">The name of the item group.</param>
		/// <param name="relativeIndex">The position within the item group or -1 for the end of the group.</param>
		/// <param name="itemIndex">Receives the absolute item index or -1 to append.</param>
		/// <param name="groupIndex">Receives the index of the item group or -1 if the group does not exist.</param>
		private unsafe void GetItemIndex(string itemGroup, int relativeIndex, int* itemIndex, int* groupIndex)
		{
			*itemIndex = -1;
			*groupIndex = -1;
			for (int groupIdx = 0; groupIdx < m_itemGroups.Length; ++groupIdx)
			{
				if (m_itemGroups[groupIdx].m_name == itemGroup)
				{
					*groupIndex = groupIdx;
					if (0 > relativeIndex)
					{
						int nextGroupIndex = groupIdx + 1;
						// When the group is the last one, the item index stays -1, which means
						// append.
						if (nextGroupIndex < m_itemGroups.Length)
						{
							*itemIndex = m_itemGroups[nextGroupIndex].m_index;
						}
					}
					else
					{
						// The position inside the group is clamped to the start of the next group,
						// so it cannot spill over. With starts 0, 3, relative index 5 in group 0
						// gives 5, which is clamped to 3.
						int newItemIndex = m_itemGroups[groupIdx].m_index + relativeIndex;
						*itemIndex = newItemIndex;
						//adjust item index
						int nextGroupIndex = groupIdx + 1;
						if (nextGroupIndex < m_itemGroups.Length)
						{
							int nextItemIndex = m_itemGroups[nextGroupIndex].m_index;
							*itemIndex = (newItemIndex <= nextItemIndex) ? *itemIndex : nextItemIndex;
						}
					}
					// An index at or past the end becomes -1, so the caller appends instead of
					// inserting out of range.
					if (*itemIndex >= m_items.Count)
						*itemIndex = -1;
					break;
				}
			}
		}

		/// <summary>
		/// Sets the item index to -1 if it is out of range.
		/// </summary>
		/// <param name="itemIndex">Index of the item.</param>
		private int NormalizeItemIndex(int itemIndex)
		{
			if (0 > itemIndex || m_items.Count <= itemIndex)
				return -1;
			return itemIndex;
		}
	}

	/// <summary>
	/// Provides access to a workbook tab.
	/// </summary>
	unsafe internal class WorkbookTab : IWorkbookTab
	{
		public virtual event EventHandler<EventArgs> MenuOpening;

		WindowSite m_windowSite;
		MenuItems m_menuItems;
		/// <summary>
		/// Initializes a new instance of the WorkbookTab class.
		/// </summary>
		/// <param name="windowSite">The window site hosting the workbook tab.</param>
		public WorkbookTab(WindowSite windowSite)
		{
			m_windowSite = windowSite;
			m_menuItems = null;
		}

		/// <summary>
		/// Gets or sets the caption.
		/// </summary>
		public virtual string Caption
		{
			get
			{
				DsCWorkbookTabInfo* workbookTabInfo = GetWorkbookTabInfo();
				// Null is returned when the native tab or its caption is missing.
				string caption = null;
				if (workbookTabInfo != null)
				{
					char* pCaption = workbookTabInfo->GetCaption();
					if (pCaption != null)
					{
						caption = new string(pCaption);
					}
				}
				return caption;
			}
			set
			{
				DsCWorkbookTabInfo* workbookTabInfo = GetWorkbookTabInfo();
				if (workbookTabInfo != null)
				{
					workbookTabInfo->SetCaption(value);
				}
			}
		}

		/// <summary>
		/// Gets or sets the tooltip.
		/// </summary>
		public virtual string Tooltip
		{
			get
			{
				DsCWorkbookTabInfo* workbookTabInfo = GetWorkbookTabInfo();
				// Null is returned when the native tab or its tooltip is missing.
				string tooltip = null;
				if (workbookTabInfo != null)
				{
					char* pTooltip = workbookTabInfo->GetTooltip();
					if (pTooltip != null)
					{
						tooltip = new string(pTooltip);
					}
				}
				return tooltip;
			}
			set
			{
				DsCWorkbookTabInfo* workbookTabInfo = GetWorkbookTabInfo();
				if (workbookTabInfo != null)
				{
					workbookTabInfo->SetTooltip(value);
				}
			}
		}

		/// <summary>
		/// Sets the tab bitmap.
		/// </summary>
		public virtual System.Drawing.Bitmap Bitmap
		{
			set
			{
				DsCWorkbookTabInfo* workbookTabInfo = GetWorkbookTabInfo();
				if (workbookTabInfo != null)
				{
					HICON__* hIcon = null;
					// Null clears the icon by passing a null handle.
					if (null != value)
					{
						hIcon = (HICON__*)value.GetHicon().ToPointer();
					}
					workbookTabInfo->WinHSetIcon(hIcon, false);
				}
			}
		}

		/// <summary>
		/// Sets the tab icon.
		/// </summary>
		public virtual System.Drawing.Icon Icon
		{
			set
			{
				DsCWorkbookTabInfo* workbookTabInfo = GetWorkbookTabInfo();
				if (workbookTabInfo != null)
				{
					HICON__* hIcon = null;
					// Null clears the icon by passing a null handle.
					if (null != value)
					{
						hIcon = (HICON__*)value.Handle.ToPointer();
					}
					workbookTabInfo->WinHSetIcon(hIcon, true);
				}
			}
		}

		/// <summary>
		/// Returns an object for adding or removing menu items.
		/// </summary>
		public virtual IMenuItems MenuItems
		{
			get
			{
				// The list is created on first access. Until then, clearing, binding lookup and
				// menu customizing do nothing.
				if (null == m_menuItems)
					m_menuItems = new MenuItems();
				return m_menuItems;
			}
		}

		/// <summary>
		/// Removes previously added custom menu items from the menu of this workbook tab.
		/// </summary>
		public virtual void ClearMenuItems()
		{
			MenuItems menuItems = m_menuItems;
			if (null != menuItems)
				menuItems.Clear();
		}

		/// <summary>
		/// Is called when the menu of this workbook tab is opened.
		/// </summary>
		/// <param name="sender">The object raising the event.</param>
		/// <param name="e">The event arguments.</param>
		protected virtual void raise_MenuOpening(object sender, EventArgs e)
		{
			MenuOpening?.Invoke(sender, e);
		}

		/// <summary>
		/// Gets a binding for the given command.
		/// </summary>
		/// <param name="commandId">The command ID.</param>
		/// <returns>The command or a null reference.</returns>
		internal FrameCommandBinding TryGetBinding(int commandId)
		{
			FrameCommandBinding binding = null;
			MenuItems menuItems = m_menuItems;
			if (null != menuItems)
			{
				binding = menuItems.TryGetBinding(commandId);
			}
			return binding;
		}

		/// <summary>
		/// Inserts custom menu commands into the menu of this workbook tab.
		/// </summary>
		/// <param name="pMenu">The menu.</param>
		[return: MarshalAs(UnmanagedType.U1)]
		internal bool CustomizeMenu(CMenu* pMenu)
		{
			bool menuItemsInserted = false;
			if (pMenu != null)
			{
				//raise dotNetFrameLib2 event for customizing the menu
				raise_MenuOpening(this, EventArgs.Empty);
				MenuItems menuItems = m_menuItems;
				if (null != menuItems)
				{
					menuItemsInserted = menuItems.InsertItem(pMenu);
				}
			}
			return menuItemsInserted;
		}

		/// <summary>
		/// Gets the native workbook tab object.
		/// </summary>
		/// <returns>A pointer pointing to the native workbook tab object implemented in the native frame library.</returns>
		DsCWorkbookTabInfo* GetWorkbookTabInfo()
		{
			return m_windowSite.GetWorkbookTabInfo();
		}
	}
}
