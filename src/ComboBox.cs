/*
 * Wraps a native toolbar combo box so that items can be any object. The native control gets each
 * item's ToString text, while m_listItems keeps the objects themselves at matching indexes, so
 * every add, insert and remove changes both at the same position. Each access to the native
 * control goes through GetCombo, which uses IsValid to find the control again by CommandID when
 * the held reference is missing or invalid, and throws InvalidOperationException when none is
 * found. OnNotification turns native notification codes into the DropDown, SelectedIndexChanged
 * and LostFocus events, and DetachControl drops both the reference and the stored objects.
 */
using System;
using System.Collections.Generic;

using torneTec.Common.FrameComponent;
using torneTec.XDeskFrameLib2;

namespace torneTec.XDeskFrame.Component
{
  /// <summary>
  /// Provides the <see cref="IComboBox"/> interface.
  /// </summary>
  internal class ComboBox : ToolbarControl, IComboBox
  {
    #region Construction/Destruction etc.
    /// <summary>
    /// Initializes a new instance of the <see cref="ComboBox"/> class.
    /// </summary>
    /// <param name="commandId">Command identifier.</param>
    /// <param name="toolbarCombo">Reference to a <see cref="IXFToolbarComboBox"/> instance or <c>null</c>.</param>
    public ComboBox(int commandId, IXFToolbarComboBox toolbarCombo)
      : base(commandId)
    {
      // May be null; the first use of IsValid then looks the control up.
      m_toolbarCombo = toolbarCombo;
      m_listItems = new List<object>();
    }
    #endregion Construction/Destruction etc.

    #region IComboBox
    /// <inheritdoc/>
    public virtual int ItemCount
    {
      // Counted from the managed list, so it needs no native control and does not throw when the
      // combo cannot be found.
      get { return m_listItems.Count; }
    }


    /// <inheritdoc/>
    public virtual int SelectedIndex
    {
      get { return GetCombo().CurrentSelection; }
      set { GetCombo().CurrentSelection = value; }
    }


    /// <inheritdoc/>
    public virtual object SelectedItem
    {
      get
      {
        int currentSelection;
        object selectedItem = null;
        currentSelection = GetCombo().CurrentSelection;
        // The native selection is used as an index into the parallel list; a negative value, or
        // one at or past the count such as 3 in a two-item list, gives null instead of throwing.
        if ((0 <= currentSelection) && (m_listItems.Count > currentSelection))
        {
          selectedItem = m_listItems[currentSelection];
        }
        return selectedItem;
      }
    }


    /// <inheritdoc/>
    public virtual void ClearItems()
    {
      // Both stores are emptied together so their indexes stay aligned.
      m_listItems.Clear();
      GetCombo().ClearItems();
    }


    /// <inheritdoc/>
    public virtual void RemoveItem(Object item)
    {
      int index;
      int count = m_listItems.Count;
      // The == here compares two object operands, which is reference equality, so a separately
      // boxed value that equals a stored one is not found.
      for (index = 0; index < count; ++index)
      {
        if (m_listItems[index] == item)
        {
          break;
        }
      }
      // When the loop finds no match, index ends equal to count and nothing is removed.
      if (count > index)
      {
        // The native entry is deleted before the list entry, so if the native call throws, the
        // list is left unchanged.
        GetCombo().DeleteItem(index);
        m_listItems.RemoveAt(index);
      }
    }


    /// <inheritdoc/>
    public virtual void RemoveItemAt(int index)
    {
      if ((0 <= index) && (m_listItems.Count > index))
      {
        GetCombo().DeleteItem(index);
        m_listItems.RemoveAt(index);
      }
      else
      {
        throw new IndexOutOfRangeException();
      }
    }


    /// <inheritdoc/>
    public virtual void InsertItem(Object item, int index)
    {
      if (0 > index)
      {
        throw new IndexOutOfRangeException();
      }
      // An index at or past the end appends the item: with three items, index 5 puts it at
      // position 3 through the -1 position.
      if (m_listItems.Count > index)
      {
        // A null item makes ToString throw a NullReferenceException before either store changes.
        GetCombo().InsertString(item.ToString(), index);
        m_listItems.Insert(index, item);
      }
      else
      {
        GetCombo().InsertString(item.ToString(), -1);
        m_listItems.Add(item);
      }
    }

    /// <inheritdoc/>
    public virtual void AddItem(Object item)
    {
      GetCombo().InsertString(item.ToString(), -1);
      m_listItems.Add(item);
    }


    /// <inheritdoc/>
    public virtual object GetItemAt(int index)
    {
      // Reads only the managed list, so no native control is needed here.
      if ((0 <= index) && (m_listItems.Count > index))
      {
        return m_listItems[index];
      }
      else
      {
        throw new IndexOutOfRangeException();
      }
    }


    /// <summary>
    /// Occurs when the list opens.
    /// </summary>
    public virtual event EventHandler<EventArgs> DropDown;

    /// <summary>
    /// Raises the <see cref="DropDown"/> event.
    /// </summary>
    /// <param name="value0">Source of the event.</param>
    /// <param name="value1">Event data that is empty.</param>
    protected virtual void raise_DropDown(object value0, EventArgs value1)
    {
      var handler = DropDown;
      if (handler != null)
      {
        handler(value0, value1);
      }
    }

    /// <summary>
    /// Occurs when the selected item changed.
    /// </summary>
    public virtual event EventHandler<EventArgs> SelectedIndexChanged;

    /// <summary>
    /// Raises the <see cref="SelectedIndexChanged"/> event.
    /// </summary>
    /// <param name="value0">Source of the event.</param>
    /// <param name="value1">Event data that is empty.</param>
    protected virtual void raise_SelectedIndexChanged(object value0, EventArgs value1)
    {
      var handler = SelectedIndexChanged;
      if (handler != null)
      {
        handler(value0, value1);
      }
    }


