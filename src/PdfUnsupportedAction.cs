/*
 * Catch-all for any action type the link factory does not map.
 */
using PdfiumLite.Native;

namespace PdfiumLite
{
    public sealed class PdfUnsupportedAction : PdfAction
    {
        internal PdfUnsupportedAction(PdfiumTypes.FPDF_ACTION handle, PdfPage page) : base(handle, page)
        {
        }
    }
}
