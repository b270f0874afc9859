namespace PdfiumLite
{
    /// <summary>
    /// Predefined colors.
    /// </summary>
    public static class Colors
    {
        /// <summary>
        /// Gets the color White. It has values ARGB (0xFF, 0xFF, 0xFF, 0xFF).
        /// </summary>
        public static Color White { get; } = new Color(0xFF, 0xFF, 0xFF, 0xFF);

        /// <summary>
        /// Gets the color Black. It has values ARGB (0xFF, 0x00, 0x00, 0x00).
        /// </summary>
        public static Color Black { get; } = new Color(0xFF, 0x00, 0x00, 0x00);

        /// <summary>
        /// Gets the color Transparent. It has values ARGB (0x00, 0xFF, 0xFF, 0xFF).
        /// </summary>
        public static Color Transparent { get; } = new Color(0x00, 0xFF, 0xFF, 0xFF);
    }
}
