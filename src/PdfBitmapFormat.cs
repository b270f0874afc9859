namespace PdfiumLite
{
    /// <summary>
    /// The pixel format of a PdfBitmap, with the values that PDFium takes.
    /// </summary>
    public enum PdfBitmapFormat
    {
        /// <summary>
        /// Three bytes a pixel: blue, green, red.
        /// </summary>
        BGR = 2,

        /// <summary>
        /// Four bytes a pixel: blue, green, red, unused.
        /// </summary>
        BGRx = 3,

        /// <summary>
        /// Four bytes a pixel: blue, green, red, alpha.
        /// </summary>
        BGRA = 4,
    }
}
