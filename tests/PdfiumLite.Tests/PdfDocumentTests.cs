/*
 * xUnit tests that open sample.pdf, encrypted.pdf and streams. They check page caching, stream
 * ownership, passwords and error messages, rotation, bitmaps, rendering, coordinate mapping,
 * saving and PDFium's lifetime across documents. Parallel runs are turned off for the assembly, so
 * only one test uses PDFium at a time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PdfiumLite.Tests
{
    public class PdfDocumentTests
    {
        private static SecureString Password(string text)
        {
            var password = new SecureString();
            foreach (var c in text) password.AppendChar(c);
            return password;
        }

        [Fact]
        public void OpensAFileAndLoadsEachPageOnItsFirstRead()
        {
            using var doc = PdfDocument.OpenPdfDocument("sample.pdf");
            Assert.Equal(2, doc.PagesCount);
            Assert.Equal(2, doc.Pages.Count);
            // Getting the same instance from both reads shows that the page is loaded once and
            // then cached.
            Assert.Same(doc.Pages[1], doc.Pages[1]);
            Assert.Equal((612d, 792d), (doc.Pages[0].PointWidth, doc.Pages[0].PointHeight));
        }

        [Fact]
        public void OpensAnUnseekableStreamWithOnLoadAndClosesItWhenOwned()
        {
            var compressed = new MemoryStream();
            // leaveOpen keeps the MemoryStream usable after the writer is disposed; disposing the
            // writer also writes the gzip footer.
            using (var gzip = new GZipStream(compressed, CompressionLevel.Fastest, leaveOpen: true)) gzip.Write(File.ReadAllBytes("sample.pdf"));
            compressed.Position = 0;
            // A decompressing GZipStream can neither seek nor report its Length, so it has to be
            // copied into memory with OnLoad.
            var stream = new GZipStream(compressed, CompressionMode.Decompress);
            using (var doc = PdfDocument.OpenPdfDocument(stream, true, cacheOption: PdfCacheOption.OnLoad))
            {
                Assert.Equal(792, doc.Pages[0].PointHeight);
            }
            // CanRead turns false once a stream is disposed, which shows that the document closed
            // the stream it owned.
            Assert.False(stream.CanRead);
        }

        [Fact]
        public void AFailedNoneOpenOfAnUnseekableStreamLeavesPdfiumUsable()
        {
            // The NotSupportedException comes from the stream, not from PDFium: GZipStream's
            // Length throws it when the file-access holder reads it.
            Assert.Throws<NotSupportedException>(() => PdfDocument.OpenPdfDocument(new GZipStream(new MemoryStream(), CompressionMode.Decompress), true));
            // The half-built document is finalized; it must not release a reference it never took.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            using var doc = PdfDocument.OpenPdfDocument("sample.pdf");
            Assert.Equal(612, doc.Pages[0].PointWidth);
        }

        [Fact]
        public void LeavesAStreamThatTheCallerOwnsOpen()
        {
            using var stream = File.OpenRead("sample.pdf");
            using (var doc = PdfDocument.OpenPdfDocument(stream, false))
            {
                Assert.Equal(2, doc.PagesCount);
            }
            // The document was told it does not own the stream, so the stream is still readable
            // after the document is disposed.
            Assert.True(stream.CanRead);
        }

        [Fact]
        public void DisposingAPageKeepsItsSlotForAFreshLoad()
        {
            using var doc = PdfDocument.OpenPdfDocument("sample.pdf");
            var first = doc.Pages[0];
            var widths = new List<double>();
            for (int i = 0; i < doc.PagesCount; i++)
            {
                // Each page is disposed at the end of its pass; the second page is 400 points
                // wide.
                using var page = doc.Pages[i];
                widths.Add(page.PointWidth);
            }
            Assert.Equal(new[] { 612d, 400d }, widths);
            // After disposal, the slot loads a new page object instead of handing back the
            // disposed one.
            Assert.NotSame(first, doc.Pages[0]);
            Assert.Equal(792, doc.Pages[0].PointHeight);
        }

        [Fact]
        public void OpensAnEncryptedDocumentWithTheRightPassword()
        {
            using var doc = PdfDocument.OpenPdfDocument("encrypted.pdf", Password("secret"));
            Assert.Equal(612, doc.Pages[0].PointWidth);
        }

        /// <summary>
        /// A wrong password and a missing one both give FPDF_ERR_PASSWORD; the JSON file from the
        /// build output is not a PDF, so it gives FPDF_ERR_FORMAT.
        /// </summary>
        [Theory]
        [InlineData("encrypted.pdf", "wrong", "FPDF_ERR_PASSWORD")]
        [InlineData("encrypted.pdf", null, "FPDF_ERR_PASSWORD")]
        [InlineData("PdfiumLite.Tests.deps.json", null, "FPDF_ERR_FORMAT")]
        public void AFailedOpenSaysWhichPdfiumErrorItWas(string file, string? password, string error)
        {
            var exception = Assert.Throws<IOException>(() => PdfDocument.OpenPdfDocument(file, password == null ? null : Password(password)));
            Assert.Contains(error, exception.Message);
            // The file that the failed open read is closed.
            Assert.DoesNotContain(Path.GetFullPath(file), Directory.GetFiles("/proc/self/fd").Select(fd => new FileInfo(fd).LinkTarget));
        }

        [Fact]
        public void ReadsAndSetsRotationAfterAFailedOpen()
        {
            Assert.Throws<IOException>(() => PdfDocument.OpenPdfDocument("encrypted.pdf"));
            using var doc = PdfDocument.OpenPdfDocument("sample.pdf");
            // This runs after a failed open, and page 2 of sample.pdf carries a quarter-turn
            // rotation.
            Assert.Equal(PdfPageOrientation.Rotated90, doc.Pages[1].Rotation);
            doc.Pages[0].Rotation = PdfPageOrientation.Rotated270;
            Assert.Equal(PdfPageOrientation.Rotated270, doc.Pages[0].Rotation);
        }

        [Fact]
        public void FillsABitmapWithAnArgbColor()
        {
            using var bitmap = new PdfBitmap(3, 2, true);
            // In 0x80102030, alpha is 0x80, red 0x10, green 0x20 and blue 0x30; the first pixel in
            // memory reads blue, green, red, alpha.
            bitmap.Fill(new Color(0x80102030));
            Assert.Equal((3, 2, 12), (bitmap.PixelWidth, bitmap.PixelHeight, bitmap.Stride));
            var pixel = new byte[4];
            Marshal.Copy(bitmap.Buffer, pixel, 0, 4);
            Assert.Equal(new byte[] { 0x30, 0x20, 0x10, 0x80 }, pixel);
        }

        [Fact]
        public void ABitmapWithoutAlphaSaysItHoldsFourBytePixels()
        {
            using var bitmap = new PdfBitmap(3, 2, false);
            // Without alpha each pixel still takes four bytes, so the stride for 3 pixels is again
            // 3 * 4 = 12.
            Assert.Equal(PdfBitmapFormat.BGRx, bitmap.Format);
            Assert.Equal(12, bitmap.Stride);
        }

        [Fact]
        public void RendersAPageIntoACallersBuffer()
        {
            // 612 * 3 + 4 = 1840, four bytes more than a BGR row needs, so rendering that ignored
            // the stride would put rows in the wrong place.
            const int stride = 612 * 3 + 4;
            var pixels = new byte[stride * 792];
            // The array is pinned so the collector cannot move it while PDFium writes into it.
            var pinned = GCHandle.Alloc(pixels, GCHandleType.Pinned);
            try
            {
                using var doc = PdfDocument.OpenPdfDocument("sample.pdf");
                // Declared inside try, so the bitmap and the document are disposed before the
                // finally unpins the array.
                using var bitmap = new PdfBitmap(612, 792, PdfBitmapFormat.BGR, pinned.AddrOfPinnedObject(), stride);
                doc.Pages[0].Render(bitmap);
            }
            finally
            {
                pinned.Free();
            }
            // The page fills a black rectangle from (100, 100) to (300, 200) on white.
            Assert.Equal(0, pixels[(792 - 150) * stride + 200 * 3]);
            Assert.Equal(255, pixels[50 * stride + 500 * 3]);
        }

        [Fact]
        public void TranslatesBetweenPageAndDeviceCoordinates()
        {
            using var doc = PdfDocument.OpenPdfDocument("sample.pdf");
            var page = doc.Pages[0];
            Assert.Equal((100, 92), page.TranslateToDevice(0, 0, 612, 792, PdfPageOrientation.Normal, 100, 700));
            Assert.Equal((100d, 700d), page.TranslateToPage(0, 0, 612, 792, PdfPageOrientation.Normal, 100, 92));
        }

        [Fact]
        public void SavesACopyThatOpensAgain()
        {
            var copy = new MemoryStream();
            using (var doc = PdfDocument.OpenPdfDocument("sample.pdf"))
            {
                // The copy is written while the document is still open, into an in-memory stream
                // that is rewound before reopening.
                doc.Save(copy);
            }
            copy.Position = 0;
            using var saved = PdfDocument.OpenPdfDocument(copy, true);
            Assert.Equal(2, saved.PagesCount);
            Assert.Equal(PdfPageOrientation.Rotated90, saved.Pages[1].Rotation);
        }

        [Fact]
        public void PdfiumStaysUpWhileAnObjectLivesAndComesBackAfterTheLast()
        {
            var first = PdfDocument.OpenPdfDocument("sample.pdf");
            var second = PdfDocument.OpenPdfDocument("sample.pdf");
            // Disposing one document while another is open must leave PDFium working for the
            // other.
            first.Dispose();
            Assert.Equal(612, second.Pages[0].PointWidth);
            second.Dispose();
            // A document opened after the last one is disposed must find PDFium usable again.
            using var third = PdfDocument.OpenPdfDocument("sample.pdf");
            Assert.Equal(792, third.Pages[0].PointHeight);
        }
    }
}
