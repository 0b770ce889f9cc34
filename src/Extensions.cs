/*
 * Draws each ImbeddedImage in a sequence at its natural size, at the upper-left point it computes
 * from page size and margins.
 */
using DGVPrinter;

namespace AgileTimeTrackingCore
{
  public static class Extensions
  {
    public static void DrawImbeddedImage<T>(this IEnumerable<T> list, Graphics g, int pagewidth, int pageheight, System.Drawing.Printing.Margins margins)
    {
      foreach (var m in list)
      {
        // Elements of other types are silently skipped.
        if (m is ImbeddedImage p)
        {
          g.DrawImage(p.theImage, new Rectangle(p.upperleft(pagewidth, pageheight, margins), new Size(p.theImage.Width, p.theImage.Height)));
        }
      }
    }
  }
}
