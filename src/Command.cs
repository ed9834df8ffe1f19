/*
 * Adapts a frame command object to IFrameCommand: every property reads from or writes straight
 * through to the wrapped IXFCommand, so no command state is kept here. The icon side comes from
 * the IconHolder base, whose Bitmap and Icon setters call GetIcon, which this class overrides to
 * use the command's own icon.
 */
using torneTec.Common.FrameComponent;
using torneTec.XDeskFrameLib2;

namespace torneTec.XDeskFrame.Component
{
    class Command:IconHolder, IFrameCommand
	{
        /// <summary>
        /// Set only by the constructor and read by every accessor; if it is null, each property
        /// throws a NullReferenceException on first use.
        /// </summary>
        private IXFCommand m_command;

        internal Command(IXFCommand command) : base()
        {
            m_command = command;
        }
        #region Implementation of IFrameCommand

        public virtual int CommandID
        {
            get
            {
                return m_command.CommandID;
            }
        }

        public virtual string Caption
        {
            get
            {
                return m_command.Title;
            }
            set
            {
                m_command.Title = value;
            }
        }

        public virtual string Description
        {
            get
            {
                return m_command.Description;
            }
            set
            {
                m_command.Description = value;
            }
        }

        public virtual string Tooltip
        {
            get
            {
                return m_command.Tooltip;
            }
            set
            {
                m_command.Tooltip = value;
            }
        }

        public virtual string Category
        {
            get
            {
                return m_command.Category;
            }
            set
            {
                m_command.Category = value;
            }
        }

        public virtual bool Visible
        {
            get
            {
                // The wrapped command holds visibility as an integer: any nonzero value reads as
                // true, and the setter writes back 1 or 0.
                return (0 != m_command.Visible);
            }
            set
            {
                m_command.Visible = (value ? 1 : 0);
            }
        }

        public virtual int HelpID 
		{
            get 
			{
                return m_command.HelpId;
            }
            set
            {
                m_command.HelpId = value;
            }
        }

        #endregion

        protected sealed override IXFIcon GetIcon()
        {
            // The icon is fetched on first use and kept in the base class field, so later Bitmap
            // or Icon assignments go to the same icon object; if the command returns null, the
            // lookup is repeated on the next call.
            if (null == m_icon)
            {
                m_icon = m_command.Icon;
            }
            return m_icon;
        }

        private IXFCommand GetCommand()
        {
            return m_command;
        }
	}
}
