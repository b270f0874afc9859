using PdfiumLite.Native;

namespace PdfiumLite
{
    /// <summary>
    /// The initialize and destroy for library.
    /// PdfDocument will automatic initialize and destroy the library when first document opened and last document closed.
    /// </summary>
    internal static class PdfLibrary
    {
        private static long _refCount = 0;

        // Finalizers release references on their own thread, so each count change and its
        // initialize or destroy happen under this lock.
        private static readonly object _lock = new object();

        public static void AddRef()
        {
            // Initializes when the count goes from 0 to 1 and destroys at 1 to 0; a later AddRef
            // initializes again.
            lock (_lock)
            {
                ++_refCount;
                if (_refCount == 1)
                {
                    PdfiumMethods.FPDF_InitLibrary();
                }
            }
        }

        public static void ReleaseRef()
        {
            lock (_lock)
            {
                --_refCount;
                if (_refCount == 0)
                {
                    PdfiumMethods.FPDF_DestroyLibrary();
                }
            }
        }
    }
}
