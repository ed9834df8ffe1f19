using System;

using torneTec.XDeskFrameLib2;


namespace torneTec.XDeskFrame.Component
{
  /// <summary>
  /// Base class for toolbar controls inside a ribbon pane ar a <see cref="ToolBar"/> inside a container window.
  /// </summary>
  internal abstract class ToolbarControl : Common.FrameComponent.IMenuItem
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="ToolbarControl"/> class.
    /// </summary>
    /// <param name="commandId">Command identifier.</param>
    public ToolbarControl(int commandId)
    {
      // Every control owns exactly one binding; its command id is fixed for the control's lifetime
      // and also acts as the fallback icon id.
      m_Binding = new Common.FrameComponent.FrameCommandBinding(commandId);
      m_Binding.UpdateCommandState +=
        new EventHandler<Common.FrameComponent.UpdateCommandStateEventArgs>(OnUpdateCommandState);
    }

    internal abstract bool OnNotification(int nCode);

    internal abstract void DetachControl();


    /// <summary>
    /// Gets the associated menu command identifier.
    /// </summary>
    /// <value>Command identifier given in the constructor.</value>
    public virtual int CommandID
    {
      get { return m_Binding.CommandID; }
    }


    /// <summary>
    /// Gets or sets the caption.
    /// </summary>
    /// <value>
    /// The text that will be displayed in the toolbar control and the associated ribbon item.
    /// Is the complete text that should be displayed in the user interface. No placeholders for command identifiers are available; placeholders in the text will not be replaced.
    /// If your text contains one or more ampersand (&amp;) characters, the next character of the string will be the access key.
    /// To display an ampersand (&amp;) instead of creating an access key, you have to use two successive ampersand (&amp;) characters.
    /// </value> 
    public virtual string Caption
    {
      // Every property goes through GetControl, so in a derived control like ComboBox a detached
      // or invalid native control makes these accessors throw.
      get { return GetControl().Title; }
      set { GetControl().Title = value; }
    }


    /// <summary>
    /// Gets or sets the description.
    /// </summary>
    /// <value>If the title is shortened in some UIs, the description can be displayed in addition. Please make sure to also set the category so that UIs that need this information get non-empty category/non-empty description pairs to display.
    /// If the basic name (without prefix for toolbar groups) of the controls is empty or contains a ':' character, the first non-empty category/non-empty description _string pair without a ':' displayed in the UI is used.
    /// If all are empty or not valid, the Title is used.
    /// </value>
    public virtual string Description
    {
      get { return GetControl().Description; }
      set { GetControl().Description = value; }
    }


    /// <summary>
    /// Gets or sets the tooltip.
    /// </summary>
    /// <value>The tooltip to be shown when the mouse hovers over the toolbar control.
    /// If this element has a non-empty tooltip returned, it will be used for the ToolTip support.
    /// Defining empty string turns off tooltips.
    /// </value>
    public virtual string Tooltip
    {
      get { return GetControl().Tooltip; }
      set { GetControl().Tooltip = value; }
    }


    /// <summary>
    /// Gets or sets the help context identifier.
    /// </summary>
    /// <value>Help context identifier which will be passed to your help app.</value>
    public virtual int HelpID
    {
      get { return GetControl().HelpId; }
      set { GetControl().HelpId = value; }
    }


    /// <summary>
    /// Gets or sets the icon identifier.
    /// </summary>
    /// <value>Icon identifier, see also <seealso cref="IFrame.AddTemporaryIcon"/>.</value>
    public virtual int IconID
    {
      get { return GetControl().IconId; }
      set { GetControl().IconId = value; }
    }


    /// <summary>
    /// Sets an icon.
    /// </summary>
    /// <value>The icon to show for the control. If the <see cref="IFrame.AddTemporaryIcon"/> method fails off/not enough handle space the icon will not be set.</value>
    public virtual System.Drawing.Icon Icon
    {
      set
      {
        if (null != value)
        {
          // An icon without a native handle is ignored without any error.
          var handle = value.Handle;
          if (System.IntPtr.Zero != handle)
          {
            // An existing icon slot is overwritten in place; a new temporary icon is only added
            // when neither IconID nor CommandID is nonzero.
            var iconId = GetIconId();
            if (0 != iconId)
            {
              Frame.SetIcon(iconId, value);
            }
            else
            {
              var tempIconId = Frame.AddTemporaryIcon(value);
              if (0 != tempIconId)
              {
                // A zero id means AddTemporaryIcon failed, and the control keeps its previous
                // image.
                GetControl().TempIconId = tempIconId;
              }
            }
          }
        }
      }
    }


