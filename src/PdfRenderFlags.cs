using System;

namespace PdfiumLite
{
    /// <summary>
    /// Render flags, with the values that PDFium takes.
    /// </summary>
    [Flags]
    public enum PdfRenderFlags
    {
        /// <summary>
        /// Text optimized for LCD displays.
        /// </summary>
        LcdText = 0x02,
    }
}
