using System.IO;
using PdfiumLite.Native;

namespace PdfiumLite.Helpers
{
    /// <summary>
    /// Explains a PDFium call that reported failure with PDFium's last error; after a call that
    /// succeeds that error is undefined, so it is never read then.
    /// </summary>
    internal static class PdfExceptionHelpers
    {
        private static readonly string[] ErrorMessages =
        {
            "FPDF_ERR_SUCCESS: no error",
            "FPDF_ERR_UNKNOWN: unknown error",
            "FPDF_ERR_FILE: file not found or could not be opened",
            "FPDF_ERR_FORMAT: file not in PDF format or corrupted",
            "FPDF_ERR_PASSWORD: password required or incorrect password",
            "FPDF_ERR_SECURITY: unsupported security scheme",
            "FPDF_ERR_PAGE: page not found or content error",
        };

        public static PdfiumTypes.FPDF_DOCUMENT ThrowPdfLastErrorIfInvalid(PdfiumTypes.FPDF_DOCUMENT handle)
        {
            if (handle.IsNull()) ThrowPdfLastError();
            return handle;
        }

        public static void ThrowPdfLastErrorIfFalse(bool succeeded)
        {
            if (!succeeded) ThrowPdfLastError();
        }

        private static void ThrowPdfLastError()
        {
            var error = PdfiumMethods.FPDF_GetLastError().Value;
            var message = error < (nuint)ErrorMessages.Length ? ErrorMessages[(int)error] : "error " + error;
            throw new IOException("PDFium failed with " + message + ".");
        }
    }
}
