/*
 * Go-to action whose target page is resolved in two native steps: action to destination, then
 * destination to page index within the page's document.
 */
using PdfiumLite.Native;

namespace PdfiumLite
{
    public sealed class PdfGoToAction : PdfAction
    {
        internal PdfGoToAction(PdfiumTypes.FPDF_ACTION handle, PdfPage page) : base(handle, page)
        {
        }

        public int PageIndex
        {
            get
            {
                PdfiumTypes.FPDF_DEST dest = PdfiumMethods.FPDFAction_GetDest(Page.Document.Handle, Handle);
                return PdfiumMethods.FPDFDest_GetPageIndex(Page.Document.Handle, dest);
            }
        }
    }
}
