/*
 * Decides how confidently this document type can open a given file path, and answers host queries
 * about documents it manages. CanOpen tries three checks in order: a document already open for the
 * path gives Exact; otherwise the test delegate decides, if one is set; otherwise the path's
 * extension is compared with the registered extensions for a Possible match. ManagesDocument and
 * IsDocumentReadOnly both resolve an ID through GetDocumentForID, but only ManagesDocument turns a
 * COMException from that lookup into a result.
 */
using System;
using System.Runtime.InteropServices;
using System.IO;
using Microsoft.VisualC;

using torneTec.XDeskFrameLib2;

using torneTec.Common.FrameComponent;

namespace torneTec.XDeskFrame.Component
{
    internal partial class DocumentType : IDocumentType, IIconHolder, IManagedFileType2, IDisposable
    {
        /// <summary>
        /// Example with no test delegate and ".txt" registered: "Notes.TXT" yields Possible, while
        /// "Notes" has no extension and stays None.
        /// </summary>
        private FileOpenConfidence CanOpen(string fileName)
        {
            FileOpenConfidence confidence = FileOpenConfidence.None;

            if (IsAlreadyOpen(fileName))
            {
                confidence = FileOpenConfidence.Exact;
            }
            else if (null != m_testFileType)
            {
                confidence = m_testFileType(fileName);
            }
            else
            {
                // Any exception from building the FileInfo, for example for an empty or malformed
                // path, is swallowed here, so the result stays None.
                try
                {
                    FileInfo fileInfo = new FileInfo(fileName);
                    string fileExtension = fileInfo.Extension;

                    if (!String.IsNullOrEmpty(fileExtension))
                    {
                        foreach (string s in m_fileExtensions)
                        {
                            // FileInfo.Extension keeps the leading dot, so registered entries
                            // match only if they also include it; comparison ignores case and the
                            // first match ends the loop.
                            if (0 == String.Compare(fileExtension, s, StringComparison.InvariantCultureIgnoreCase))
                            {
                                confidence = FileOpenConfidence.Possible;
                                break;
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
            }

            return confidence;
        }

        [return: MarshalAs(UnmanagedType.U1)]
        private unsafe bool IsAlreadyOpen(string fileName)
        {
            // An open document is found by path through GetOpenDocument.
            return null != GetOpenDocument(fileName);
        }

        private void Open_(string bstrPath, string bstrPassword)
        {
            OpenDocument(bstrPath, true, null);
        }

        #region IManagedFileType2 overrides

        unsafe int IManagedFileType2.ManagesDocument(int lDocumentID)
        {
            int bRet = 0;

            try
            {
                // The lookup is called only for its exception; a COMException means the ID is not
                // one of ours and leaves the result at 0.
                GetDocumentForID(lDocumentID);
                bRet = 1;
            }
            catch (COMException)
            {
            }

            return bRet;
        }

        unsafe int IManagedFileType2.IsDocumentReadOnly(int lDocumentID)
        {
            // Unlike ManagesDocument, a failed lookup here is not caught and propagates to the
            // caller.
            return GetDocumentForID(lDocumentID)->m_bReadOnly;
        }

        #endregion
    }
}
