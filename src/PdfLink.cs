/*
 * Wraps one native link annotation of a page and works out its action, destination and bounds on
 * first request, keeping each result afterwards. The action becomes a typed subclass chosen by its
 * native action type. The destination lookup needs the owning page's document as well as the link
 * handle.
 */
using System;
using PdfiumLite.Helpers;
using PdfiumLite.Native;

namespace PdfiumLite
{
    /// <summary>
    /// Link annotation. Have limited support in PDFium.
    /// </summary>
    public class PdfLink : PdfPageElement
    {
        private PdfiumTypes.FPDF_LINK _handle;

        /// <summary>
        /// Cached by Action; a null result is not kept, so a link without an action asks the native
        /// library again on every read.
        /// </summary>
        private PdfAction? _action;

        /// <summary>
        /// Cached by Destination on the same terms: a null result is looked up again on the next
        /// read.
        /// </summary>
        private PdfDestination? _destination;

        /// <summary>
        /// Nullable so that the bounds are computed once and then reused.
        /// </summary>
        private PdfPageRectangle? _boundsInPageCoord;

        /// <summary>
        /// The page this link belongs to.
        /// </summary>
        public PdfPage Page { get; }

        /// <summary>
        /// Gets the action of the link.
        /// </summary>
        public PdfAction? Action => _action ?? (_action = GetPdfActionObj());

        /// <summary>
        /// Gets the destination of the link.
        /// </summary>
        public PdfDestination? Destination => _destination ?? (_destination = GetPdfDestinationObj());

        /// <summary>
        /// The bounds of the link object in the page coordinate system.
        /// </summary>
        public override PdfPageRectangle BoundsInPageCoord
        {
            get
            {
                if (_boundsInPageCoord == null)
                {
                    var nativeRectangle = new PdfiumTypes.FS_RECTF();
                    // Throws the library's last error when the native call reports failure,
                    // leaving nothing cached, so a later read tries again.
                    PdfExceptionHelpers.ThrowPdfLastErrorIfFalse(PdfiumMethods.FPDFLink_GetAnnotRect(Handle, nativeRectangle));
                    // Edges become origin and size: left 10, top 700, right 110, bottom 680 give X
                    // 10, Y 700, Width 100, Height -20, which PdfPageRectangle allows.
                    _boundsInPageCoord = new PdfPageRectangle(nativeRectangle.left, nativeRectangle.top, nativeRectangle.right - nativeRectangle.left, nativeRectangle.bottom - nativeRectangle.top);
                }

                return _boundsInPageCoord.Value;
            }
        }

        internal PdfiumTypes.FPDF_LINK Handle
        {
            get { return _handle; }
            private set
            {
                if (value.IsNull()) throw new ArgumentException("Invalid handle", nameof(value));
                _handle = value;
            }
        }

        internal PdfLink(PdfiumTypes.FPDF_LINK handle, PdfPage page)
        {
            Handle = handle;
            Page = page;
        }

        private PdfAction? GetPdfActionObj()
        {
            var nativeAction = PdfiumMethods.FPDFLink_GetAction(Handle);
            // A link with no native action yields null rather than PdfUnsupportedAction.
            return nativeAction.IsNull() ? null : CreatePdfActionObject(Page, nativeAction);
        }

        private static PdfAction CreatePdfActionObject(PdfPage? page, PdfiumTypes.FPDF_ACTION action)
        {
            if (page == null) throw new ArgumentNullException(nameof(page));
            if (action.IsNull()) throw new ArgumentException("Handle has null value!", nameof(action));
            // Four known action types map to their own classes; any other value, including one
            // this enum does not name, becomes PdfUnsupportedAction.
            switch (PdfiumMethods.FPDFAction_GetType(action))
            {
                case PdfiumTypes.ActionType.GoTo:
                    return new PdfGoToAction(action, page);
                case PdfiumTypes.ActionType.RemoteGoTo:
                    return new PdfRemoteGoToAction(action, page);
                case PdfiumTypes.ActionType.Uri:
                    return new PdfUriAction(action, page);
                case PdfiumTypes.ActionType.Launch:
                    return new PdfLaunchAction(action, page);
                default:
                    return new PdfUnsupportedAction(action, page);
            }
        }

        private PdfDestination? GetPdfDestinationObj()
        {
            var nativeDest = PdfiumMethods.FPDFLink_GetDest(Page.Document.Handle, Handle);
            // The destination keeps this link, through which it later reaches the document.
            return nativeDest.IsNull() ? null : new PdfDestination(nativeDest, this);
        }
    }
}
