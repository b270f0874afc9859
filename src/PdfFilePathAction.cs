/*
 * Adds a file path, read from the native action on each access, to the actions that carry one.
 */
using PdfiumLite.Native;

namespace PdfiumLite
{
    public abstract class PdfFilePathAction : PdfAction
    {
        internal PdfFilePathAction(PdfiumTypes.FPDF_ACTION handle, PdfPage page) : base(handle, page)
        {
        }

        public string FilePath => PdfiumMethods.FPDFAction_GetFilePath(Handle);
    }
}
