namespace PdfiumLite.Helpers
{
    internal static class RenderFlagsHelpers
    {
        /// <summary>
        /// PdfRenderFlags takes the values of PDFium's render flags.
        /// </summary>
        public static int ConvertToNativeRenderFlags(PdfRenderFlags flags) => (int)flags;
    }
}
