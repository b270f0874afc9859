namespace PdfiumLite
{
    /// <summary>
    /// How a document opened from a stream reads it.
    /// </summary>
    public enum PdfCacheOption
    {
        /// <summary>
        /// The stream is read on demand while the document is open.
        /// </summary>
        None,

        /// <summary>
        /// The stream is copied into memory when the document opens.
        /// </summary>
        OnLoad,
    }
}
