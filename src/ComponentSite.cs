namespace torneTec.XDeskFrame.Component
{
    /// <summary>
    /// Implements an interface for component communication with the
    /// torneTec XDesk environment as well as several other interfaces.
    /// </summary>
    [System.Runtime.InteropServices.ClassInterfaceAttribute(System.Runtime.InteropServices.ClassInterfaceType.None)]
    [System.Runtime.InteropServices.ComVisibleAttribute(true)]
    internal partial class ComponentSite : torneTec.Common.FrameComponent.IFrameComponentSite, torneTec.Common.FrameComponent.Impl.ICreateUserInterface, torneTec.XDeskFrameLib2.IComponentInitialize, torneTec.XDeskFrameLib2.IComponentInitialize2, torneTec.XDeskFrameLib2.IComponentFinalize, torneTec.XDeskFrameLib2.IComponentFinalize2, torneTec.XDeskFrameLib2.IMessageSink
    {
        
        private System.EventHandler<System.EventArgs> m_connectToOtherComponents;
        
        /// <summary>
        /// Signals that other components should be connected here.
        /// </summary>
        public virtual event System.EventHandler<System.EventArgs> ConnectToOtherComponents
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                // Each add and remove is synchronized on the instance, so concurrent subscribers
                // do not lose one another's handlers. Delegates are immutable, so every change
                // makes a new invocation list.
                m_connectToOtherComponents = ((System.EventHandler<System.EventArgs>)(System.Delegate.Combine(m_connectToOtherComponents, value)));
            }
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                m_connectToOtherComponents = ((System.EventHandler<System.EventArgs>)(System.Delegate.Remove(m_connectToOtherComponents, value)));
            }
        }
        
        [System.Runtime.CompilerServices.SpecialName()]
        protected virtual void raise_ConnectToOtherComponents(object value0, System.EventArgs value1)
        {
            // The field is copied to a local first, so a handler removed on another thread between
            // the null check and the call cannot cause a NullReferenceException. A handler that
            // unsubscribes during the raise is still called this time.
            System.EventHandler<System.EventArgs> handler = m_connectToOtherComponents;
            if ((null != handler))
            {
                // Handlers run in subscription order, and an exception from one stops the rest. It
                // then propagates out to the host call that raised the event.
                handler(value0, value1);
            }
        }
        
        private System.EventHandler<torneTec.Common.FrameComponent.CreateUserInterfaceEventArgs> m_createUserInterface;
        
        /// <summary>
        /// Signals that your user interface elements should be created here.
        /// </summary>
        public virtual event System.EventHandler<torneTec.Common.FrameComponent.CreateUserInterfaceEventArgs> CreateUserInterface
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                m_createUserInterface = ((System.EventHandler<torneTec.Common.FrameComponent.CreateUserInterfaceEventArgs>)(System.Delegate.Combine(m_createUserInterface, value)));
            }
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                m_createUserInterface = ((System.EventHandler<torneTec.Common.FrameComponent.CreateUserInterfaceEventArgs>)(System.Delegate.Remove(m_createUserInterface, value)));
            }
        }
        
        [System.Runtime.CompilerServices.SpecialName()]
        protected virtual void raise_CreateUserInterface(object value0, torneTec.Common.FrameComponent.CreateUserInterfaceEventArgs value1)
        {
            System.EventHandler<torneTec.Common.FrameComponent.CreateUserInterfaceEventArgs> handler = m_createUserInterface;
            if ((null != handler))
            {
                handler(value0, value1);
            }
        }
        
        private System.EventHandler<System.EventArgs> m_finalizeInitialization;
        
        /// <summary>
        /// This is the recommended place to initialize you component.
        /// </summary>
        public virtual event System.EventHandler<System.EventArgs> FinalizeInitialization
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                m_finalizeInitialization = ((System.EventHandler<System.EventArgs>)(System.Delegate.Combine(m_finalizeInitialization, value)));
            }
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                m_finalizeInitialization = ((System.EventHandler<System.EventArgs>)(System.Delegate.Remove(m_finalizeInitialization, value)));
            }
        }
        
        [System.Runtime.CompilerServices.SpecialName()]
        protected virtual void raise_FinalizeInitialization(object value0, System.EventArgs value1)
        {
            System.EventHandler<System.EventArgs> handler = m_finalizeInitialization;
            if ((null != handler))
            {
                handler(value0, value1);
            }
        }
        
        private System.EventHandler<System.EventArgs> m_startupCompleted;
        
        /// <summary>
        /// Signals that all components are completely initialized. For
        /// communication with other components use this method at
        /// startup.
        /// </summary>
        public virtual event System.EventHandler<System.EventArgs> StartupCompleted
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                m_startupCompleted = ((System.EventHandler<System.EventArgs>)(System.Delegate.Combine(m_startupCompleted, value)));
            }
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                m_startupCompleted = ((System.EventHandler<System.EventArgs>)(System.Delegate.Remove(m_startupCompleted, value)));
            }
        }
        
        [System.Runtime.CompilerServices.SpecialName()]
        protected virtual void raise_StartupCompleted(object value0, System.EventArgs value1)
        {
            System.EventHandler<System.EventArgs> handler = m_startupCompleted;
            if ((null != handler))
            {
                handler(value0, value1);
            }
        }
        
        private System.EventHandler<torneTec.Common.FrameComponent.ShutdownEventArgs> m_shutdownRequest;
        
        /// <summary>
        /// Signals that the host application performs a shutdown. Check if
        /// shutdown is possible at this time in the event handler.
        /// </summary>
        public virtual event System.EventHandler<torneTec.Common.FrameComponent.ShutdownEventArgs> ShutdownRequest
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                m_shutdownRequest = ((System.EventHandler<torneTec.Common.FrameComponent.ShutdownEventArgs>)(System.Delegate.Combine(m_shutdownRequest, value)));
            }
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                m_shutdownRequest = ((System.EventHandler<torneTec.Common.FrameComponent.ShutdownEventArgs>)(System.Delegate.Remove(m_shutdownRequest, value)));
            }
        }
        
        [System.Runtime.CompilerServices.SpecialName()]
        protected virtual void raise_ShutdownRequest(object value0, torneTec.Common.FrameComponent.ShutdownEventArgs value1)
        {
            System.EventHandler<torneTec.Common.FrameComponent.ShutdownEventArgs> handler = m_shutdownRequest;
            if ((null != handler))
            {
                handler(value0, value1);
            }
        }
        
        private System.EventHandler<torneTec.Common.FrameComponent.ShutdownEventArgs> m_startShutdown;
        
        /// <summary>
        /// Signals the start of shutdown. This event can be canceled if
        /// shutdown isn't possible at this time.
        /// </summary>
        public virtual event System.EventHandler<torneTec.Common.FrameComponent.ShutdownEventArgs> StartShutdown
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                m_startShutdown = ((System.EventHandler<torneTec.Common.FrameComponent.ShutdownEventArgs>)(System.Delegate.Combine(m_startShutdown, value)));
            }
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                m_startShutdown = ((System.EventHandler<torneTec.Common.FrameComponent.ShutdownEventArgs>)(System.Delegate.Remove(m_startShutdown, value)));
            }
        }
        
        [System.Runtime.CompilerServices.SpecialName()]
        protected virtual void raise_StartShutdown(object value0, torneTec.Common.FrameComponent.ShutdownEventArgs value1)
        {
            System.EventHandler<torneTec.Common.FrameComponent.ShutdownEventArgs> handler = m_startShutdown;
            if ((null != handler))
            {
                handler(value0, value1);
            }
        }
        
        private System.EventHandler<torneTec.Common.FrameComponent.StoppedShutdownEventArgs> m_stoppedShutdown;
        
        /// <summary>
        /// Signals that the shutdown wasn't performed.
        /// </summary>
        public virtual event System.EventHandler<torneTec.Common.FrameComponent.StoppedShutdownEventArgs> StoppedShutdown
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                m_stoppedShutdown = ((System.EventHandler<torneTec.Common.FrameComponent.StoppedShutdownEventArgs>)(System.Delegate.Combine(m_stoppedShutdown, value)));
            }
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                m_stoppedShutdown = ((System.EventHandler<torneTec.Common.FrameComponent.StoppedShutdownEventArgs>)(System.Delegate.Remove(m_stoppedShutdown, value)));
            }
        }
        
        [System.Runtime.CompilerServices.SpecialName()]
        protected virtual void raise_StoppedShutdown(object value0, torneTec.Common.FrameComponent.StoppedShutdownEventArgs value1)
        {
            System.EventHandler<torneTec.Common.FrameComponent.StoppedShutdownEventArgs> handler = m_stoppedShutdown;
            if ((null != handler))
            {
                handler(value0, value1);
            }
        }
        
        private System.EventHandler<System.EventArgs> m_removeNonPersistentUserInterface;
        
        /// <summary>
        /// Signals that all non persistent user interface elements should
        /// be removed here. ConfigurationDesk controls need to be removed
        /// using the RemoveUserInterface event.
        /// </summary>
        public virtual event System.EventHandler<System.EventArgs> RemoveNonPersistentUserInterface
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                m_removeNonPersistentUserInterface = ((System.EventHandler<System.EventArgs>)(System.Delegate.Combine(m_removeNonPersistentUserInterface, value)));
            }
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                m_removeNonPersistentUserInterface = ((System.EventHandler<System.EventArgs>)(System.Delegate.Remove(m_removeNonPersistentUserInterface, value)));
            }
        }
        
        [System.Runtime.CompilerServices.SpecialName()]
        protected virtual void raise_RemoveNonPersistentUserInterface(object value0, System.EventArgs value1)
        {
            System.EventHandler<System.EventArgs> handler = m_removeNonPersistentUserInterface;
            if ((null != handler))
            {
                handler(value0, value1);
            }
        }
        
        private System.EventHandler<System.EventArgs> m_removeUserInterface;
        
        /// <summary>
        /// Signals that all managed user interface elements should be
        /// removed here. This is the only place to remove ConfigurationDesk
        /// controls (e.g. lights).
        /// </summary>
        public virtual event System.EventHandler<System.EventArgs> RemoveUserInterface
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                m_removeUserInterface = ((System.EventHandler<System.EventArgs>)(System.Delegate.Combine(m_removeUserInterface, value)));
            }
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                m_removeUserInterface = ((System.EventHandler<System.EventArgs>)(System.Delegate.Remove(m_removeUserInterface, value)));
            }
        }
        
        [System.Runtime.CompilerServices.SpecialName()]
        protected virtual void raise_RemoveUserInterface(object value0, System.EventArgs value1)
        {
            System.EventHandler<System.EventArgs> handler = m_removeUserInterface;
            if ((null != handler))
            {
                handler(value0, value1);
            }
        }
        
        private System.EventHandler<System.EventArgs> m_removeComponentConnections;
        
        /// <summary>
        /// Signals that all component connections should be removed here.
        /// </summary>
        public virtual event System.EventHandler<System.EventArgs> RemoveComponentConnections
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                m_removeComponentConnections = ((System.EventHandler<System.EventArgs>)(System.Delegate.Combine(m_removeComponentConnections, value)));
            }
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                m_removeComponentConnections = ((System.EventHandler<System.EventArgs>)(System.Delegate.Remove(m_removeComponentConnections, value)));
            }
        }
        
        [System.Runtime.CompilerServices.SpecialName()]
        protected virtual void raise_RemoveComponentConnections(object value0, System.EventArgs value1)
        {
            System.EventHandler<System.EventArgs> handler = m_removeComponentConnections;
            if ((null != handler))
            {
                handler(value0, value1);
            }
        }
        
        private System.EventHandler<System.EventArgs> m_disconnect;
        
        /// <summary>
        /// This event agregates all steps that should be performed before
        /// disconnection of a component. Use the other events to split
        /// these into smaller pieces.
        /// </summary>
        public virtual event System.EventHandler<System.EventArgs> Disconnect
        {
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add
            {
                m_disconnect = ((System.EventHandler<System.EventArgs>)(System.Delegate.Combine(m_disconnect, value)));
            }
            [System.Runtime.CompilerServices.MethodImplAttribute(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove
            {
                m_disconnect = ((System.EventHandler<System.EventArgs>)(System.Delegate.Remove(m_disconnect, value)));
            }
        }
        
        [System.Runtime.CompilerServices.SpecialName()]
        protected virtual void raise_Disconnect(object value0, System.EventArgs value1)
        {
            System.EventHandler<System.EventArgs> handler = m_disconnect;
            if ((null != handler))
            {
                handler(value0, value1);
            }
        }
        
        private torneTec.Common.FrameComponent.IFrameComponent m_component;
        
        private torneTec.Common.FrameComponent.FrameCommandBindings m_commands;
        
        private Application m_application;
        
        private uint m_messageSinkCookie;
        
        private System.Collections.Generic.List<BackstageWindowSite> m_backstageWindows;
        
        private System.Collections.Generic.List<System.Tuple<int, System.Func<int, object>>> m_backstageWindowsToCreate;
        
        private System.Collections.Generic.List<ToolbarControl> m_toolbarControls;
        
        /// <summary>
        /// Gets the name of the component.
        /// </summary>
        /// <returns>
        ///  name
        /// </returns>
        public virtual string Name
        {
            get
            {
                // m_component is set to null at the end of IComponentFinalize.Disconnect, so
                // reading Name after that throws NullReferenceException.
                return m_component.Name;
            }
        }
        
        /// <summary>
        /// Returns an <see cref=" torneTec.Common.FrameComponent.IApplication  "/> object that
        /// lets your component communicate with the environment.
        /// </summary>
        /// <returns>
        ///  application
        /// </returns>
        public virtual torneTec.Common.FrameComponent.IApplication Application
        {
            get
            {
                return m_application;
            }
        }
        
        /// <summary>
        /// Gets an <see cref=" torneTec.Common.FrameComponent.FrameCommandBindings  "/> collection that is used to
        /// register event handlers for UI command events.
        /// </summary>
        /// <returns>
        ///  commands
        /// </returns>
        public virtual torneTec.Common.FrameComponent.FrameCommandBindings Commands
        {
            get
            {
                return m_commands;
            }
            set
            {
                // A null binding collection is rejected because TryGetBinding dereferences
                // m_commands without checking it.
                if ((null == value))
                {
                    throw new System.ArgumentNullException();
                }
                m_commands = value;
            }
        }
        
        public virtual torneTec.Common.FrameComponent.IFrameCommand GetCommand(int commandId)
        {
            return Frame.GetCommand(commandId);
        }
        
        public virtual torneTec.Common.FrameComponent.IKeyboardContext CreateKeyboardContext(string name)
        {
            return Frame.CreateKeyboardContext(name);
        }
        
        public virtual torneTec.Common.FrameComponent.IPredefinedFrameCommands PredefinedCommands
        {
            get
            {
                return Frame.PredefinedCommands;
            }
        }
        
        public virtual void ShowControls(int[] commandIds)
        {
            Frame.ShowControls(commandIds, true);
        }
        
        public virtual void HideControls(int[] commandIds)
        {
            Frame.ShowControls(commandIds, false);
        }
        
        /// <summary>
        /// Creates an interface for a new document type.
        /// </summary>
        /// <param name="documentTypeId">
        /// ID of command that should be sent to the component if a document
        /// of this type is opened or closed.
        /// </param>
        /// <returns>
        /// Document type interface.
        /// </returns>
        /// <remarks>
        /// The ID must be in range 38100..38199.
        ///  </remarks>
        public virtual torneTec.Common.FrameComponent.IDocumentType CreateDocumentType(int documentTypeId)
        {
            // The upper bound is exclusive, so 38199 is the last accepted ID. For example, 38100
            // and 38199 pass, while 38099 and 38200 throw.
            if ((38100 <= documentTypeId) 
                        && (38200 > documentTypeId))
            {
                DocumentType documentType = new DocumentType(documentTypeId);
                // Document types are only collected here. They are registered with the file
                // manager by AddDocumentTypes after CreateUserInterface, so types created after
                // that point are not registered until that runs again.
                m_documentTypesCreated.Add(documentType);
                return documentType;
            }
            throw new System.ArgumentException("Invalid command ID (must be in range 38100..38199).");
        }
        
        /// <summary>
        /// Creates a menu expander in the main window toolbar at the
        /// end of the initial controls.
        /// </summary>
        /// <param name="commandId">
        /// ID of command that should be sent to the component if the button
        /// of the control is pressed.
        /// </param>
        /// <returns>
        /// Interface to handle the menu expander.
        /// </returns>
        public virtual torneTec.Common.FrameComponent.IMenuExpander CreateMenuExpander(int commandId)
        {
            // Zero is rejected as a command ID for every toolbar control created below.
            if ((0 == commandId))
            {
                throw new System.ArgumentException();
            }
            // The -1 position appends the control after the existing initial controls.
            torneTec.XDeskFrameLib2.IXFToolbarButton button = ((torneTec.XDeskFrameLib2.IXFToolbarButton)(Frame.MainWindow.Toolbars.InitialControls.CreateControl(commandId, torneTec.XDeskFrameLib2.EXFToolbarControlType.xftbctMenuExpander, -1)));
            // Unlike the edit box and combo box, the expander is not kept in m_toolbarControls. It
            // is therefore neither searched by TryGetBinding nor detached in RemoveGUIElements.
            button.Dynamic = 1;
            return m_application.AddMenuExpander(commandId);
        }
        
        /// <summary>
        /// Creates an edit box in the main window toolbar at the end of
        /// the initial controls.
        /// </summary>
        /// <param name="commandId">
        /// ID of command that should be sent to the component if
        /// value of the edit box changes.
        /// </param>
        /// <returns>
        /// Interface to handle the toolbar edit box.
        /// </returns>
        public virtual torneTec.Common.FrameComponent.IEditBox CreateEditBox(int commandId)
        {
            if ((0 == commandId))
            {
                throw new System.ArgumentException();
            }
            torneTec.XDeskFrameLib2.IXFToolbarEdit toolbarEdit = ((torneTec.XDeskFrameLib2.IXFToolbarEdit)(Frame.MainWindow.Toolbars.InitialControls.CreateControl(commandId, torneTec.XDeskFrameLib2.EXFToolbarControlType.xftbctEdit, -1)));
            EditBox editBox = new EditBox(commandId, toolbarEdit);
            // The list is created lazily, so m_toolbarControls stays null when no toolbar control
            // has been made. Every reader checks it for null.
            if ((null == m_toolbarControls))
            {
                m_toolbarControls = new System.Collections.Generic.List<ToolbarControl>();
            }
            m_toolbarControls.Add(editBox);
            return editBox;
        }
        
        /// <summary>
        /// Creates a combo box in the main window toolbar at the end
        /// of the initial controls.
        /// </summary>
        /// <param name="commandId">
        /// ID of command that should be sent to the component if
        /// combo box selection changes.
        /// </param>
        /// <returns>
        /// Interface to handle the toolbar combo box.
        /// </returns>
        public virtual torneTec.Common.FrameComponent.IComboBox CreateComboBox(int commandId)
        {
            if ((0 == commandId))
            {
                throw new System.ArgumentException();
            }
            torneTec.XDeskFrameLib2.IXFToolbarComboBox toolbarCombo = ((torneTec.XDeskFrameLib2.IXFToolbarComboBox)(Frame.MainWindow.Toolbars.InitialControls.CreateControl(commandId, torneTec.XDeskFrameLib2.EXFToolbarControlType.xftbctComboBox, -1)));
            ComboBox comboBox = new ComboBox(commandId, toolbarCombo);
            if ((null == m_toolbarControls))
            {
                m_toolbarControls = new System.Collections.Generic.List<ToolbarControl>();
            }
            m_toolbarControls.Add(comboBox);
            return comboBox;
        }
        
        /// <summary>
        /// Adds a backstage tab to the ribbon.
        /// </summary>
        /// <param name="tabId">ID of backstage tab. </param>
        /// <param name="createControl">
        /// Delegate that creates a window. The parameter is the tab ID and
        /// the return value must be an UI element that implements
        /// System.Windows.IInputElement.
        /// </param>
        /// <remarks>
        /// The tab ID must be greater than zero and the application must
        /// have a ribbon. The window is created later using the delegate.
        /// </remarks>
        public virtual void AddRibbonBackstageWindow(int tabId, System.Func<int, object> createControl)
        {
            // Zero and negative tab IDs are rejected, so 1 is the smallest valid ID.
            if ((0 >= tabId))
            {
                throw new System.ArgumentException("Invalid backstage tab ID.");
            }
            if ((null == createControl))
            {
                throw new System.ArgumentNullException();
            }
            // HasRibbon is compared with 0, so any nonzero value counts as having a ribbon.
            if ((0 == ((torneTec.XDeskFrameLib2.IXFToolbars)(((torneTec.XDeskFrameLib2._Application)(Frame.Host)).MainWindow.Toolbars)).HasRibbon))
            {
                throw new System.ArgumentException("Application has no ribbon.");
            }
            if ((null == m_backstageWindowsToCreate))
            {
                m_backstageWindowsToCreate = new System.Collections.Generic.List<System.Tuple<int, System.Func<int, object>>>();
            }
            // Only the ID and factory are stored here, and the window is created later through the
            // delegate. Duplicate tab IDs are not checked, so both entries stay in the list.
            m_backstageWindowsToCreate.Add(new System.Tuple<int, System.Func<int, object>>(tabId, createControl));
        }
        
        internal ComponentSite(torneTec.Common.FrameComponent.IFrameComponent component)
        {
            // The fields are assigned before the null check, so a null component throws only after
            // m_commands and the document type list are created. The exception still prevents the
            // object from being used.
            m_component = component;
            m_commands = new torneTec.Common.FrameComponent.FrameCommandBindings();
            m_application = null;
            m_messageSinkCookie = 0;
            m_documentTypesCreated = new System.Collections.Generic.List<DocumentType>();
            if ((null == component))
            {
                throw new System.ArgumentNullException();
            }
        }
        
        internal Application GetApplication()
        {
            return m_application;
        }
        
        private torneTec.XDeskFrameLib2.IMessageManager MessageManager
        {
            get
            {
                // The host returns the manager through an out parameter as a plain object, and the
                // cast below throws if it does not implement IMessageManager. A new lookup is made
                // on every access, with nothing cached.
                object pUnk = null;
                System.Guid riid = typeof(torneTec.XDeskFrameLib2.IMessageManager).GUID;
#pragma warning disable 618
                Frame.Host.GetMessageManager(ref riid, out pUnk);
#pragma warning restore 618
                return ((torneTec.XDeskFrameLib2.IMessageManager)(pUnk));
            }
        }
        
        private void AddDocumentTypes()
        {
            torneTec.XDeskFrameLib2.IFileManager fileManager = Frame.FileManager;
            System.Guid iid = typeof(torneTec.XDeskFrameLib2.IManagedFileType).GUID;
            foreach (DocumentType documentType in m_documentTypesCreated)
            {
                // EnsureCanAdd runs before registration, so a type that cannot be added throws
                // before the file manager sees it. Types already registered in this loop stay
                // registered, and the list is not cleared.
                documentType.EnsureCanAdd();
                uint pRegistryCookie = 0;
                // The cookie returned by the host is stored in the document type, and the icon is
                // fetched only after registration by TypeId.
                fileManager.AddFileTemplate(ref iid, documentType, documentType.GetDocString(), 0, ref pRegistryCookie);
                documentType.SetCookie(pRegistryCookie);
                torneTec.XDeskFrameLib2.IXFIcon icon = fileManager.GetIcon(documentType.TypeId);
                documentType.SetIcon(icon);
            }
            // The list is cleared only after every type registers successfully, so a second call
            // does not register the same types twice.
            m_documentTypesCreated.Clear();
        }
        
        private torneTec.Common.FrameComponent.FrameCommandBinding TryGetBinding(int commandId)
        {
            // Bindings are looked up in a fixed order: the component's own commands, then the
            // application, then toolbar controls, then backstage windows. The first match wins, so
            // an ID bound in more than one place resolves to the earliest source.
            torneTec.Common.FrameComponent.FrameCommandBinding binding = m_commands.TryGetBinding(commandId);
            if ((null == binding))
            {
                binding = m_application.TryGetBinding(commandId);
                if ((null == binding))
                {
                    // The list field is read into a local and checked for null, because both lists
                    // are created lazily and may never exist.
                    System.Collections.Generic.List<ToolbarControl> toolbarControls = m_toolbarControls;
                    if ((null != toolbarControls))
                    {
                        foreach (ToolbarControl toolbarControl in toolbarControls)
                        {
                            binding = toolbarControl.TryGetBinding(commandId);
                            if ((null != binding))
                            {
                                return binding;
                            }
                        }
                    }
                    System.Collections.Generic.List<BackstageWindowSite> backstageWindows = m_backstageWindows;
                    if ((null != backstageWindows))
                    {
                        foreach (BackstageWindowSite backstageWindow in backstageWindows)
                        {
                            binding = backstageWindow.TryGetBinding(commandId);
                            if ((null != binding))
                            {
                                // The loop breaks instead of returning, but binding is returned
                                // below either way. If no window matches, binding is null.
                                break;
                            }
                        }
                    }
                }
            }
            return binding;
        }
        
        /// <summary>
        /// This method is exposed by Function IComponentInitialize.Connect (See IComponentInitialize). 
        /// The component has to be initialized at this time. The component 
        /// has to pass the IFrameComponentSite interface to the component. 
        /// The application object is passed as the punkOwner parameter. 
        /// Store the reference to communicate with the environment. Set up
        /// connections to other components.
        /// </summary>
        void torneTec.XDeskFrameLib2.IComponentInitialize.Connect(object punkOwner, object varReserved)
        {
            // The frame is connected before anything else, because Application, MessageManager and
            // SetSite all rely on Frame.Host.
            Frame.Connect(((torneTec.XDeskFrameLib2.IXFApplication)(punkOwner)));
            try
            {
                // Any failure here unadvises the message sink, disconnects the application and
                // disconnects the frame again, so a failed Connect leaves no connection behind.
                m_application = new Application(this);
                System.Guid riid = typeof(torneTec.XDeskFrameLib2.IMessageSink).GUID;
                // The returned cookie is kept for the Unadvise call in Disconnect.
                MessageManager.AdviseAll(ref riid, this, out m_messageSinkCookie);
                // SetSite comes last, so the component only sees a site whose application and
                // message sink are already set up.
                m_component.SetSite(this);
            }
            catch (System.Exception)
            {
                if ((0 != m_messageSinkCookie))
                {
                    MessageManager.Unadvise(m_messageSinkCookie);
                    m_messageSinkCookie = 0;
                }
                if ((null != m_application))
                {
                    m_application.Disconnect();
                    m_application = null;
                }
                Frame.Disconnect();
                throw;
            }
        }
        
        /// <summary>
        /// This method is exposed by 
        /// IComponentInitialize.GetResourcePath (See IComponentInitialize). 
        /// The component has to return the resource dll Name in varLocale. 
        /// </summary>
        string torneTec.XDeskFrameLib2.IComponentInitialize.GetResourcePath(object varProduct, object varLocale)
        {
            return "";
        }
        
        /// <summary>
        /// This method is exposed by 
        /// IComponentInitialize.ConnectToOtherComponents 
        /// (See IComponentInitialize). Raises the 
        /// ConnectToOtherComponents event.
        /// </summary>
        void torneTec.XDeskFrameLib2.IComponentInitialize.ConnectToOtherComponents()
        {
            raise_ConnectToOtherComponents(this, System.EventArgs.Empty);
        }
        
        /// <summary>
        /// This method is exposed by 
        /// IComponentInitialize.InsertGUIElements 
        /// (See IComponentInitialize). Raises the CreateUserInterface event.
        /// </summary>
        void torneTec.XDeskFrameLib2.IComponentInitialize.InsertGUIElements()
        {
            // Document types created by handlers during this event are registered right after it.
            // Types created in later stages are not added here.
            raise_CreateUserInterface(this, new torneTec.Common.FrameComponent.CreateUserInterfaceEventArgs(this));
            AddDocumentTypes();
        }
        
        /// <summary>
        /// This method is exposed by 
        /// IComponentInitialize.StartupCompleted 
        /// (See IComponentInitialize). The component has to complete its 
        /// initialization. After this call it has to be fully functional.
        /// </summary>
        void torneTec.XDeskFrameLib2.IComponentInitialize.StartupCompleted()
        {
            raise_StartupCompleted(this, System.EventArgs.Empty);
        }
        
        /// <summary>
        /// This method is exposed by 
        /// IComponentInitialize2.FinalizeInitialization 
        /// (See IComponentInitialize2). The component can do additional 
        /// things here. Raises the FinalizeInitialization event.
        ///  </summary>
        void torneTec.XDeskFrameLib2.IComponentInitialize2.FinalizeInitialization()
        {
            raise_FinalizeInitialization(this, System.EventArgs.Empty);
        }
        
        /// <summary>
        /// This method is exposed by 
        /// IComponentFinalize.ShutDownRequest 
        /// (See IComponentFinalize). The component can decide if a system 
        /// shutdown can be performed. The corresponding parameter has to 
        /// return yes or no. The component must not perform shutdown 
        /// actions here. This is done by the call to StartShutDown. Raises 
        /// the ShutdownRequest event.
        ///  </summary>
        void torneTec.XDeskFrameLib2.IComponentFinalize.ShutDownRequest(ref sbyte pbIsPossible)
        {
            torneTec.Common.FrameComponent.ShutdownEventArgs e = CreateShutdownEventArgs();
            // The shutdown is allowed unless a handler sets Cancel.
            e.Cancel = false;
            raise_ShutdownRequest(this, e);
            if ((false == e.Cancel))
            {
                // The host expects a character-coded flag: 49 is '1' and means shutdown is
                // possible, and 48 is '0' means it is not.
                pbIsPossible = 49;
            }
            else
            {
                pbIsPossible = 48;
            }
        }
        
        /// <summary>
        /// This method is exposed by 
        /// IComponentFinalize.StartShutDown 
        /// (See IComponentFinalize). The component can decide if a system 
        /// shutdown can be performed. The corresponding parameter has to 
        /// return yes or no. At this point the component should shut down 
        /// all tasks. Raises the StartShutdown event.
        /// </summary>
        void torneTec.XDeskFrameLib2.IComponentFinalize.StartShutdown(ref sbyte pbStopShutdown)
        {
            torneTec.Common.FrameComponent.ShutdownEventArgs e = CreateShutdownEventArgs();
            e.Cancel = false;
            raise_StartShutdown(this, e);
            if ((false == e.Cancel))
            {
                // The meaning is inverted from ShutDownRequest: here the flag says stop. So no
                // cancel gives 48 ('0', do not stop), and a cancel gives 49 ('1', stop the
                // shutdown).
                pbStopShutdown = 48;
            }
            else
            {
                pbStopShutdown = 49;
            }
        }
        
        /// <summary>
        /// This method is exposed by 
        /// IComponentFinalize.RemoveNonPersistentGUIElements 
        /// (See IComponentFinalize). Call is made to let the component 
        /// remove its GUI elements that are not going to be persisted. 
        /// Raises the RemoveNonPersistentUserInterface event.
        /// </summary>
        void torneTec.XDeskFrameLib2.IComponentFinalize.RemoveNonPersistentGUIElements()
        {
            raise_RemoveNonPersistentUserInterface(this, System.EventArgs.Empty);
        }
        
        /// <summary>
        /// This method is exposed by 
        /// IComponentFinalize.RemoveGUIElements 
        /// (See IComponentFinalize). Call is made to let the component 
        /// remove its GUI elements. Raises the RemoveUserInterface event
        /// and detaches the toolbar controls.
        /// </summary>
        void torneTec.XDeskFrameLib2.IComponentFinalize.RemoveGUIElements()
        {
            raise_RemoveUserInterface(this, System.EventArgs.Empty);
            // Controls are detached only after the RemoveUserInterface handlers have run, so those
            // handlers can still reach their toolbar controls.
            System.Collections.Generic.List<ToolbarControl> toolbarControls = m_toolbarControls;
            if ((null != toolbarControls))
            {
                foreach (ToolbarControl toolbarControl in toolbarControls)
                {
                    toolbarControl.DetachControl();
                }
                m_toolbarControls.Clear();
            }
        }
        
        /// <summary>
        /// This method is exposed by 
        /// IComponentFinalize.RemoveComponentConnections 
        /// (See IComponentFinalize). Call is made to let the component 
        /// remove its connections to other components. Raises the 
        /// RemoveComponentConnections event.
        /// </summary>
        void torneTec.XDeskFrameLib2.IComponentFinalize.RemoveComponentConnections()
        {
            raise_RemoveComponentConnections(this, System.EventArgs.Empty);
        }
        
        /// <summary>
        /// This method is exposed by 
        /// IComponentFinalize.Disconnect 
        /// (See IComponentFinalize). Call is made when plug-in is about to 
        /// disconnect from the host application. Raises the Disconnect event.
        /// </summary>
        void torneTec.XDeskFrameLib2.IComponentFinalize.Disconnect()
        {
            try
            {
                raise_Disconnect(this, System.EventArgs.Empty);
                // Unadvise runs after the Disconnect event, so messages can still arrive while
                // handlers clean up. If raise_Disconnect throws, the sink stays advised, but the
                // frame is disconnected in the catch block.
                MessageManager.Unadvise(m_messageSinkCookie);
                m_messageSinkCookie = 0;
                m_application.Disconnect();
                System.Collections.Generic.List<System.Tuple<int, System.Func<int, object>>> windowsToCreate = m_backstageWindowsToCreate;
                if ((null != windowsToCreate))
                {
                    windowsToCreate.Clear();
                }
                System.Collections.Generic.List<BackstageWindowSite> backstageWindows = m_backstageWindows;
                if ((null != backstageWindows))
                {
                    backstageWindows.Clear();
                }
                // After this, Name throws and no second Disconnect can reach the component.
                m_component = null;
            }
            catch (System.Exception)
            {
                // The frame is disconnected both on success and on failure, and on failure the
                // exception is rethrown to the host after that.
                Frame.Disconnect();
                throw;
            }
            Frame.Disconnect();
        }
        
        /// <summary>
        /// This method is exposed by 
        /// IComponentFinalize2.ShutdownCanceled 
        /// (See IComponentFinalize2). Raises 
        /// the StoppedShutdown event.
        ///  </summary>
        void torneTec.XDeskFrameLib2.IComponentFinalize2.ShutdownCanceled(torneTec.XDeskFrameLib2.ShutdownCanceledReasonConstants reason)
        {
            // Reason values not listed in the switch fall back to Unspecific, because stoppedReason
            // is set before the switch and no case overrides it.
            torneTec.Common.FrameComponent.StoppedShutdownReason stoppedReason = torneTec.Common.FrameComponent.StoppedShutdownReason.Unspecific;
            switch (reason)
            {
                case torneTec.XDeskFrameLib2.ShutdownCanceledReasonConstants.xfscrNone:
                    stoppedReason = torneTec.Common.FrameComponent.StoppedShutdownReason.Unspecific;
                    break;
                case torneTec.XDeskFrameLib2.ShutdownCanceledReasonConstants.xfscrComponentCanceled:
                    stoppedReason = torneTec.Common.FrameComponent.StoppedShutdownReason.ComponentCanceledShutdown;
                    break;
                case torneTec.XDeskFrameLib2.ShutdownCanceledReasonConstants.xfscrUserCanceled:
                    stoppedReason = torneTec.Common.FrameComponent.StoppedShutdownReason.UserCanceledShutdown;
                    break;
                case torneTec.XDeskFrameLib2.ShutdownCanceledReasonConstants.xfscrError:
                    stoppedReason = torneTec.Common.FrameComponent.StoppedShutdownReason.AnErrorOccurred;
                    break;
            }
            raise_StoppedShutdown(this, new torneTec.Common.FrameComponent.StoppedShutdownEventArgs(stoppedReason));
        }
    }
}
