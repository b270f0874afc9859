/*
 * Action subtype for launch actions; it adds nothing beyond the inherited file path.
 */
using PdfiumLite.Native;

namespace PdfiumLite
{
    public sealed class PdfLaunchAction : PdfFilePathAction
    {
        internal PdfLaunchAction(PdfiumTypes.FPDF_ACTION handle, PdfPage page) : base(handle, page)
        {
        }
    }
}
