using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security;
using PdfiumLite.Helpers;
using PdfiumLite.Native;

namespace PdfiumLite
{
    /// <summary>
    /// A PDF document.
    /// </summary>
    public class PdfDocument : PdfObject
    {
        private PdfiumTypes.FPDF_DOCUMENT _handle;

        /// <summary>
        /// PDFium reads the document through this file access on demand, so it is released only
        /// after the native document is closed.
        /// </summary>
        private readonly PdfFileAccessFromStreamHolder _pdfFileAccessHolder;

        private readonly Stream? _stream;

        private readonly bool _isStreamOwner;

        private readonly LoadOnAccessItemCollection<PdfPage> _pages;

        internal PdfiumTypes.FPDF_DOCUMENT Handle
        {
            get { return _handle; }
            private set
            {
                if (value.IsNull()) throw new ArgumentException("Invalid handle", nameof(value));
                _handle = value;
            }
        }

        private PdfDocument(PdfFileAccessFromStreamHolder pdfFileAccessHolder, SecureString? password)
        {
            _pdfFileAccessHolder = pdfFileAccessHolder;
            try
            {
                // A failed load throws with PDFium's last error, so a null handle is never stored.
                Handle = PdfExceptionHelpers.ThrowPdfLastErrorIfInvalid(PdfiumMethods.FPDF_LoadCustomDocument(pdfFileAccessHolder.FileAccess, password));
                // Pages are created lazily; the loader opens page index on its first read.
                _pages = new LoadOnAccessItemCollection<PdfPage>(index => new PdfPage(PdfiumMethods.FPDF_LoadPage(Handle, index), this));
                // One unloaded slot per native page, so Pages.Count matches PagesCount without
                // opening any page.
                _pages.SetCount(PagesCount);
            }
            catch
            {
                // Closes the native document and releases the file access before rethrowing; an
                // owned stream is disposed by OpenPdfDocument's catch.
                if (!Handle.IsNull())
                {
                    PdfiumMethods.FPDF_CloseDocument(Handle);
                    Handle.SetNull();
                }
                _pdfFileAccessHolder?.Dispose();
                throw;
            }
        }

        /// <summary>
        /// The file access is built before the document loads; the stream fields are set only after
        /// loading succeeds.
        /// </summary>
        private PdfDocument(Stream stream, bool isStreamOwner, SecureString? password) : this(stream.UseAsPdfFileAccess(), password)
        {
            _stream = stream;
            _isStreamOwner = isStreamOwner;
        }

        /// <summary>
        /// The document owns the copy that OnLoad makes; the stream itself only when isStreamOwner.
        /// </summary>
        private PdfDocument(Stream stream, bool isStreamOwner, SecureString? password, PdfCacheOption cacheOption) : this(MakeCachedStream(stream, cacheOption), isStreamOwner || cacheOption == PdfCacheOption.OnLoad, password)
        {
            // If we were asked to cache and already consumed the stream, we may dispose it.
            if (isStreamOwner && cacheOption == PdfCacheOption.OnLoad) stream.Dispose();
        }

        private static Stream MakeCachedStream(Stream stream, PdfCacheOption cacheOption)
        {
            if (cacheOption == PdfCacheOption.None)
            {
                return stream;
            }

            if (cacheOption == PdfCacheOption.OnLoad)
            {
                // The position is saved so the source stream ends where it started. Copying begins
                // at the current position: at 100 of 1000, 900 bytes are copied.
                var oldStreamPosition = stream.CanSeek ? stream.Position : (long?)null;
                try
                {
                    // A seekable source sizes the buffer up front; an unseekable one starts empty
                    // and grows.
                    var cachingStream = new MemoryStream((stream.CanSeek ? (int)stream.Length : 0));
                    stream.CopyTo(cachingStream);
                    cachingStream.Position = 0;
                    // Trims the capacity down to the copied length.
                    cachingStream.Capacity = (int)cachingStream.Length;
                    return cachingStream;
                }
                finally
                {
                    if (oldStreamPosition != null)
                        stream.Position = oldStreamPosition.Value;
                }
            }

            // Only None and OnLoad are handled.
            throw new ArgumentException("Unknown cache option!", nameof(cacheOption));
        }

        /// <summary>
        /// Open a PDF document.
        /// </summary>
        /// <param name="stream">The stream stored the content of PDF.</param>
        /// <param name="isStreamOwner">Does the PdfDocument take ownership of stream, if yes the stream will be closed after PdfDocument disposed.</param>
        /// <param name="password">The password for the pdf document, null if not required.</param>
        /// <param name="cacheOption">The cache option</param>
        /// <returns>The PDF document.</returns>
        public static PdfDocument OpenPdfDocument(Stream stream, bool isStreamOwner, SecureString? password = default, PdfCacheOption cacheOption = PdfCacheOption.None)
        {
            try
            {
                return new PdfDocument(stream, isStreamOwner, password, cacheOption);
            }
            catch
            {
                // An owned stream is closed when opening fails; a stream the caller still owns is
                // left open.
                if (isStreamOwner) stream?.Dispose();
                throw;
            }
        }


        /// <summary>
        /// Open a PDF document.
        /// </summary>
        /// <param name="filePath">The PDF file.</param>
        /// <param name="password">The password for the pdf document, null if not required.</param>
        /// <param name="cacheOption">The cache option</param>
        /// <returns>The PDF document.</returns>
        public static PdfDocument OpenPdfDocument(string filePath, SecureString? password = default, PdfCacheOption cacheOption = PdfCacheOption.None)
        {
            // The document owns the file stream and closes it when disposed.
            return OpenPdfDocument(File.OpenRead(filePath), true, password, cacheOption);
        }

        /// <summary>
        /// Gets the number of the pages of this PDF document.
        /// </summary>
        public int PagesCount => PdfiumMethods.FPDF_GetPageCount(Handle);

        /// <summary>
        /// Gets the pages of this PDF document.
        /// </summary>
        public IReadOnlyList<PdfPage> Pages => _pages;

        /// <summary>
        /// Called from PdfPage.Dispose so the page leaves the loaded pages; its slot stays, reset to
        /// unloaded.
        /// </summary>
        internal void RemoveLoadedPages(PdfPage page)
        {
            _pages.Unload(page);
        }

        /// <summary>
        /// Save to file stream.
        /// </summary>
        /// <param name="stream">The stream to save.</param>
        public void Save(Stream stream)
        {
            // Writes a full, non-incremental copy; the writer is disposed once saving ends.
            using (var pdfFileWrite = stream.UseAsPdfFileWrite())
            {
                PdfExceptionHelpers.ThrowPdfLastErrorIfFalse(PdfiumMethods.FPDF_SaveAsCopy(Handle, pdfFileWrite.FileWrite, PdfiumTypes.FPDF_SAVE_FLAGS.FPDF_NO_INCREMENTAL));
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (DisposedValue) return;
            // _pages is null when the constructor threw before assigning it and the finalizer then
            // runs.
            if (_pages is not null)
            {
                // Snapshot first, because each page's Dispose resets its own slot in _pages.
                foreach (PdfPage page in _pages.GetLoadedItems().ToList())
                {
                    page.Dispose();
                }
            }
            // Pages are closed before their document.
            if (!Handle.IsNull())
            {
                PdfiumMethods.FPDF_CloseDocument(Handle);
                Handle.SetNull();
            }
            // Managed streams are only touched on explicit Dispose, never from the finalizer.
            if (disposing)
            {
                _pdfFileAccessHolder?.Dispose();
                if (_isStreamOwner)
                {
                    _stream?.Dispose();
                }
            }
            base.Dispose(disposing);
        }
    }
}
