/*
 * Wraps a native destination handle obtained through a link; its page index is looked up in the
 * document reached through that link's page.
 */
using PdfiumLite.Native;

namespace PdfiumLite
{
    /// <summary>
    /// In-document destination.
    /// </summary>
    public class PdfDestination : PdfPageElement
    {
        private PdfiumTypes.FPDF_DEST _handle;

        internal PdfiumTypes.FPDF_DEST Handle
        {
            get { return _handle; }
            private set
            {
                if (value.IsNull()) throw new System.ArgumentException("Invalid handle", nameof(value));
                _handle = value;
            }
        }

        internal PdfDestination(PdfiumTypes.FPDF_DEST handle, PdfLink link)
        {
            Handle = handle;
            Link = link;
        }

        public PdfLink Link { get; }

        /// <summary>
        /// Read from the native library on every access, not cached.
        /// </summary>
        public int PageIndex => PdfiumMethods.FPDFDest_GetPageIndex(Link.Page.Document.Handle, Handle);
    }
}
