/*
 * Implements IManagedFileType explicitly on DocumentType: each interface method passes its
 * arguments unchanged to the same-named method with a trailing underscore and adds nothing of its
 * own. Because the implementation is explicit, these members are reachable only through an
 * IManagedFileType reference.
 */
using torneTec.Common.FrameComponent;
using torneTec.XDeskFrameLib2;
using System;

namespace torneTec.XDeskFrame.Component
{
    partial class DocumentType : IDocumentType, IIconHolder, IManagedFileType, IDisposable
    {
        #region IManagedFileType Members

        void IManagedFileType.New()
        {
            New_();
        }

        void IManagedFileType.Open(string bstrPath, string bstrPassword)
        {
            Open_(bstrPath, bstrPassword);
        }

        void IManagedFileType.Save(string bstrID)
        {
            Save_(bstrID);
        }

        void IManagedFileType.Close(string bstrID)
        {
            Close_(bstrID);
        }

        void IManagedFileType.SaveAs(string bstrID)
        {
            SaveAs_(bstrID);
        }

        void IManagedFileType.Print(string bstrID)
        {
            Print_(bstrID);
        }

        void IManagedFileType.PrintPreview(string bstrID)
        {
            PrintPreview_(bstrID);
        }

        /// <summary>
        /// The out value comes straight from IsModified_, so whatever that method assigns is what
        /// the caller sees.
        /// </summary>
        void IManagedFileType.IsModified(string bstrID, out sbyte pbModified)
        {
            IsModified_(bstrID, out pbModified);
        }

        void IManagedFileType.IsAllowedToOpen(string bstrPath, out sbyte pbRet)
        {
            IsAllowedToOpen_(bstrPath, out pbRet);
        }

        /// <summary>
        /// The flags are produced wholly by GetFileTypeFlags_; nothing here adds or masks bits.
        /// </summary>
        void IManagedFileType.GetFileTypeFlags(out int plFileTypeFlags)
        {
            GetFileTypeFlags_(out plFileTypeFlags);
        }

        void IManagedFileType.Register(string bstrProduct, string bstrExePath)
        {
            Register_(bstrProduct, bstrExePath);
        }

        void IManagedFileType.Unregister(string bstrProduct, string bstrExePath)
        {
            Unregister_(bstrProduct, bstrExePath);
        }
        #endregion
    }
}
