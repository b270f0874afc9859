namespace PdfiumLite
{
    /// <summary>
    /// Geometric information based of a page.
    /// </summary>
    public abstract class PdfPageElement : PdfObject
    {
        /// <summary>
        /// The bounds of the link object in the page coordinate system.
        /// </summary>
        public virtual PdfPageRectangle BoundsInPageCoord { get; }
    }
}
