using System;
using System.Collections.Generic;
using VELBELIO.Shared.Win32;
using PdfiumLite.Helpers;
using PdfiumLite.Native;

namespace PdfiumLite
{
    /// <summary>
    /// A PDF document page.
    /// </summary>
    public class PdfPage : PdfObject
    {
        private PdfiumTypes.FPDF_PAGE _handle;

        /// <summary>
        /// Built on first access and never refreshed afterwards.
        /// </summary>
        private IReadOnlyCollection<PdfLink>? _links;

        internal PdfiumTypes.FPDF_PAGE Handle
        {
            get { return _handle; }
            private set
            {
                if (value.IsNull()) throw new ArgumentException("Invalid handle", nameof(value));
                _handle = value;
            }
        }

        internal PdfPage(PdfiumTypes.FPDF_PAGE handle, PdfDocument doc)
        {
            // Pages never finalize; their native page is closed only by Dispose, either directly
            // or through the document's Dispose of loaded pages.
            GC.SuppressFinalize(this);
            Handle = handle;
            Document = doc;
        }

        /// <summary>
        /// The document this page encapsulated.
        /// </summary>
        public PdfDocument Document { get; }

        /// <summary>
        /// The page width in points.
        /// </summary>
        public double PointWidth => PdfiumMethods.FPDF_GetPageWidth(Handle);

        /// <summary>
        /// The page height in points.
        /// </summary>
        public double PointHeight => PdfiumMethods.FPDF_GetPageHeight(Handle);

        /// <summary>
        /// Gets or sets the rotation of the PDF page content.
        /// </summary>
        /// <returns>The orientation used by the current page.</returns>
        public PdfPageOrientation Rotation
        {
            // Read natively on every access.
            get => PdfiumMethods.FPDFPage_GetRotation(Handle);
            set
            {
                PdfiumMethods.FPDFPage_SetRotation(Handle, value);
            }
        }

        /// <summary>
        /// Gets the links of the PDF page.
        /// </summary>
        public IReadOnlyCollection<PdfLink> Links
        {
            get
            {
                return _links ?? (_links = GetLinks());
            }
        }

        /// <summary>
        /// Translates page coordinate to device coordinate.
        /// </summary>
        /// <param name="startDeviceX">Left pixel position of the device surface.</param>
        /// <param name="startDeviceY">Top pixel position of the device surface.</param>
        /// <param name="pixelWidth">Horizontal width.</param>
        /// <param name="pixelHeight">Vertical height.</param>
        /// <param name="rotate">Rotation form normal.</param>
        /// <param name="pageX">X value in page coordinate.</param>
        /// <param name="pageY">Y value in page coordinate.</param>
        public (int deviceX, int deviceY) TranslateToDevice(int startDeviceX, int startDeviceY, int pixelWidth, int pixelHeight, PdfPageOrientation rotate, double pageX, double pageY)
        {
            // Page coordinates are in points; device coordinates are pixels within the given
            // display rectangle.
            PdfiumMethods.FPDF_PageToDevice(Handle, startDeviceX, startDeviceY, pixelWidth, pixelHeight, rotate, pageX, pageY, out var deviceX, out var deviceY);
            return (deviceX, deviceY);
        }

        /// <summary>
        /// Translate device coordinate to page coordinate.
        /// </summary>
        /// <param name="startDeviceX">Left pixel position of the device surface.</param>
        /// <param name="startDeviceY">Top pixel position of the device surface.</param>
        /// <param name="pixelWidth">Horizontal width.</param>
        /// <param name="pixelHeight">Vertical height.</param>
        /// <param name="rotate">Rotation form normal.</param>
        /// <param name="deviceX">X value in device coordinate.</param>
        /// <param name="deviceY">Y value in device coordinate.</param>
        public (double pageX, double pageY) TranslateToPage(int startDeviceX, int startDeviceY, int pixelWidth, int pixelHeight, PdfPageOrientation rotate, int deviceX, int deviceY)
        {
            // Inverse of TranslateToDevice for the same display rectangle and rotation.
            PdfiumMethods.FPDF_DeviceToPage(Handle, startDeviceX, startDeviceY, pixelWidth, pixelHeight, rotate, deviceX, deviceY, out var pageX, out var pageY);
            return (pageX, pageY);
        }

