using System;

using torneTec.Common.FrameComponent;
using torneTec.Common.HelpAccess;

namespace torneTec.XDeskFrame.Component
{
  /// <summary>
  /// Base class for site objects like <see cref="BackstageWindowSite"/>
  /// <see cref="ContainerWindowSite"/>, <see cref="DocWindowSite"/> and <see cref="PaneWindowSite"/>.
  /// </summary>
  internal abstract class BaseWindowSite
  {
    protected BaseWindowSite()
    {
      m_IsActive = false;
      m_HelpID = 0;
    }

    /// <summary>
    /// Gets or sets a help context identifier
    /// which will be used if the backstage window handles help request events.
    /// </summary>
    /// <value>Value must not be zero.</value>
    /// See also <see cref="IDocWindowSite.HelpID"/>.
    public virtual int HelpID
    {
      get { return m_HelpID; }
      set { m_HelpID = value; }
    }


    /// <summary>
    /// Gets a value indicating whether the window has already been activated.
    /// </summary>
    public virtual bool IsActive
    {
      get { return m_IsActive; }
    }


    /// <summary>
    /// Occurs when the window has been activated.
    /// </summary>
    public virtual event EventHandler<EventArgs> Activated;

    /// <summary>
    /// Raises the <see cref="Activated"/> event.
    /// </summary>
    /// <param name="value0">Source of the event.</param>
    /// <param name="value1">Event data that is empty.</param>
    protected virtual void raise_Activated(object value0, EventArgs value1)
    {
      // Copying the delegate to a local first means a handler removed on another thread between
      // the null check and the call cannot cause a null invocation.
      var handler = Activated;
      if (handler != null)
      {
        handler(value0, value1);
      }
    }

    /// <summary>
    /// Occurs when the window is deactivating.
    /// </summary>
    public virtual event EventHandler<EventArgs> Deactivating;


    /// <summary>
    /// Raises the <see cref="Deactivating"/> event.
    /// </summary>
    /// <param name="value0">Source of the event.</param>
    /// <param name="value1">Event data that is empty.</param>
    protected virtual void raise_Deactivating(object value0, EventArgs value1)
    {
      var handler = Deactivating;
      if (handler != null)
      {
        handler(value0, value1);
      }
    }


    /// <summary>
    /// Occurs when the component has freed all the site data.
    /// </summary>
    public virtual event EventHandler<EventArgs> Destroying;


    /// <summary>
    /// Raises the <see cref="Destroying"/> event.
    /// </summary>
    /// <param name="value0">Source of the event.</param>
    /// <param name="value1">Event data that is empty.</param>
    protected virtual void raise_Destroying(object value0, EventArgs value1)
    {
      var handler = Destroying;
      if (handler != null)
      {
        handler(value0, value1);
      }
    }


    /// <summary>
    /// Occurs when F1 is pressed for the window if the F1 button is not set.
    /// </summary>
    public virtual event EventHandler<HelpRequestedEventArgs> HelpRequested;

    /// <summary>
    /// Raises the <see cref="HelpRequested"/> event.
    /// </summary>
    /// <param name="value0">Source of the event.</param>
    /// <param name="value1">Event data with Handled property and actual HelpID.</param>
    protected virtual void raise_HelpRequested(object value0, HelpRequestedEventArgs value1)
    {
      var handler = HelpRequested;
      if (handler != null)
      {
        handler(value0, value1);
      }
    }


    internal virtual void OnActivated()
    {
      // The flag is set before raising so that Activated handlers already see IsActive as true.
      m_IsActive = true;
      raise_Activated(this, EventArgs.Empty);
    }

    internal void OnDeactivating()
    {
      // Deactivating is raised while IsActive is still true; the flag drops only after all
      // handlers have run.
      raise_Deactivating(this, EventArgs.Empty);
      m_IsActive = false;
    }


    internal bool OnCommandHelp()
    {
      // Help is resolved in three steps: a handler that sets Handled wins, then the HelpID from
      // the event data, then this site's HelpID.
      bool handled = false;
      var eventArgs = new HelpRequestedEventArgs();
      raise_HelpRequested(this, eventArgs);
      if (eventArgs.Handled)
      {
        handled = true;
      }
      else
      {
        int helpId = eventArgs.HelpID;
        // Zero means "no id given" here, so a handler that leaves HelpID at zero falls back to the
        // site's own value.
        if (0 == helpId)
        {
          helpId = HelpID;
        }
        // When both ids are zero, or the frame has no help manager, nothing is shown and false is
        // returned so the caller can handle the request another way.
        if (0 != helpId)
        {
          IHelpManager helpManager = Frame.HelpManager;
          if (null != helpManager)
          {
            helpManager.DisplayHelp(null, helpId, HelpCommands.HELP_CONTEXT, 0);
            handled = true;
          }
        }
      }
      return handled;
    }

    internal virtual void DetachHost()
    {
      // Only Destroying is raised here; derived sites override this to release their own host
      // references.
      raise_Destroying(this, EventArgs.Empty);
    }

    private bool m_IsActive;
    private int m_HelpID;
  }
}
