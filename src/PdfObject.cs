using System;

namespace PdfiumLite
{
    public abstract class PdfObject : IDisposable
    {
        /// <summary>
        /// Base class for PdfDocument and PdfPage.
        /// </summary>
        public PdfObject()
        {
            // Each live object holds one library reference; the first one initializes PDFium.
            PdfLibrary.AddRef();
            _holdsLibraryReference = true;
        }

        /// <summary>
        /// False when a derived constructor threw before this one ran; the finalizer runs even then.
        /// </summary>
        private readonly bool _holdsLibraryReference;

        protected bool DisposedValue { get; private set; }

        protected virtual void Dispose(bool disposing)
        {
            // The reference is released exactly once, whatever number of Dispose calls follows.
            if (!DisposedValue)
            {
                if (_holdsLibraryReference) PdfLibrary.ReleaseRef();
                DisposedValue = true;
            }
        }

        ~PdfObject()
        {
            // 请不要更改此代码。将清理代码放入“Dispose(bool disposing)”中。
            Dispose(false);
        }

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            // 请不要更改此代码。将清理代码放入“Dispose(bool disposing)”中。
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
