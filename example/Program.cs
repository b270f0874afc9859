/*
 * Opens the PDF named by the first argument, with an optional password from the second, then
 * prints each page's size, rotation and links and renders page 1 to page1.ppm. Exit code 2 means
 * no file was given, 1 a failed open and 0 success.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using PdfiumLite;

if (args.Length < 1)
{
    Console.Error.WriteLine("usage: dotnet run --project example -- FILE.pdf [PASSWORD]");
    return 2;
}

SecureString? password = null;
if (args.Length > 1)
{
    password = new SecureString();
    // Each character of the argument is appended in turn; with no second argument the password
    // stays null and no password reaches PDFium.
    foreach (var c in args[1]) password.AppendChar(c);
}

PdfDocument doc;
try
{
    doc = PdfDocument.OpenPdfDocument(args[0], password);
}
catch (Exception e)
{
    Console.WriteLine($"Cannot open {args[0]}: {e.Message}");
    return 1;
}

using (doc)
{
    Console.WriteLine($"{doc.PagesCount} pages");
    for (int i = 0; i < doc.PagesCount; i++)
    {
        var page = doc.Pages[i];
        Console.WriteLine($"page {i + 1}: {page.PointWidth} x {page.PointHeight} points, rotation {page.Rotation}");
        foreach (var link in page.Links)
        {
            Console.WriteLine($"  link {link.BoundsInPageCoord}: {Describe(link)}");
        }
    }

    // Page 1 at one pixel a point, written as a binary PPM.
    var first = doc.Pages[0];
    // The point sizes are truncated to whole pixels, so a 612.5-point width gives 612 columns.
    using var bitmap = new PdfBitmap((int)first.PointWidth, (int)first.PointHeight, false);
    first.Render(bitmap);
    using var file = File.Create("page1.ppm");
    file.Write(Encoding.ASCII.GetBytes($"P6\n{bitmap.PixelWidth} {bitmap.PixelHeight}\n255\n"));
    var row = new byte[bitmap.Stride];
    for (int y = 0; y < bitmap.PixelHeight; y++)
    {
        // Each pass copies one whole row out of unmanaged memory: Stride bytes from that row's
        // start.
        Marshal.Copy(bitmap.Buffer + y * bitmap.Stride, row, 0, row.Length);
        // A bitmap without alpha holds BGRx pixels; PPM takes RGB.
        for (int x = 0; x < bitmap.PixelWidth; x++) file.Write([row[x * 4 + 2], row[x * 4 + 1], row[x * 4]]);
    }
    Console.WriteLine("page 1 written to page1.ppm");
}
return 0;

// A link that carries only a /Dest has no action, so it falls to the last arm, which prints its
// destination's page index.
static string Describe(PdfLink link) => link.Action switch
{
    PdfGoToAction goTo => $"GoTo page index {goTo.PageIndex}",
    PdfRemoteGoToAction remoteGoTo => $"RemoteGoTo {remoteGoTo.FilePath}",
    PdfLaunchAction launch => $"Launch {launch.FilePath}",
    PdfUriAction uri => $"Uri {uri.Uri}",
    PdfUnsupportedAction => "unsupported action",
    _ => $"destination page index {link.Destination?.PageIndex}",
};
