// Stand-in for the maker's VELBELIO.Shared.Win32 package, which is not served: a SafeHandle over a
// Windows device-context handle (HDC) that the caller got from Windows and releases itself.
using System;
using Microsoft.Win32.SafeHandles;

namespace VELBELIO.Shared.Win32
{
    public sealed class SafeDC : SafeHandleZeroOrMinusOneIsInvalid
    {
        public SafeDC(IntPtr hdc) : base(ownsHandle: false)
        {
            SetHandle(hdc);
        }

        protected override bool ReleaseHandle() => true;
    }
}
