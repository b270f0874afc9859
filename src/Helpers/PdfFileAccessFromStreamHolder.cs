using System;
using System.IO;
using System.Runtime.InteropServices;
using PdfiumLite.Native;

namespace PdfiumLite.Helpers
{
    /// <summary>
    /// Lets PDFium read a seekable stream on demand. PDFium may call GetBlock until its document is
    /// closed, so the callback stays alive until Dispose.
    /// </summary>
    internal sealed class PdfFileAccessFromStreamHolder : IDisposable
    {
        private readonly Stream _stream;

        private PdfiumTypes.GetBlock? _getBlock;

        public PdfFileAccessFromStreamHolder(Stream stream)
        {
            _stream = stream;
            _getBlock = GetBlock;
            FileAccess = new PdfiumTypes.FPDF_FILEACCESS
            {
                m_FileLen = new CULong((nuint)stream.Length),
                m_GetBlock = Marshal.GetFunctionPointerForDelegate(_getBlock),
            };
        }

        public PdfiumTypes.FPDF_FILEACCESS FileAccess { get; }

        private unsafe int GetBlock(IntPtr param, CULong position, IntPtr buffer, CULong size)
        {
            // No exception may escape into PDFium: a failure returns 0.
            try
            {
                _stream.Position = (long)position.Value;
                _stream.ReadExactly(new Span<byte>((void*)buffer, (int)size.Value));
                return 1;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        public void Dispose() => _getBlock = null;
    }
}
