using System;
using System.Runtime.InteropServices;

namespace PdfiumLite.Native
{
    /// <summary>
    /// PDFium's handle and structure types. A handle that was never assigned reads as null.
    /// </summary>
    internal static class PdfiumTypes
    {
        public struct FPDF_DOCUMENT { private IntPtr _pointer; public bool IsNull() => _pointer == IntPtr.Zero; public void SetNull() => _pointer = IntPtr.Zero; }

        public struct FPDF_PAGE { private IntPtr _pointer; public bool IsNull() => _pointer == IntPtr.Zero; public void SetNull() => _pointer = IntPtr.Zero; }

        public struct FPDF_BITMAP { private IntPtr _pointer; public bool IsNull() => _pointer == IntPtr.Zero; public void SetNull() => _pointer = IntPtr.Zero; }

        public struct FPDF_LINK { private IntPtr _pointer; public bool IsNull() => _pointer == IntPtr.Zero; public void SetNull() => _pointer = IntPtr.Zero; }

        public struct FPDF_ACTION { private IntPtr _pointer; public bool IsNull() => _pointer == IntPtr.Zero; public void SetNull() => _pointer = IntPtr.Zero; }

        public struct FPDF_DEST { private IntPtr _pointer; public bool IsNull() => _pointer == IntPtr.Zero; public void SetNull() => _pointer = IntPtr.Zero; }

        /// <summary>
        /// A class, so that the native call fills the very object that it is handed.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class FS_RECTF
        {
            public float left;
            public float top;
            public float right;
            public float bottom;
        }

        /// <summary>
        /// The values of FPDFAction_GetType; any other kind is unsupported.
        /// </summary>
        public enum ActionType
        {
            GoTo = 1,
            RemoteGoTo = 2,
            Uri = 3,
            Launch = 4,
        }

        public enum FPDF_SAVE_FLAGS
        {
            FPDF_NO_INCREMENTAL = 2,
        }

        /// <summary>
        /// Returns non-zero when size bytes from position are in buffer, zero for a failure.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate int GetBlock(IntPtr param, CULong position, IntPtr buffer, CULong size);

        /// <summary>
        /// Returns non-zero when the size bytes at data are written, zero for a failure.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate int WriteBlock(IntPtr self, IntPtr data, CULong size);

        [StructLayout(LayoutKind.Sequential)]
        public struct FPDF_FILEACCESS
        {
            public CULong m_FileLen;
            public IntPtr m_GetBlock;
            public IntPtr m_Param;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct FPDF_FILEWRITE
        {
            public int version;
            public IntPtr WriteBlock;
        }
    }
}
