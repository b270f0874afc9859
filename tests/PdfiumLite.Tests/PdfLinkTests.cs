/*
 * Checks how the links on page 1 of sample.pdf read back: their count and bounds, the action class
 * made for each kind of action, and a plain destination.
 */
using System.Linq;
using Xunit;

namespace PdfiumLite.Tests
{
    /// <summary>
    /// Page 1 of sample.pdf holds six links, 20 points high, from the top down: a /Dest to page 2,
    /// then actions GoTo page 2, GoToR other.pdf, Launch readme.txt, URI and Named.
    /// </summary>
    public class PdfLinkTests
    {
        [Fact]
        public void ReadsAPagesLinksWithTheirBounds()
        {
            using var doc = PdfDocument.OpenPdfDocument("sample.pdf");
            var links = doc.Pages[0].Links;
            Assert.Equal(6, links.Count);
            var bounds = links.First().BoundsInPageCoord;
            // Height is -20 because Y is the top edge at 620 and the box reaches down to 600.
            Assert.Equal((50d, 620d, 100d, -20d), (bounds.X, bounds.Y, bounds.Width, bounds.Height));
            // Contains therefore takes y from 600 to 620, so 610 is inside and 630 is above.
            Assert.True(bounds.Contains(100, 610));
            Assert.False(bounds.Contains(100, 630));
        }

        [Fact]
        public void ReadsEachKindOfAction()
        {
            using var doc = PdfDocument.OpenPdfDocument("sample.pdf");
            var actions = doc.Pages[0].Links.Select(link => link.Action).ToList();
            // The /Dest link has no action at all.
            Assert.Null(actions[0]);
            Assert.Equal(1, Assert.IsType<PdfGoToAction>(actions[1]).PageIndex);
            Assert.Equal("other.pdf", Assert.IsType<PdfRemoteGoToAction>(actions[2]).FilePath);
            Assert.Equal("readme.txt", Assert.IsType<PdfLaunchAction>(actions[3]).FilePath);
            Assert.Equal("https://example.com/", Assert.IsType<PdfUriAction>(actions[4]).Uri);
            // A Named action, which the library does not map, reads as PdfUnsupportedAction.
            Assert.IsType<PdfUnsupportedAction>(actions[5]);
        }

        [Fact]
        public void ReadsALinksDestination()
        {
            using var doc = PdfDocument.OpenPdfDocument("sample.pdf");
            // Page 2 is index 1.
            Assert.Equal(1, doc.Pages[0].Links.First().Destination!.PageIndex);
        }
    }
}
