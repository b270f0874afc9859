using System;
using PdfiumLite.Native;


namespace PdfiumLite
{
    /// <summary>
    /// The page images render to.
    /// </summary>
    public sealed class PdfBitmap : PdfObject
    {
        private PdfiumTypes.FPDF_BITMAP _handle;

        /// <summary>
        /// The bitmap format.
        /// </summary>
        public PdfBitmapFormat Format { get; }

        /// <summary>
        /// Width of in pixels.
        /// </summary>
        public int PixelWidth => PdfiumMethods.FPDFBitmap_GetWidth(Handle);

        /// <summary>
        /// Height of in pixels.
        /// </summary>
        public int PixelHeight => PdfiumMethods.FPDFBitmap_GetHeight(Handle);

        /// <summary>
        /// The number of bytes for each scanline.
        /// </summary>
        public int Stride => PdfiumMethods.FPDFBitmap_GetStride(Handle);

        /// <summary>
        /// The data buffer.
        /// </summary>
        public IntPtr Buffer => PdfiumMethods.FPDFBitmap_GetBuffer(Handle);

        internal PdfiumTypes.FPDF_BITMAP Handle
        {
            get { return _handle; }
            private set
            {
                if (value.IsNull()) throw new ArgumentException("Invalid handle", nameof(value));
                _handle = value;
            }
        }

        internal PdfBitmap(PdfiumTypes.FPDF_BITMAP handle, PdfBitmapFormat format)
        {
            Handle = handle;
            Format = format;
        }

        /// <summary>
        /// hasAlpha picks the format: true gives BGRA, false gives BGRx, as PDFium always uses four
        /// bytes a pixel here. A null native handle makes the Handle setter throw ArgumentException.
        /// </summary>
        public PdfBitmap(int widthInPixels, int heightInPixels, bool hasAlpha)
            : this(PdfiumMethods.FPDFBitmap_Create(widthInPixels, heightInPixels, hasAlpha), hasAlpha ? PdfBitmapFormat.BGRA : PdfBitmapFormat.BGRx)
        {
        }

        /// <summary>
        /// The caller keeps ownership of buffer, and it has to stay valid while this bitmap draws
        /// into it.
        /// </summary>
        public PdfBitmap(int widthInPixels, int heightInPixels, PdfBitmapFormat format, IntPtr buffer, int stride)
            : this(PdfiumMethods.FPDFBitmap_CreateEx(widthInPixels, heightInPixels, format, buffer, stride), format)
        {
        }

        /// <summary>
        /// Draw the Bitmap with Color.
        /// </summary>
        /// <param name="color">The fill color.</param>
        public void Fill(Color color)
        {
            // Covers the whole bitmap; both sizes are read natively at the time of the call.
            PdfiumMethods.FPDFBitmap_FillRect(Handle, 0, 0, PixelWidth, PixelHeight, color);
        }

        protected override void Dispose(bool disposing)
        {
            // The DisposedValue check keeps the native bitmap from being destroyed twice. Bitmaps
            // keep their finalizer, so this also runs without an explicit Dispose.
            if (!DisposedValue)
            {
                if (!Handle.IsNull())
                {
                    PdfiumMethods.FPDFBitmap_Destroy(Handle);
                    Handle.SetNull();
                }
            }
            base.Dispose(disposing);
        }
    }
}
