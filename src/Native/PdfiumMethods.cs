/*
 * Declares PDFium's native exports and wraps the ones whose raw forms need help: structures passed
 * by reference, flags and colors widened to CULong, a password copied to unmanaged memory, and
 * strings read with a size-then-fill pair of calls. A failed call shows as a null handle or false,
 * and FPDF_GetLastError then gives its cause.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using VELBELIO.Shared.Win32;
using static PdfiumLite.Native.PdfiumTypes;

namespace PdfiumLite.Native
{
    /// <summary>
    /// PDFium's exports, in the forms that the library calls them. C's unsigned long is CULong.
    /// </summary>
    internal static class PdfiumMethods
    {
        /// <summary>
        /// The runtime probes platform file names for this base name, such as pdfium.dll or
        /// libpdfium.so.
        /// </summary>
        private const string Library = "pdfium";

        [DllImport(Library)]
        public static extern void FPDF_InitLibrary();

        [DllImport(Library)]
        public static extern void FPDF_DestroyLibrary();

        [DllImport(Library)]
        public static extern CULong FPDF_GetLastError();

        [DllImport(Library)]
        private static extern FPDF_DOCUMENT FPDF_LoadCustomDocument(ref FPDF_FILEACCESS fileAccess, IntPtr password);

        public static FPDF_DOCUMENT FPDF_LoadCustomDocument(FPDF_FILEACCESS fileAccess, SecureString? password)
        {
            // PDFium takes the password as UTF-8 or Latin-1; the copy is zeroed once the call returns.
            var passwordPointer = password == null ? IntPtr.Zero : Marshal.SecureStringToGlobalAllocAnsi(password);
            // The finally frees the unmanaged password copy even when the native call throws.
            try
            {
                return FPDF_LoadCustomDocument(ref fileAccess, passwordPointer);
            }
            finally
            {
                // With no password nothing was allocated, so there is nothing to free.
                if (passwordPointer != IntPtr.Zero) Marshal.ZeroFreeGlobalAllocAnsi(passwordPointer);
            }
        }

        [DllImport(Library)]
        public static extern void FPDF_CloseDocument(FPDF_DOCUMENT document);

        [DllImport(Library)]
        public static extern int FPDF_GetPageCount(FPDF_DOCUMENT document);

        [DllImport(Library)]
        private static extern bool FPDF_SaveAsCopy(FPDF_DOCUMENT document, ref FPDF_FILEWRITE fileWrite, CULong flags);

        /// <summary>
        /// The enum is widened through uint, so FPDF_NO_INCREMENTAL reaches PDFium as the unsigned
        /// long 2.
        /// </summary>
        public static bool FPDF_SaveAsCopy(FPDF_DOCUMENT document, FPDF_FILEWRITE fileWrite, FPDF_SAVE_FLAGS flags)
            => FPDF_SaveAsCopy(document, ref fileWrite, new CULong((uint)flags));

        [DllImport(Library)]
        public static extern FPDF_PAGE FPDF_LoadPage(FPDF_DOCUMENT document, int pageIndex);

        [DllImport(Library)]
        public static extern void FPDF_ClosePage(FPDF_PAGE page);

        [DllImport(Library)]
        public static extern double FPDF_GetPageWidth(FPDF_PAGE page);

        [DllImport(Library)]
        public static extern double FPDF_GetPageHeight(FPDF_PAGE page);

        [DllImport(Library)]
        public static extern PdfPageOrientation FPDFPage_GetRotation(FPDF_PAGE page);

        [DllImport(Library)]
        public static extern void FPDFPage_SetRotation(FPDF_PAGE page, PdfPageOrientation rotate);

        /// <summary>
        /// Maps a page point into the sizeX by sizeY pixel area at startX, startY. With a 612 by
        /// 792 area and no rotation, the point (100, 700) lands on pixel (100, 92), because page y
        /// grows upward and 792 - 700 = 92.
        /// </summary>
        [DllImport(Library)]
        public static extern bool FPDF_PageToDevice(FPDF_PAGE page, int startX, int startY, int sizeX, int sizeY, PdfPageOrientation rotate, double pageX, double pageY, out int deviceX, out int deviceY);

        [DllImport(Library)]
        public static extern bool FPDF_DeviceToPage(FPDF_PAGE page, int startX, int startY, int sizeX, int sizeY, PdfPageOrientation rotate, int deviceX, int deviceY, out double pageX, out double pageY);

        [DllImport(Library)]
        public static extern void FPDF_RenderPageBitmap(FPDF_BITMAP bitmap, FPDF_PAGE page, int startX, int startY, int sizeX, int sizeY, PdfPageOrientation rotate, int flags);

        /// <summary>
        /// Exported by PDFium's Windows builds only.
        /// </summary>
        [DllImport(Library)]
        public static extern bool FPDF_RenderPage(SafeDC dc, FPDF_PAGE page, int startX, int startY, int sizeX, int sizeY, PdfPageOrientation rotate, int flags);

        [DllImport(Library)]
        public static extern FPDF_BITMAP FPDFBitmap_Create(int width, int height, bool alpha);

        /// <summary>
        /// PDFium draws into the caller's memory at firstScan, with rows stride bytes apart, so
        /// that memory must stay valid and unmoved until the bitmap is destroyed.
        /// </summary>
        [DllImport(Library)]
        public static extern FPDF_BITMAP FPDFBitmap_CreateEx(int width, int height, PdfBitmapFormat format, IntPtr firstScan, int stride);

        [DllImport(Library)]
        private static extern bool FPDFBitmap_FillRect(FPDF_BITMAP bitmap, int left, int top, int width, int height, CULong color);

        /// <summary>
        /// The 32-bit ARGB value passes unchanged. For example, 0x80102030 fills each pixel of a
        /// BGRA bitmap with the bytes 30, 20, 10, 80.
        /// </summary>
        public static bool FPDFBitmap_FillRect(FPDF_BITMAP bitmap, int left, int top, int width, int height, Color color)
            => FPDFBitmap_FillRect(bitmap, left, top, width, height, new CULong(color.ARGB));

        [DllImport(Library)]
        public static extern int FPDFBitmap_GetWidth(FPDF_BITMAP bitmap);

        [DllImport(Library)]
        public static extern int FPDFBitmap_GetHeight(FPDF_BITMAP bitmap);

        [DllImport(Library)]
        public static extern int FPDFBitmap_GetStride(FPDF_BITMAP bitmap);

        [DllImport(Library)]
        public static extern IntPtr FPDFBitmap_GetBuffer(FPDF_BITMAP bitmap);

        [DllImport(Library)]
        public static extern void FPDFBitmap_Destroy(FPDF_BITMAP bitmap);

        /// <summary>
        /// startPos is a cursor that each successful call moves past the returned link; false means
        /// no link was found from that point.
        /// </summary>
        [DllImport(Library)]
        public static extern bool FPDFLink_Enumerate(FPDF_PAGE page, ref int startPos, out FPDF_LINK link);

        [DllImport(Library)]
        public static extern bool FPDFLink_GetAnnotRect(FPDF_LINK link, [Out] FS_RECTF rect);

        [DllImport(Library)]
        public static extern FPDF_ACTION FPDFLink_GetAction(FPDF_LINK link);

        [DllImport(Library)]
        public static extern FPDF_DEST FPDFLink_GetDest(FPDF_DOCUMENT document, FPDF_LINK link);

        /// <summary>
        /// The extern is renamed so that the public wrapper below can keep PDFium's name while
        /// changing the return type.
        /// </summary>
        [DllImport(Library, EntryPoint = "FPDFAction_GetType")]
        private static extern CULong GetActionType(FPDF_ACTION action);

        /// <summary>
        /// The number is cast without a check, so a kind outside 1 to 4 becomes an ActionType value
        /// with no name.
        /// </summary>
        public static ActionType FPDFAction_GetType(FPDF_ACTION action) => (ActionType)GetActionType(action).Value;

        [DllImport(Library)]
        public static extern FPDF_DEST FPDFAction_GetDest(FPDF_DOCUMENT document, FPDF_ACTION action);

        /// <summary>
        /// A null buffer with length 0 asks only for the size that is needed.
        /// </summary>
        [DllImport(Library)]
        private static extern CULong FPDFAction_GetFilePath(FPDF_ACTION action, [Out] byte[]? buffer, CULong bufferLength);

        /// <summary>
        /// The path bytes are decoded as UTF-8.
        /// </summary>
        public static string FPDFAction_GetFilePath(FPDF_ACTION action)
            => GetString((buffer, length) => FPDFAction_GetFilePath(action, buffer, length), Encoding.UTF8);

        [DllImport(Library)]
        private static extern CULong FPDFAction_GetURIPath(FPDF_DOCUMENT document, FPDF_ACTION action, [Out] byte[]? buffer, CULong bufferLength);

        /// <summary>
        /// The URI bytes are decoded as ASCII.
        /// </summary>
        public static string FPDFAction_GetURIPath(FPDF_DOCUMENT document, FPDF_ACTION action)
            => GetString((buffer, length) => FPDFAction_GetURIPath(document, action, buffer, length), Encoding.ASCII);

        /// <summary>
        /// The index is zero-based, so a link to page 2 gives 1.
        /// </summary>
        [DllImport(Library, EntryPoint = "FPDFDest_GetDestPageIndex")]
        public static extern int FPDFDest_GetPageIndex(FPDF_DOCUMENT document, FPDF_DEST dest);

        /// <summary>
        /// One call for the length, which counts the terminating NUL, and one for the bytes.
        /// </summary>
        private static string GetString(Func<byte[]?, CULong, CULong> read, Encoding encoding)
        {
            // The first call sizes the array: for "other.pdf" it returns 10, which is nine bytes
            // plus the NUL.
            var buffer = new byte[read(null, default).Value];
            // The second call fills the array; the length it returns is not used.
            read(buffer, new CULong((nuint)buffer.Length));
            // Dropping the NUL leaves nine bytes in the example above. Math.Max keeps the count at
            // 0 when the first call returned 0, since length minus one would be -1 and GetString
            // would throw.
            return encoding.GetString(buffer, 0, Math.Max(buffer.Length - 1, 0));
        }
    }
}
