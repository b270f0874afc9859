using System;
using System.IO;
using System.Runtime.InteropServices;
using PdfiumLite.Native;

namespace PdfiumLite.Helpers
{
    /// <summary>
    /// Lets PDFium write into a stream; the callback stays alive until Dispose.
    /// </summary>
    internal sealed class PdfFileWriteToStreamHolder : IDisposable
    {
        private readonly Stream _stream;

        private PdfiumTypes.WriteBlock? _writeBlock;

        public PdfFileWriteToStreamHolder(Stream stream)
        {
            _stream = stream;
            _writeBlock = WriteBlock;
            FileWrite = new PdfiumTypes.FPDF_FILEWRITE { version = 1, WriteBlock = Marshal.GetFunctionPointerForDelegate(_writeBlock) };
        }

        public PdfiumTypes.FPDF_FILEWRITE FileWrite { get; }

        private unsafe int WriteBlock(IntPtr self, IntPtr data, CULong size)
        {
            // No exception may escape into PDFium: a failure returns 0.
            try
            {
                _stream.Write(new ReadOnlySpan<byte>((void*)data, (int)size.Value));
                return 1;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        public void Dispose() => _writeBlock = null;
    }
}