    /// <summary>
    /// Sets a bitmap.
    /// </summary>
    /// <value>The bitmap to show for the control. If the <see cref="IFrame.AddTemporaryBitmap"/> method fails off/not enough handle space the bitmap will not be set.</value>
    public virtual System.Drawing.Bitmap Bitmap
    {
      set
      {
        if (null != value)
        {
          // Same rules as the Icon setter, but a bitmap has no handle to check first.
          var iconId = GetIconId();
          if (0 != iconId)
          {
            Frame.SetBitmap(iconId, value);
          }
          else
          {
            var tempIconId = Frame.AddTemporaryBitmap(value);
            if (0 != tempIconId)
            {
              GetControl().TempIconId = tempIconId;
            }
          }
        }
      }
    }


    /// <summary>
    /// Gets or sets the category.
    /// </summary>
    /// <value>The user interface supports grouping toolbar controls by their categories. This works only in case the controls will be listed (e.g. not in the ribbon pane).
    /// The category is displayed in the Toolbar Customize and Context Toolbar Customize dialogs
    /// as section label of the combo box entries list. Try to keep Category and Description short, as they are both displayed in a single line.
    /// </value>
    public virtual string Category
    {
      get { return GetControl().Category; }
      set { GetControl().Category = value; }
    }


    /// <summary>
    /// Gets or sets a value indicating whether the control begins a group.
    /// </summary>
    /// <value>
    /// True if the control begins a group, false otherwise.
    /// If this property is true, the control is drawn with some space to the previous control. It can have a lesser or greater space, depending on the platform and window layout.
    /// </value>
    public virtual bool BeginGroup
    {
      // The native side stores flags as integers; any nonzero value reads as true, and true is
      // always written as 1.
      get { return (0 != GetControl().BeginGroup); }
      set { GetControl().BeginGroup = value ? 1 : 0; }
    }


    /// <summary>
    /// Gets or sets a value indicating whether the control is visible.
    /// </summary>
    /// <value>
    /// True if the control is visible; otherwise, false.
    /// </value>
    public virtual bool Visible
    {
      get { return (0 != GetControl().Visible); }
      set { GetControl().Visible = value ? 1 : 0; }
    }


    /// <summary>
    /// Occurs for each command for which the window handles command updates. You can update the state of a menu item. If the event occurs, the menu item will be disabled first.
    /// Please do not change anything in the arguments.
    /// </summary>
    public virtual event EventHandler<Common.FrameComponent.UpdateCommandStateEventArgs> UpdateCommandState;


    /// <summary>
    /// Raises the <see cref="UpdateCommandState"/> event.
    /// </summary>
    /// <param name="value0">Source of the event.</param>
    /// <param name="value1">Event data to get command identifier, IsEnabled, and IsChecked.</param> 
    protected virtual void raise_UpdateCommandState(object value0, Common.FrameComponent.UpdateCommandStateEventArgs value1)
    {
      var handler = UpdateCommandState;
      if (handler != null)
      {
        handler(value0, value1);
      }
    }


    protected abstract IXFToolbarControl GetControl();

    internal Common.FrameComponent.FrameCommandBinding TryGetBinding(int commandId)
    {
      Common.FrameComponent.FrameCommandBinding binding;
      if (m_Binding.CommandID == commandId)
      {
        binding = m_Binding;
      }
      else
      {
        binding = null;
      }
      return binding;
    }


    private void OnUpdateCommandState(Object sender, Common.FrameComponent.UpdateCommandStateEventArgs args)
    {
      // Same policy as the backstage site: with no handlers the command is enabled, and a throwing
      // handler is logged and leaves it disabled and unchecked.
      if (null != UpdateCommandState)
      {
        try
        {
          raise_UpdateCommandState(sender, args);
        }
        catch (Exception exception)
        {
          Log.Exception(exception, null, "d:\\_build\\_work\\197\\s\\Sources\\BaseLibraries\\XDeskBaseLibraries\\ComponentKernelNET\\Sources\\ToolbarControl.cpp", 86);
          args.IsEnabled = false;
          args.IsChecked = false;
        }
      }
      else
      {
        args.IsEnabled = true;
      }
    }

    /// <summary>
    /// IconID 0 means "not set", so the command id is used as the icon slot. For example, IconID 0
    /// with CommandID 4711 gives slot 4711.
    /// </summary>
    private int GetIconId()
    {
      var iconId = IconID;
      if (0 != iconId)
      {
        return iconId;
      }
      else
      {
        return CommandID;
      }
    }


    private Common.FrameComponent.FrameCommandBinding m_Binding;
  }
}
