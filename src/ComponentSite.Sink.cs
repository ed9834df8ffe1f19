namespace torneTec.XDeskFrame.Component
{
    /// <summary>
    /// The other part of ComponentSite: the document types waiting for registration, the shutdown
    /// arguments, the backstage windows and the host's messages.
    /// </summary>
    internal partial class ComponentSite
    {
        
        private System.Collections.Generic.List<DocumentType> m_documentTypesCreated;
        
        private torneTec.Common.FrameComponent.ShutdownEventArgs CreateShutdownEventArgs()
        {
            return new torneTec.Common.FrameComponent.ShutdownEventArgs();
        }
        
        /// <summary>
        /// Turns every pending (tab id, factory) entry into a backstage window site and hands the
        /// factory's window to the host's ribbon. The pending list is emptied, so a second call
        /// creates nothing twice.
        /// </summary>
        internal void CreateBackstageWindows()
        {
            System.Collections.Generic.List<System.Tuple<int, System.Func<int, object>>> windowsToCreate = m_backstageWindowsToCreate;
            if ((null == windowsToCreate))
            {
                return;
            }
            if ((null == m_backstageWindows))
            {
                m_backstageWindows = new System.Collections.Generic.List<BackstageWindowSite>();
            }
            foreach (System.Tuple<int, System.Func<int, object>> pending in windowsToCreate)
            {
                BackstageWindowSite site = new BackstageWindowSite(pending.Item1);
                object window = pending.Item2(pending.Item1);
                // The window gets its site as a document window does through IDocumentWindow.SetSite.
                torneTec.Common.FrameComponent.IBackstageWindow backstageWindow = (window as torneTec.Common.FrameComponent.IBackstageWindow);
                if ((null != backstageWindow))
                {
                    backstageWindow.SetSite(site);
                }
                Frame.Ribbon.AddBackstageTabWindow(pending.Item1, window);
                m_backstageWindows.Add(site);
            }
            windowsToCreate.Clear();
        }
        
        /// <summary>
        /// A command the host executes reaches the binding of that command id.
        /// </summary>
        void torneTec.XDeskFrameLib2.IMessageSink.OnCommand(int nID, out int pbHandled)
        {
            torneTec.Common.FrameComponent.FrameCommandBinding binding = TryGetBinding(nID);
            pbHandled = 0;
            if ((null != binding))
            {
                binding.OnExecuted(this);
                pbHandled = 1;
            }
        }
        
        /// <summary>
        /// A state query raises UpdateCommandState on the binding and answers enabled and checked.
        /// </summary>
        void torneTec.XDeskFrameLib2.IMessageSink.OnUpdateCommandUI(int nID, out int pbEnabled, out int pbChecked, out int pbHandled)
        {
            torneTec.Common.FrameComponent.FrameCommandBinding binding = TryGetBinding(nID);
            pbEnabled = 0;
            pbChecked = 0;
            pbHandled = 0;
            if ((null != binding))
            {
                torneTec.Common.FrameComponent.UpdateCommandStateEventArgs e = new torneTec.Common.FrameComponent.UpdateCommandStateEventArgs(nID);
                binding.OnUpdateCommandState(this, e);
                pbEnabled = (e.IsEnabled ? 1 : 0);
                pbChecked = (e.IsChecked ? 1 : 0);
                pbHandled = 1;
            }
        }
        
        /// <summary>
        /// A control notification reaches the toolbar control with that command id.
        /// </summary>
        void torneTec.XDeskFrameLib2.IMessageSink.OnControlNotify(int nID, int nCode, out int pbHandled)
        {
            pbHandled = 0;
            System.Collections.Generic.List<ToolbarControl> toolbarControls = m_toolbarControls;
            if ((null != toolbarControls))
            {
                foreach (ToolbarControl toolbarControl in toolbarControls)
                {
                    if (((toolbarControl.CommandID == nID) 
                                && toolbarControl.OnNotification(nCode)))
                    {
                        pbHandled = 1;
                        break;
                    }
                }
            }
        }
    }
}
