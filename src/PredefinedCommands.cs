/*
 * Exposes a fixed set of standard edit and document commands; each property looks up its command
 * by numeric identifier through the frame on every access, and nothing is cached or created here.
 */
using System.Drawing.Imaging;
using torneTec.Common.FrameComponent;
using torneTec.XDeskFrameLib2;

namespace torneTec.XDeskFrame.Component
{
    class PredefinedCommands : IPredefinedFrameCommands
	{

        #region Implementation of  IPredefinedFrameCommands

		public PredefinedCommands()
		{
		}

		public virtual IFrameCommand EditCut 
		{
			get { return GetCommand(57635); }
		}

        public virtual IFrameCommand EditCopy 
		{
			get { return GetCommand(57634); }
		}

        public virtual IFrameCommand EditPaste 
		{
			get { return GetCommand(57637); }
        }

        public virtual IFrameCommand EditDelete
		{
            get { return GetCommand(32847); }
        }

        public virtual IFrameCommand DocumentSave
        {
            get { return GetCommand(DocumentCommands.ID_FILE_SAVE); }
        }

        public virtual IFrameCommand DocumentSaveAs
        {
            get { return GetCommand(DocumentCommands.ID_FILE_SAVE_AS); }
        }

        public virtual IFrameCommand DocumentClose
        {
            get { return GetCommand(DocumentCommands.ID_FILE_CLOSE); }
        }

        public virtual IFrameCommand DocumentPrint
        {
            get { return GetCommand(DocumentCommands.ID_FILE_PRINT); }
        }

        public virtual IFrameCommand DocumentPrintPreview
        {
            get { return GetCommand(DocumentCommands.ID_FILE_PRINT_PREVIEW); }
        }

        #endregion

		/// <summary>
		/// Lookup is delegated to Frame.GetCommand, so whatever it returns for an identifier,
		/// including for one it does not know, is passed on unchanged to the caller.
		/// </summary>
		private IFrameCommand GetCommand(int commandId)
		{
            return Frame.GetCommand(commandId);
		}
    }
}