        /// <summary>
        /// Render the PDF page to PdfBitmap, the PdfBitmap will be fill by backgroundWhiteColor first.
        /// </summary>
        /// <param name="output">The output bitmap.</param>
        /// <param name="rotate">The page rotation.</param>
        /// <param name="flags">The render flags.</param>
        /// <param name="backgroundColor">The background color.</param>
        public void Render(PdfBitmap output, PdfPageOrientation rotate, PdfRenderFlags flags, Color backgroundColor)
        {
            // Filled first because rendering draws over what the bitmap already holds; the fill
            // shows wherever the page leaves pixels untouched.
            output.Fill(backgroundColor);

            // The page is stretched to the full bitmap from 0,0, so the bitmap's size sets scale
            // and aspect; a 612 by 792 point page in 612 by 792 pixels renders 1:1.
            PdfiumMethods.FPDF_RenderPageBitmap(output.Handle, Handle, 0, 0, output.PixelWidth, output.PixelHeight, rotate, RenderFlagsHelpers.ConvertToNativeRenderFlags(flags));
        }

        /// <summary>
        /// Render the PDF page to a Windows device context.
        /// </summary>
        /// <param name="dc">The device context to render PDF page on.</param>
        /// <param name="x">Left pixel position of the display area in device coordinate.</param>
        /// <param name="y">Top pixel position of the display area in device coordinate.</param>
        /// <param name="sizeX">Horizontal size of the display area in pixels.</param>
        /// <param name="sizeY">Vertical size of the display area in pixels.</param>
        /// <param name="rotate">Rotation form normal.</param>
        /// <param name="flags">The render flags.</param>
        public void Render(SafeDC dc, int x, int y, int sizeX, int sizeY, PdfPageOrientation rotate, PdfRenderFlags flags)
        {
            // The display area is given in device pixels.
            PdfiumMethods.FPDF_RenderPage(dc, Handle, x, y, sizeX, sizeY, rotate, RenderFlagsHelpers.ConvertToNativeRenderFlags(flags));
        }

        /// <summary>
        /// Render the PDF page to PdfBitmap, the PdfBitmap will be fill by backgroundWhiteColor first.
        /// </summary>
        /// <param name="output">The output bitmap.</param>
        /// <param name="rotate">The page rotation.</param>
        /// <param name="flags">The render flags.</param>
        public void Render(PdfBitmap output, PdfPageOrientation rotate = PdfPageOrientation.Normal, PdfRenderFlags flags = PdfRenderFlags.LcdText)
        {
            // Defaults to a white background.
            Render(output, rotate, flags, Colors.White);
        }

        List<PdfLink> GetLinks()
        {
            List<PdfLink> results = new List<PdfLink>();

            // The native call advances startPos; the loop ends when no link is left.
            int startPos = 0;
            while (PdfiumMethods.FPDFLink_Enumerate(Handle, ref startPos, out var linkHandle))
            {
                // Each PdfLink keeps this page for its document lookups.
                results.Add(new PdfLink(linkHandle, this));
            }

            return results;
        }

        protected override void Dispose(bool disposing)
        {
            if (!DisposedValue)
            {
                // Managed object
                if (disposing)
                {
                    // Only on explicit Dispose; this takes the page out of the document's loaded
                    // pages so the document does not dispose it again.
                    Document.RemoveLoadedPages(this);
                }

                // Unmanaged resources
                if (!Handle.IsNull())
                {
                    // The native page is closed before the base class releases the library
                    // reference.
                    PdfiumMethods.FPDF_ClosePage(Handle);
                    Handle.SetNull();
                }
            }

            base.Dispose(disposing);
        }
    }
}
