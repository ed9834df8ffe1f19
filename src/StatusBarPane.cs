namespace torneTec.XDeskFrame.Component
{
    /// <summary>
    /// Wraps a native status bar pane found by name.
    /// </summary>
    internal class StatusBarPane : torneTec.Common.FrameComponent.IStatusBarPane
    {
        
        private torneTec.XDeskFrameLib2._StatusbarPaneBase m_pane;
        
        internal StatusBarPane(torneTec.XDeskFrameLib2._StatusbarExtendedTextPane pane)
        {
            m_pane = pane;
        }
        
        protected StatusBarPane(torneTec.XDeskFrameLib2._StatusbarPaneBase pane)
        {
            m_pane = pane;
        }
        
        /// <summary>
        /// Drops the native pane.
        /// </summary>
        internal void Disconnect()
        {
            m_pane = null;
        }
    }
    
    /// <summary>
    /// Wraps a native progress pane.
    /// </summary>
    internal class StatusBarProgressPane : StatusBarPane
    {
        
        internal StatusBarProgressPane(torneTec.XDeskFrameLib2._StatusbarExtendedProgressPane pane) : base(pane)
        {
        }
    }
}
