/*
 * Wraps a stream in a new holder whose PDFium read or write callback stays alive until it is
 * disposed.
 */
using System.IO;

namespace PdfiumLite.Helpers
{
    internal static class StreamHelpers
    {
        public static PdfFileAccessFromStreamHolder UseAsPdfFileAccess(this Stream stream) => new PdfFileAccessFromStreamHolder(stream);

        public static PdfFileWriteToStreamHolder UseAsPdfFileWrite(this Stream stream) => new PdfFileWriteToStreamHolder(stream);
    }
}
