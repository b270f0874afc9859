namespace PdfiumLite
{
    /// <summary>
    /// A page's rotation in clockwise quarter turns, as PDFium reads and takes it.
    /// </summary>
    public enum PdfPageOrientation
    {
        Normal = 0,
        Rotated90 = 1,
        Rotated180 = 2,
        Rotated270 = 3,
    }
}
