namespace torneTec.XDeskFrame.Component
{
    /// <summary>
    /// Manages a ConfigurationDesk status bar.
    /// </summary>
    internal class StatusBar : torneTec.Common.FrameComponent.IStatusBar
    {
        
        private System.Collections.Generic.Dictionary<string, StatusBarPane> m_panes;
        
        private torneTec.XDeskFrameLib2._Statusbar2 m_statusBar;
        
        /// <summary>
        /// Creates a wrapper for a native status bar.
        /// </summary>
        /// <param name="statusBar">
        /// native status bar
        /// </param>
        public StatusBar(torneTec.XDeskFrameLib2._Statusbar2 statusBar)
        {
            m_statusBar = statusBar;
            m_panes = new System.Collections.Generic.Dictionary<string, StatusBarPane>();
        }
        
        /// <summary>
        /// Gets or sets the displayed text of the status bar.
        /// </summary>
        /// <returns>
        /// status text
        /// </returns>
        public virtual string Text
        {
            get
            {
                return m_statusBar.Text;
            }
            set
            {
                m_statusBar.Text = value;
            }
        }
        
        /// <summary>
        /// Gets a pane with a certain name.
        /// </summary>
        /// <param name="name">
        /// name of pane
        /// </param>
        /// <returns>
        /// status bar pane
        /// </returns>
        public virtual torneTec.Common.FrameComponent.IStatusBarPane GetPane(string name)
        {
            torneTec.Common.FrameComponent.IStatusBarPane pane = null;
            // This differs from TryGetPane: an unknown name or an unsupported pane type throws
            // IndexOutOfRangeException here instead of returning null.
            if ((false == TryGetPane(name, out pane)))
            {
                throw new System.IndexOutOfRangeException();
            }
            return pane;
        }
        
        /// <summary>
        /// Gets a pane with with specific name.
        /// </summary>
        /// <param name="name">
        /// name of pane
        /// </param>
        /// <returns>
        /// information about a status bar pane
        /// </returns>
        [return: System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U1)]
        public virtual bool TryGetPane(string name, out torneTec.Common.FrameComponent.IStatusBarPane pane)
        {
            bool found = false;
            pane = null;
            StatusBarPane statusBarPane = null;
            // Panes are cached by name, so repeated lookups return the same wrapper and skip the
            // native search.
            if (m_panes.TryGetValue(name, out statusBarPane))
            {
                pane = statusBarPane;
                found = true;
            }
            else
            {
                statusBarPane = null;
                // Any exception from the native lookup is swallowed and treated as "no such pane",
                // so this method reports failure instead of throwing.
                try
                {
                    // A negative index from Find means no pane with that name exists.
                    int i = m_statusBar.StatusbarPanes2.Find(name);
                    if ((0 <= i))
                    {
                        torneTec.XDeskFrameLib2._StatusbarPaneBase paneBase = m_statusBar.StatusbarPanes2.Item(i);
                        if ((null != paneBase))
                        {
                            torneTec.XDeskFrameLib2._StatusbarExtendedTextPane textPane = (paneBase as torneTec.XDeskFrameLib2._StatusbarExtendedTextPane);
                            if ((null != textPane))
                            {
                                statusBarPane = new StatusBarPane(textPane);
                            }
                            else
                            {
                                // Only extended text and progress panes are wrapped. Any other
                                // pane type makes the lookup return false and is not cached, so it
                                // is searched again next time.
                                torneTec.XDeskFrameLib2._StatusbarExtendedProgressPane progressPane = (paneBase as torneTec.XDeskFrameLib2._StatusbarExtendedProgressPane);
                                if ((null != progressPane))
                                {
                                    statusBarPane = new StatusBarProgressPane(progressPane);
                                }
                            }
                        }
                    }
                }
                catch (System.Exception)
                {
                }
                if ((null != statusBarPane))
                {
                    // Only successful lookups are cached, so a pane added to the native bar later
                    // can still be found by a later call.
                    m_panes[name] = statusBarPane;
                    pane = statusBarPane;
                    found = true;
                }
            }
            return found;
        }
        
        /// <summary>
        /// Disconnect a status bar from its native status bar.
        /// </summary>
        internal void Disconnect()
        {
            // Every cached wrapper is disconnected before the cache is cleared. After that,
            // lookups build new wrappers from the native bar.
            foreach (StatusBarPane pane in m_panes.Values)
            {
                pane.Disconnect();
            }
            m_panes.Clear();
        }
    }
}
