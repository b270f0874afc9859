/*
 * Stores one color both as a 32-bit ARGB value and as four channel bytes, which share the same
 * storage through explicit field offsets.
 */
using System.Runtime.InteropServices;

namespace PdfiumLite
{
    [StructLayout(LayoutKind.Explicit)]
    public struct Color
    {
        public byte A
        {
            get => _a;
        }

        public byte R
        {
            get => _r;
        }

        public byte G
        {
            get => _g;
        }

        public byte B
        {
            get => _b;
        }

        public uint ARGB
        {
            get => _argb;
        }

        public Color(uint argb)
        {
            _a = _r = _g = _b = 0;
            // This is assigned after the byte fields, because it overlaps them. On a little-endian
            // machine, 0x80112233 reads as A 0x80, R 0x11, G 0x22, B 0x33.
            _argb = argb;
        }

        public Color(byte a, byte r, byte g, byte b)
        {
            // This is zeroed first so that the four byte assignments below end up as the final
            // value.
            _argb = 0x0;
            _a = a;
            _r = r;
            _g = g;
            _b = b;
        }

        [FieldOffset(0)]
        private readonly uint _argb;

        [FieldOffset(3)]
        private readonly byte _a;

        [FieldOffset(2)]
        private readonly byte _r;

        [FieldOffset(1)]
        private readonly byte _g;

        [FieldOffset(0)]
        private readonly byte _b;
    }
}
