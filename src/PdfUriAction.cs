/*
 * URI action whose target is read from the native library, through the page's document, on each
 * access.
 */
using PdfiumLite.Native;

namespace PdfiumLite
{
    public sealed class PdfUriAction : PdfAction
    {
        internal PdfUriAction(PdfiumTypes.FPDF_ACTION handle, PdfPage page) : base(handle, page)
        {
        }

        public string Uri => PdfiumMethods.FPDFAction_GetURIPath(Page.Document.Handle, Handle);
    }
}
