using System;

// Reference: CmnDSBaseInterfaces

namespace torneTec.XDeskFrame.Component
{
  /// <summary>
  /// Provides an implementation of <see cref="torneTec.Common.FrameComponent.IMenuButton"/>.
  /// </summary>
  internal partial class MenuButton
      : IContextMenuItem
      , torneTec.Common.FrameComponent.IMenuButton
      , torneTec.Common.ContextMenuService.IDsMenuButton
      , torneTec.Common.ContextMenuService.Com.IDsMenuButtonEventSource
      , torneTec.XDeskFrameLib2.IXFToolbarButtonEvents
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="MenuButton"/> class.
    /// </summary>
    /// <param name="command">
    /// The frame command serving as data source for the button properties.
    /// </param>
    /// <param name="context">
    /// The menu context.
    /// </param>
    /// <param name="beginGroup">
    /// Whether this is the first button of a (sub)group.
    /// </param>
    public MenuButton(torneTec.Common.FrameComponent.IFrameCommand command, torneTec.Common.ContextMenuService.IDsMenuContext context, bool beginGroup)
    {
      m_binding = null;
      m_context = context;
      m_iconId = 0;
      m_tempIconId = 0;
      m_shortcutKey = 0;
      m_beginGroup = beginGroup;
      m_enabled = true;
      m_checked = false;
      m_defaultItem = false;

      // Command id, visibility and help id are always copied; the text properties below are copied
      // only when non-empty, so an empty caption on the command leaves the field null instead of
      // overwriting it with "".
      m_commandId = command.CommandID;
      m_visible = command.Visible;
      m_helpId = command.HelpID;
      if (!string.IsNullOrEmpty(command.Caption))
      {
        m_caption = command.Caption;
      }
      if (!string.IsNullOrEmpty(command.Description))
      {
        m_description = command.Description;
      }
      if (!string.IsNullOrEmpty(command.Tooltip))
      {
        m_tooltip = command.Tooltip;
      }
      if (!string.IsNullOrEmpty(command.Category))
      {
        m_category = command.Category;
      }
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="MenuButton"/> class.
    /// </summary>
    /// <param name="commandId">
    /// The command id of the menu button.
    /// </param>
    /// <param name="context">
    /// The menu context.
    /// </param>
    public MenuButton(int commandId, torneTec.Common.ContextMenuService.IDsMenuContext context)
    {
      // A button built from a bare id starts visible, enabled, unchecked and without a separator;
      // callers adjust these through the properties before the control is inserted.
      m_commandId = commandId;
      m_binding = null;
      m_context = context;
      m_helpId = 0;
      m_iconId = 0;
      m_tempIconId = 0;
      m_shortcutKey = 0;
      m_beginGroup = false;
      m_visible = true;
      m_enabled = true;
      m_checked = false;
      m_defaultItem = false;

      // Id 0 means no frame command exists, so no binding is created and events reach this object
      // only through the toolbar button callbacks advised in InsertItem.
      if (0 != commandId)
      {
        m_binding = new torneTec.Common.FrameComponent.FrameCommandBinding(commandId);
        // The binding forwards state queries and execution to the same handlers the toolbar
        // callbacks use, so both paths log errors and fall back to the same state.
        m_binding.UpdateCommandState += new System.EventHandler<torneTec.Common.FrameComponent.UpdateCommandStateEventArgs>(OnUpdateCommandState);
        m_binding.Executed += new System.EventHandler<System.EventArgs>(OnExecuted);
      }
    }

    /// <summary>
    /// Occurs when the menu button has to be executed.
    /// </summary>
    public virtual event EventHandler<EventArgs> Executed;

    /// <summary>
    /// Occurs when it has to be checked if the menu button can be executed.
    /// </summary>
    public virtual event EventHandler<torneTec.Common.FrameComponent.UpdateCommandStateEventArgs> UpdateCommandState;

    /// <summary>
    /// Raises the <see cref="Executed"/> event.
    /// </summary>
    protected virtual void RaiseExecuted(object sender, EventArgs args)
    {
      var handler = Executed;
      if (null != handler)
      {
        handler(sender, args);
      }
    }

    /// <summary>
    /// Raises the <see cref="UpdateCommandState"/> event.
    /// </summary>
    protected virtual void RaiseUpdateCommandState(object sender, torneTec.Common.FrameComponent.UpdateCommandStateEventArgs args)
    {
      var handler = UpdateCommandState;
      if (null != handler)
      {
        handler(sender, args);
      }
    }

    // Implementation of the IContextMenuItem interface

    /// <summary>
    /// Tries to access the corresponding frame command binding of this menu item / button.
    /// </summary>
    /// <param name="commandId">
    /// The command id of the frame command binding.
    /// </param>
    /// <returns>
    /// The found frame command binding or <see langword="null"/> if not found.
    /// </returns>
    public torneTec.Common.FrameComponent.FrameCommandBinding TryGetBinding(int commandId)
    {
      // Returns null both when the button has no binding (id 0) and when the requested id differs,
      // so callers cannot tell these cases apart.
      if ((null != m_binding) && (m_binding.CommandID == commandId))
      {
        return m_binding;
      }
      return null;
    }

    // Implementation of the IMenuButton interface

    /// <summary>
    /// Inserts a control into a control container.
    /// </summary>
    /// <param name="controls">
    /// The Toolbar controls interface.
    /// </param>
    public void InsertItem(torneTec.XDeskFrameLib2.IXFToolbarControls controls)
    {
      // The control is created with the command id; for a non-zero id the frame routes the command
      // through the binding, so only id 0 needs this object advised as event sink.
      var controlObj = controls.CreateControl(CommandID, torneTec.XDeskFrameLib2.EXFToolbarControlType.xftbctButton, -1);
      var button = controlObj as torneTec.XDeskFrameLib2.IXFToolbarButton;
      SetProperties(button);
      // Advising for a non-zero id as well could deliver each click twice, once through the
      // binding and once through the toolbar callback.
      if (0 == CommandID)
      {
        button.AdviseEvents(this);
      }
    }

    /// <summary>
    /// Inserts a temporary item into a control container.
    /// </summary>
    /// <param name="controls">
    /// The Toolbar controls interface.
    /// </param>
    /// <param name="expanderButton">
    /// The toolbar button of the control container to be expanded as temporary sub menu.
    /// </param>
    /// <param name="index">
    /// The index indicating where to insert the item into.
    /// </param>
    public void InsertTemporaryItem(torneTec.XDeskFrameLib2.IXFToolbarControls controls, torneTec.XDeskFrameLib2.IXFToolbarButton expanderButton, int index)
    {
      // Same rule as InsertItem: properties are pushed first, and events are advised only when no
      // binding exists.
      var controlObj = controls.CreateTemporaryControl(expanderButton, CommandID, torneTec.XDeskFrameLib2.EXFToolbarControlType.xftbctButton, index);
      var button = controlObj as torneTec.XDeskFrameLib2.IXFToolbarButton;
      SetProperties(button);
      if (0 == CommandID)
      {
        button.AdviseEvents(this);
      }
    }

    /// <summary>
    /// Appends the button to a native popup menu, with the command id as item id. The state is asked
    /// first, the way the toolbar asks it in UpdateState, so a handler may also hide the button.
    /// </summary>
    /// <param name="pMenu">
    /// The menu to append to.
    /// </param>
    /// <returns>
    /// <see langword="true"/> if the button was visible and appended.
    /// </returns>
    [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
    public unsafe bool InsertItem(CMenu* pMenu)
    {
      bool enabled = m_enabled;
      bool isChecked = m_checked;
      if (null != UpdateCommandState)
      {
        var args = new torneTec.Common.FrameComponent.UpdateCommandStateEventArgs(m_commandId);
        OnUpdateCommandState(this, args);
        enabled = args.IsEnabled;
        isChecked = args.IsChecked;
      }
      try
      {
        // As in the toolbar path, the action and the sink write the fields, which then win.
        if (null != UpdateState)
        {
          UpdateState(this, m_context);
          enabled = m_enabled;
          isChecked = m_checked;
        }
        var eventSink = m_buttonEventSink;
        if (null != eventSink)
        {
          eventSink.UpdateState(this, m_context);
          enabled = m_enabled;
          isChecked = m_checked;
        }
      }
      catch (System.Exception x)
      {
        Log.Exception(x);
        enabled = false;
      }
      if (!m_visible)
      {
        return false;
      }
      HMENU__* hMenu = pMenu->m_hMenu;
      if (m_beginGroup)
      {
        ContextMenu.AppendGroupSeparator(hMenu);
      }
      uint flags = (enabled ? 0u : MF_GRAYED) | (isChecked ? MF_CHECKED : 0u);
      Module1.AppendMenuW(hMenu, flags, (nuint)(uint)m_commandId, m_caption);
      if (m_defaultItem)
      {
        Module1.SetMenuDefaultItem(hMenu, (uint)m_commandId, 0);
      }
      return true;
    }

    /// <summary>
    /// Runs the button's command after it was chosen in a popup menu. A frame command has no binding
    /// of its own, so it is handed to the frame, which routes it to the binding owning the id.
    /// </summary>
    internal void RunCommand()
    {
      if (null == m_binding && 0 != m_commandId)
      {
        try
        {
          Frame.MainWindow.ExecuteCommand(m_commandId);
        }
        catch (System.Exception x)
        {
          Log.Exception(x);
        }
      }
      else
      {
        OnExecuted(this, System.EventArgs.Empty);
      }
    }

    /// <summary>
    /// Updates the context.
    /// </summary>
    /// <param name="context">
    /// The new menu context.
    /// </param>
    public void SetContext(torneTec.Common.ContextMenuService.IDsMenuContext context)
    {
      m_context = context;
    }

    /// <summary>
    /// Whether or not this button has a grouping separator.
    /// </summary>
    /// <returns>
    /// <see langword="true"/> if there is a separator, <see langword="false"/> otherwise.
    /// </returns>
    public bool HasSeparator()
    {
      return BeginGroup;
    }

    /// <summary>
    /// Sets separator state of this button.
    /// </summary>
    /// <param name="hasSeparator">
    /// Whether or not this button should have a grouping separator.
    /// </param>
    public void SetSeparator(bool hasSeparator)
    {
      BeginGroup = hasSeparator;
    }

    /// <summary>
    /// Checks menu button for a key.
    /// </summary>
    /// <param name="key">
    /// The key to check for; may be of type string or int.
    /// </param>
    /// <returns>
    /// <see langword="true"/> if menu button has key, <see langword="false"/> otherwise.
    /// </returns>
    public bool HasKey(object key)
    {
      if (null != key)
      {
        // A string key is compared only with Key; a null or empty Key never matches, even an empty
        // string.
        if (key.GetType() == typeof(string))
        {
          return ((!string.IsNullOrEmpty(m_key)) && (m_key == (string)key)) ? true : false;
        }
        else if (0 != m_commandId)
        {
          try
          {
            // Convert.ToInt32 throws for values that cannot be converted or that overflow an int,
            // for example a long of 2^31; such keys count as no match.
            return (System.Convert.ToInt32(key) == m_commandId) ? true : false;
          }
          catch (System.Exception)
          {
          }
        }
      }
      return false;
    }

    /// <summary>
    /// Gets the command id, that is the command id of the corresponding frame command binding.
    /// </summary>
    public virtual int CommandID
    {
      get { return m_commandId; }
    }

    /// <summary>
    /// Gets and sets the caption, that is the caption of the corresponding frame command binding.
    /// </summary>
    public virtual string Caption
    {
      get { return m_caption; }
      set { m_caption = value; }
    }

    /// <summary>
    /// Gets and sets the description, that is the description of the corresponding frame command binding.
    /// </summary>
    public virtual string Description
    {
      get { return m_description; }
      set { m_description = value; }
    }

    /// <summary>
    /// Gets and sets the tooltip, that is the tooltip of the corresponding frame command binding.
    /// </summary>
    public virtual string Tooltip
    {
      get { return m_tooltip; }
      set { m_tooltip = value; }
    }

    /// <summary>
    /// Gets and sets the help id, that is the help id of the corresponding frame command binding.
    /// </summary>
    public virtual int HelpID
    {
      get { return m_helpId; }
      set { m_helpId = value; }
    }

    /// <summary>
    /// Gets and sets the icon id, that is the icon id of the corresponding frame command binding.
    /// </summary>
    public virtual int IconID
    {
      // Reads and writes go through IconId, so the getter falls back to the command id while no
      // explicit icon id is set.
      get { return IconId; }
      set { IconId = value; }
    }

    /// <summary>
    /// Gets and sets the category, that is the category of the corresponding frame command binding.
    /// </summary>
    public virtual string Category
    {
      get { return m_category; }
      set { m_category = value; }
    }

    /// <summary>
    /// Gets and sets whether or not this button has a grouping separator.
    /// </summary>
    public virtual bool BeginGroup
    {
      get { return m_beginGroup; }
      set { m_beginGroup = value; }
    }

    /// <summary>
    /// Gets and sets the visibility, that is the visibility of the corresponding frame command binding.
    /// </summary>
    public virtual bool Visible
    {
      get { return m_visible; }
      set { m_visible = value; }
    }

    /// <summary>
    /// Sets the button icon.
    /// </summary>
    public virtual System.Drawing.Icon Icon
    {
      set
      {
        if (null != value)
        {
          // An icon without a native handle is ignored.
          if (System.IntPtr.Zero != value.Handle)
          {
            var id = IconId;
            // With an icon id, which falls back to the command id, the frame image is replaced.
            // Without one a temporary icon is registered once; later icons are ignored while
            // m_tempIconId is non-zero.
            if (0 != id)
            {
              Frame.SetIcon(id, value);
            }
            else if (0 == m_tempIconId)
            {
              m_tempIconId = Frame.AddTemporaryIcon(value);
            }
          }
        }
      }
    }

    /// <summary>
    /// Sets the button bitmap.
    /// </summary>
    public virtual System.Drawing.Bitmap Bitmap
    {
      set
      {
        if (null != value)
        {
          var id = IconId;
          // Same rule as the Icon setter: a non-zero icon id replaces the frame image, otherwise
          // only the first bitmap is registered as a temporary icon.
          if (0 != id)
          {
            Frame.SetBitmap(id, value);
          }
          else if (0 == m_tempIconId)
          {
            m_tempIconId = Frame.AddTemporaryBitmap(value);
          }
        }
      }
    }

    // Implementation of the IDsMenuButton interface

    /// <summary>
    /// Gets and sets the key.
    /// </summary>
    /// <remarks>
    /// The key is only used by the <see cref="HasKey"/> method.
    /// </remarks>
    public string Key
    {
      get { return m_key; }
      set { m_key = value; }
    }

    /// <summary>
    /// Gets the command id.
    /// </summary>
    public int CommandId
    {
      get { return m_commandId; }
    }

    /// <summary>
    /// Gets and sets if this menu item is visible.
    /// </summary>
    public bool IsVisible
    {
      get { return m_visible; }
      set { m_visible = value; }
    }

    /// <summary>
    /// Gets and sets if this menu item is enabled.
    /// </summary>
    public bool IsEnabled
    {
      get { return m_enabled; }
      set { m_enabled = value; }
    }

    /// <summary>
    /// Gets and sets if this menu item is checked.
    /// </summary>
    public bool IsChecked
    {
      get { return m_checked; }
      set { m_checked = value; }
    }

    /// <summary>
    /// Gets and sets the help id.
    /// </summary>
    public int HelpId
    {
      get { return m_helpId; }
      set { m_helpId = value; }
    }

    /// <summary>
    /// Gets and sets the icon id.
    /// </summary>
    public int IconId
    {
      // Example: m_iconId 0 and command id 1234 returns 1234; m_iconId 55 returns 55.
      get { return (0 != m_iconId) ? m_iconId : m_commandId; }
      set { m_iconId = value; }
    }

    /// <summary>
    /// Gets and sets the shortcut key.
    /// </summary>
    public int ShortcutKey
    {
      get { return m_shortcutKey; }
      set { m_shortcutKey = value; }
    }

    /// <summary>
    /// Gets and sets user data associated with this menu item.
    /// </summary>
    public object UserData
    {
      get { return m_userData; }
      set { m_userData = value; }
    }

    /// <summary>
    /// Gets and sets the 'Execute' method of this menu item.
    /// </summary>
    public System.Action<torneTec.Common.ContextMenuService.IDsMenuButton, torneTec.Common.ContextMenuService.IDsMenuContext> Execute
    {
      get { return m_executeAction; }
      set { m_executeAction = value; }
    }

    /// <summary>
    /// Gets and sets the 'UpdateState' method of this menu item.
    /// </summary>
    public System.Action<torneTec.Common.ContextMenuService.IDsMenuButton, torneTec.Common.ContextMenuService.IDsMenuContext> UpdateState
    {
      get { return m_updateStateAction; }
      set { m_updateStateAction = value; }
    }

    // Helper

    private void AdviseEvents(torneTec.XDeskFrameLib2.IXFToolbarButton button)
    {
      if (0 == CommandID)
      {
        button.AdviseEvents(this);
      }
    }

    /// <summary>
    /// Advises callback interface for button events.
    /// </summary>
    /// <param name="events">
    /// The callback interface for button events to advise.
    /// </param>
    public void AdviseEvents(torneTec.Common.ContextMenuService.Com.IDsMenuButtonEvents events)
    {
      m_buttonEventSink = events;
    }

    /// <summary>
    /// Unadvises callback interface for button events.
    /// </summary>
    public void UnadviseEvents()
    {
      m_buttonEventSink = null;
    }

    /// <summary>
    /// Updates state of associated control.
    /// </summary>
    /// <param name="button">
    /// The associated control.
    /// </param>
    void torneTec.XDeskFrameLib2.IXFToolbarButtonEvents.UpdateState(torneTec.XDeskFrameLib2.IXFToolbarButton button)
    {
      // Subscribers decide enabled and checked state first; the UpdateState action and the event
      // sink run afterwards and can override it through SetProperties.
      if (null != UpdateCommandState)
      {
        // A fresh args object is used, and OnUpdateCommandState clears both flags if a handler
        // throws.
        var args = new torneTec.Common.FrameComponent.UpdateCommandStateEventArgs(0);
        OnUpdateCommandState(this, args);
        button.IsEnabled = (args.IsEnabled ? 1 : 0);
        button.IsChecked = (args.IsChecked ? 1 : 0);
      }
      try
      {
        if (null != UpdateState)
        {
          UpdateState(this, m_context);
          // The action may have changed the fields, so they are pushed to the control again.
          SetProperties(button);
        }
        var eventSink = m_buttonEventSink;
        if (null != eventSink)
        {
          eventSink.UpdateState(this, m_context);
          SetProperties(button);
        }
      }
      catch (System.Exception x)
      {
        // Any failure in the action or the sink disables the control, leaving it as set by the
        // handlers above in all other respects.
        Log.Exception(x, null, @"d:\_build\_work\197\s\Sources\BaseLibraries\XDeskBaseLibraries\ComponentKernelNET\Sources\MenuButton.cpp", 310);
        button.IsEnabled = 0;
      }
    }

    /// <summary>
    /// Executes associated control.
    /// </summary>
    /// <param name="button">
    /// The associated control to execute.
    /// </param>
    void torneTec.XDeskFrameLib2.IXFToolbarButtonEvents.Execute(torneTec.XDeskFrameLib2.IXFToolbarButton button)
    {
      // Runs the same path as a binding execution, so failures are logged and never reach the
      // toolbar.
      OnExecuted(this, System.EventArgs.Empty);
    }

    /// <summary>
    /// Sets if this menu item is the default one.
    /// </summary>
    /// <param name="value">
    /// Whether or not this menu item is the default one.
    /// </param>
    internal void SetDefaultItem(bool value)
    {
      m_defaultItem = value;
    }

    /// <summary>
    /// Empty strings are skipped so the control keeps its own text; the numeric and flag properties
    /// are always overwritten. The raw m_iconId is sent, not the IconId fallback.
    /// </summary>
    private void SetProperties(torneTec.XDeskFrameLib2.IXFToolbarButton button)
    {
      if (!string.IsNullOrEmpty(m_caption))
      {
        button.Title = m_caption;
      }
      if (!string.IsNullOrEmpty(m_description))
      {
        button.Description = m_description;
      }
      if (!string.IsNullOrEmpty(m_tooltip))
      {
        button.Tooltip = m_tooltip;
      }
      if (!string.IsNullOrEmpty(m_category))
      {
        button.Category = m_category;
      }
      button.HelpId = m_helpId;
      button.IconId = m_iconId;
      button.TempIconId = m_tempIconId;
      button.ShortcutKey = m_shortcutKey;
      // The toolbar interface takes flags as ints: 1 for true, 0 for false.
      button.Visible = m_visible ? 1 : 0;
      button.IsEnabled = m_enabled ? 1 : 0;
      button.IsChecked = m_checked ? 1 : 0;
      button.IsDefaultItem = m_defaultItem ? 1 : 0;
      button.BeginGroup = m_beginGroup ? 1 : 0;
    }

    private void OnExecuted(object sender, EventArgs args)
    {
      try
      {
        // Order: Executed subscribers, then the Execute action, then the event sink. An exception
        // from an earlier step skips the later ones.
        RaiseExecuted(sender, args);
        if (null != Execute)
        {
          Execute(this, m_context);
        }
        // The sink is read into a local so that a concurrent UnadviseEvents cannot null it between
        // the check and the call.
        var eventSink = m_buttonEventSink;
        if (null != eventSink)
        {
          eventSink.Execute(this, m_context);
        }
      }
      catch (System.Exception x)
      {
        Log.Exception(x, null, @"d:\_build\_work\197\s\Sources\BaseLibraries\XDeskBaseLibraries\ComponentKernelNET\Sources\MenuButton.cpp", 237);
      }
    }

    private void OnUpdateCommandState(object sender, torneTec.Common.FrameComponent.UpdateCommandStateEventArgs args)
    {
      // Without subscribers the command counts as enabled; the checked flag is left as the args
      // object had it.
      if (null != UpdateCommandState)
      {
        try
        {
          RaiseUpdateCommandState(sender, args);
        }
        catch (System.Exception x)
        {
          Log.Exception(x, null, @"d:\_build\_work\197\s\Sources\BaseLibraries\XDeskBaseLibraries\ComponentKernelNET\Sources\MenuButton.cpp", 269);
          // A failing handler leaves the command disabled and unchecked instead of partly updated.
          args.IsEnabled = false;
          args.IsChecked = false;
        }
      }
      else
      {
        args.IsEnabled = true;
      }
    }

    private bool HaveUpdateCommandStateEvents()
    {
      return (null != UpdateCommandState);
    }

    private const uint MF_GRAYED = 0x1;
    private const uint MF_CHECKED = 0x8;

    private torneTec.Common.FrameComponent.FrameCommandBinding m_binding;
    private torneTec.Common.ContextMenuService.IDsMenuContext m_context;
    private int m_commandId;
    private int m_iconId;
    private int m_tempIconId;
    private int m_shortcutKey;
    private int m_helpId;
    private bool m_beginGroup;
    private bool m_visible;
    private bool m_enabled;
    private bool m_checked;
    private bool m_defaultItem;
    private string m_caption;
    private string m_description;
    private string m_tooltip;
    private string m_category;
    private string m_key;
    private object m_userData;
    private System.Action<torneTec.Common.ContextMenuService.IDsMenuButton, torneTec.Common.ContextMenuService.IDsMenuContext> m_executeAction;
    private System.Action<torneTec.Common.ContextMenuService.IDsMenuButton, torneTec.Common.ContextMenuService.IDsMenuContext> m_updateStateAction;
    private torneTec.Common.ContextMenuService.Com.IDsMenuButtonEvents m_buttonEventSink;
  }
}
