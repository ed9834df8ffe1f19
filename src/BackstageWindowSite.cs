using System;

using torneTec.Common.FrameComponent;
using torneTec.XDeskFrameLib2;

namespace torneTec.XDeskFrame.Component
{
  /// <summary>
  /// Provides the <see cref="IBackstageWindowSite"/> interface.
  /// </summary>
  internal class BackstageWindowSite : BaseWindowSite, IBackstageWindowSite
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="BackstageWindowSite"/> class.
    /// </summary>
    /// <param name="commandId">Contains the command identifier of the associated tab item.</param>
    internal BackstageWindowSite(int commandId)
    {
      // The binding ties this site to the command id of its backstage tab; TryGetBinding matches
      // against that same id.
      m_Binding = new FrameCommandBinding(commandId);
      m_Binding.UpdateCommandState +=
        new EventHandler<UpdateCommandStateEventArgs>(OnUpdateCommandState);
    }


    /// <summary>
    /// Activates the backstage window.
    /// </summary>
    public virtual void Activate()
    {
      // Frame.Ribbon may be null, for example with no ribbon UI; in that case Activate and
      // CloseBackstage do nothing.
      IXFRibbon ribbon = Frame.Ribbon;
      if (null != ribbon)
      {
        ribbon.ActivateBackstageTabWindow(m_Binding.CommandID);
      }
    }


    /// <summary>
    /// Closes the backstage and returns to the document window.
    /// </summary>
    public virtual void CloseBackstage()
    {
      IXFRibbon ribbon = Frame.Ribbon;
      if (null != ribbon)
      {
        ribbon.CloseBackstageView();
      }
    }


    /// <summary>
    /// Occurs for each command for which the window handles command updates. You can update the state of a button. If the event occurs, the button will be disabled first.
    /// Please do not change anything in the arguments.
    /// </summary>
    public virtual event EventHandler<UpdateCommandStateEventArgs> UpdateButtonState;


    /// <summary>
    /// Raises the <see cref="UpdateButtonState"/> event.
    /// </summary>
    /// <param name="value0">Source of the event.</param>
    /// <param name="value1">Event data to get command identifier, IsEnabled, and IsChecked.</param>
    protected virtual void raise_UpdateButtonState(object value0, UpdateCommandStateEventArgs value1)
    {
      var handler = UpdateButtonState;
      if (handler != null)
      {
        handler(value0, value1);
      }
    }


    /// <summary>
    /// Returns the binding only for this site's own command id and null for any other id, so a
    /// caller can ask each site in turn.
    /// </summary>
    internal FrameCommandBinding TryGetBinding(int commandId)
    {
      FrameCommandBinding binding;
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


    private void OnUpdateCommandState(Object sender, UpdateCommandStateEventArgs args)
    {
      // With no subscribers the command is forced to enabled, so a backstage button without a
      // handler stays usable.
      if (null != UpdateButtonState)
      {
        try
        {
          raise_UpdateButtonState(sender, args);
        }
        catch (Exception exception)
        {
          // A throwing handler must not reach the native caller; the exception is logged and the
          // button is shown disabled and unchecked.
          Log.Exception(exception, null, "d:\\_build\\_work\\197\\s\\Sources\\BaseLibraries\\XDeskBaseLibraries\\ComponentKernelNET\\Sources\\BackstageWindowSite.cpp", 58);
          args.IsEnabled = false;
          args.IsChecked = false;
        }
      }
      else
      {
        args.IsEnabled = true;
      }
    }

    private FrameCommandBinding m_Binding;
  }
}
