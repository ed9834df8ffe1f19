/*
 * Builds a tree of keyboard contexts, each holding an identifier and a parent link, with the
 * frame's global keyboard manager used as parent whenever no parent context is supplied. The
 * explicit Keyboard.IKeyboardContext members let the keyboard layer read and replace the
 * identifier and the parent after construction.
 */
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Runtime.Serialization.Formatters.Binary;
using torneTec.Common.FrameComponent;
using Keyboard = torneTec.Common.Keyboard;

namespace torneTec.XDeskFrame.Component
{
    [ClassInterface( ClassInterfaceType.None)]
    [ComVisible(true)]
    partial class KeyboardContext : IKeyboardContext, Keyboard.IKeyboardContext
    {
        /// <summary>
        /// A null parent attaches this context to the global keyboard manager. Otherwise the parent
        /// passed in becomes this one's parent.
        /// </summary>
        public KeyboardContext(string contextId, KeyboardContext parent)
		{
        	m_parent = null;
			m_contextId = contextId;
			// With a null parent, a top-level context still links to the global manager; the
			// explicit cast throws if the manager does not implement the keyboard-layer interface.
			if(null == parent)
			{
				m_parent = ((Keyboard.IKeyboardContext)Frame.KeyboardManager);
			}
			else
			{
				m_parent = parent;
			}
		}

		public KeyboardContext(string contextId)
		{
			m_parent = (Keyboard.IKeyboardContext)Frame.KeyboardManager;
			m_contextId = contextId;
		}

        #region Implementation of IKeyboardContext

		/// <summary>
		/// The child gets this context as its parent.
		/// </summary>
		public virtual IKeyboardContext CreateChild(string contextId)
		{
			return new KeyboardContext(contextId, this);
		}

		#endregion
     	#region Implementation

        private Keyboard.IKeyboardContext m_parent;
		private string m_contextId;

        private Keyboard.IKeyboardContext GetGlobalContext()
        {
            return (Keyboard.IKeyboardContext)Frame.KeyboardManager;
        }

		#endregion

		#region Implementation of IKeyboardContext

		void Keyboard.IKeyboardContext.GetContextID(out string contextId)
		{
		    contextId = m_contextId;
		}

        void Keyboard.IKeyboardContext.SetContextID(string contextId)
		{
		    m_contextId = contextId;
		}

        void Keyboard.IKeyboardContext.GetParent(out Keyboard.IKeyboardContext parent)
		{
			parent = m_parent;
		}

        /// <summary>
        /// The parent is replaced without checks, so null or a context that leads back to this one
        /// is stored as given.
        /// </summary>
        void Keyboard.IKeyboardContext.SetParent(Keyboard.IKeyboardContext parent)
        {
            m_parent = parent;
        }

		#endregion
	}
}