    /// <inheritdoc/>
    public virtual bool HasEditBox
    {
      // The native control reports flags as integers; any nonzero value reads as true, and writes
      // store 1 or 0.
      get { return (0 != GetCombo().HasEditControl); }
      set { GetCombo().HasEditControl = value ? 1 : 0; }
    }


    /// <inheritdoc/>
    public virtual string EditText {
      get { return GetCombo().EditText; }
      set { GetCombo().EditText = value; }
    }


    /// <inheritdoc/>
    public virtual string EditHint
    {
      get { return GetCombo().EditHint; }
      set { GetCombo().EditHint = value; }
    }


    /// <inheritdoc/>
    public virtual bool AutoComplete
    {
      get { return (0 != GetCombo().AutoComplete); }
      set { GetCombo().AutoComplete = value ? 1 : 0; }
    }

    /// <summary>
    /// Occurs when the edit box loses the input focus.
    /// </summary>
    public virtual event EventHandler<EventArgs> LostFocus;


    /// <summary>
    /// Raises the <see cref="LostFocus"/> event.
    /// </summary>
    /// <param name="value0">Source of the event.</param>
    /// <param name="value1">Event data that is empty.</param>
    protected virtual void raise_LostFocus(object value0, EventArgs value1)
    {
      var handler = LostFocus;
      if (handler != null)
      {
        handler(value0, value1);
      }
    }


    /// <inheritdoc/>
    public virtual int Width
    {
      get { return GetCombo().Width; }
      set { GetCombo().Width = value; }
    }


    /// <inheritdoc/>
    public virtual int DropDownWidth
    {
      get { return GetCombo().DropDownWidth; }
      set { GetCombo().DropDownWidth = value; }
    }


    /// <inheritdoc/>
    public virtual int DropDownItemCount
    {
      get { return GetCombo().DropDownItemCount; }
      set { GetCombo().DropDownItemCount = value; }
    }
    #endregion IComboBox

    #region ToolbarControl
    /// <summary>
    /// Gets a value indicating whether the combo box is valid.
    /// </summary>
    /// <value>True if valid; otherwise, false.</value>
    public virtual bool IsValid
    {
      get
      {
        // Reading IsValid has a side effect: when the held reference is null or reports invalid,
        // it is replaced by a search of the main window's toolbars for a combo box with this
        // CommandID.
        if ((null == m_toolbarCombo) || (0 == m_toolbarCombo.IsValid))
        {
          m_toolbarCombo = (IXFToolbarComboBox)Frame.MainWindow.Toolbars.FindControl(EXFToolbarControlType.xftbctComboBox, CommandID, 0);
        }
        return ((null != m_toolbarCombo) && (0 != m_toolbarCombo.IsValid)) ? (true) : (false);
      }
    }

    internal override bool OnNotification(int nCode)
    {
      bool handled = false;
      // Each recognized code returns true even when the control is invalid or a handler throws;
      // handler exceptions are logged and not rethrown, and any other code returns false.
      switch (nCode)
      {
        case NotificationSelChange:
          try
          {
            if (IsValid)
            {
              raise_SelectedIndexChanged(this, EventArgs.Empty);
            }
          }
          catch (Exception exception)
          {
            Log.Exception(exception, null, "d:\\_build\\_work\\197\\s\\Sources\\BaseLibraries\\XDeskBaseLibraries\\ComponentKernelNET\\Sources\\ComboBox.cpp", 132);
          }
          handled = true;
          break;
        case NotificationDropDown:
          try
          {
            if (IsValid)
            {
              raise_DropDown(this, EventArgs.Empty);
            }
          }
          catch (Exception exception)
          {
            Log.Exception(exception, null, "d:\\_build\\_work\\197\\s\\Sources\\BaseLibraries\\XDeskBaseLibraries\\ComponentKernelNET\\Sources\\ComboBox.cpp", 147);
          }
          handled = true;
          break;
        case NotificationKillFocus:
          try
          {
            if (IsValid)
            {
              raise_LostFocus(this, EventArgs.Empty);
            }
          }
          catch (Exception exception)
          {
            Log.Exception(exception, null, "d:\\_build\\_work\\197\\s\\Sources\\BaseLibraries\\XDeskBaseLibraries\\ComponentKernelNET\\Sources\\ComboBox.cpp", 162);
          }
          handled = true;
          break;
        default:
          break;
      }
      return handled;
    }


    internal override void DetachControl()
    {
      // The next GetCombo call searches the toolbars again, but the stored objects are not
      // restored, so ItemCount stays zero until items are added again.
      m_toolbarCombo = null;
      m_listItems.Clear();
    }
    #endregion ToolbarControl

    #region Private
    protected override IXFToolbarControl GetControl()
    {
      // Lets base-class properties such as Caption and Visible use the same lookup, so they also
      // throw InvalidOperationException when no combo can be found.
      return GetCombo();
    }


    private IXFToolbarComboBox GetCombo()
    {
      if (false == IsValid)
      {
        throw new InvalidOperationException();
      }
      return (m_toolbarCombo);
    }

    /// <summary>
    /// Notification codes that OnNotification switches on.
    /// </summary>
    private const int NotificationSelChange = 1;
    private const int NotificationKillFocus = 4;
    private const int NotificationDropDown = 7;

    /// <summary>
    /// IsValid replaces this reference when it is stale, and DetachControl sets it to null.
    /// </summary>
    private IXFToolbarComboBox m_toolbarCombo;
    /// <summary>
    /// Holds the item objects in the same order as the native entries.
    /// </summary>
    private List<object> m_listItems;
    #endregion Private
  }
}
