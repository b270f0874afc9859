/*
 * Base of the link action wrappers: it keeps a non-null native action handle and the page it came
 * from, so derived classes can query the native library through that page's document.
 */
using System;
using PdfiumLite.Native;

namespace PdfiumLite
{
    public abstract class PdfAction : PdfObject
    {
        private PdfiumTypes.FPDF_ACTION _handle;

        internal PdfiumTypes.FPDF_ACTION Handle
        {
            get { return _handle; }
            private set
            {
                if (value.IsNull()) throw new ArgumentException("Invalid handle", nameof(value));
                _handle = value;
            }
        }

        internal PdfAction(PdfiumTypes.FPDF_ACTION handle, PdfPage page)
        {
            Handle = handle;
            Page = page;
        }

        public PdfPage Page { get; }
    }
}
