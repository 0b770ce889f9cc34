// A small stand-in, written for this project, for the DGVPrinter printing library, which isn't
// available from the package registry here. It has only the members the client uses: a title and
// subtitle, columns hidden by name, images drawn on every page, and PrintDataGridView, which lays
// the grid out on the pages of a PrintDocument and shows them in a PrintPreviewDialog.
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using AgileTimeTrackingCore;

namespace DGVPrinter;

public class DGVPrinter
{
    public string Title { get; set; } = "";
    public string SubTitle { get; set; } = "";

    /// <summary>Names (DataGridViewColumn.Name) of columns left out of the printout.</summary>
    public List<string> HideColumns { get; } = new();

    /// <summary>Images drawn on every page, placed from the page margins' top-left corner.</summary>
    public List<ImbeddedImage> ImbeddedImages { get; } = new();

    private List<DataGridViewColumn> columns = new();
    private List<DataGridViewRow> rows = new();
    private Font font = Control.DefaultFont;
    private int nextRow;
    private int pageNumber;

    public void PrintDataGridView(DataGridView dgv)
    {
        columns = dgv.Columns.Cast<DataGridViewColumn>()
            .Where(c => c.Visible && !HideColumns.Contains(c.Name))
            .OrderBy(c => c.DisplayIndex)
            .ToList();
        rows = dgv.Rows.Cast<DataGridViewRow>().Where(r => r.Visible && !r.IsNewRow).ToList();
        font = dgv.Font;

        using var document = new PrintDocument { DocumentName = Title };
        // Starts again from the first row each time the document is laid out, so printing from
        // the preview (or opening the preview again) prints every page.
        document.BeginPrint += (_, _) => { nextRow = 0; pageNumber = 0; };
        document.PrintPage += PrintPage;

        using var preview = new PrintPreviewDialog { Document = document, Width = 900, Height = 700 };
        preview.ShowDialog(dgv.FindForm());
    }

    private void PrintPage(object sender, PrintPageEventArgs e)
    {
        Graphics g = e.Graphics;
        Rectangle area = e.MarginBounds;
        float y = area.Top;
        pageNumber++;

        using var format = new StringFormat(StringFormatFlags.NoWrap)
        {
            LineAlignment = StringAlignment.Center,
            Trimming = StringTrimming.EllipsisCharacter,
        };

        if (pageNumber == 1)
        {
            using var titleFont = new Font(font.FontFamily, 16f, FontStyle.Bold);
            using var subTitleFont = new Font(font.FontFamily, 11f);
            y = DrawLine(g, Title, titleFont, area, y);
            y = DrawLine(g, SubTitle, subTitleFont, area, y) + 8;
        }

        // Columns share the page width in proportion to their widths on screen.
        float scale = area.Width / (float)Math.Max(1, columns.Sum(c => c.Width));
        float rowHeight = font.GetHeight(g) + 6;

        using (var headerFont = new Font(font, FontStyle.Bold))
        {
            DrawRow(g, columns.Select(c => c.HeaderText).ToList(), headerFont, area.Left, y, scale, rowHeight, format, true);
        }
        y += rowHeight;

        // At least one row goes on each page, so a page too short for a row can't loop forever.
        int printed = 0;
        while (nextRow < rows.Count && (printed == 0 || y + rowHeight <= area.Bottom))
        {
            DataGridViewRow row = rows[nextRow];
            // FormattedValue goes through CellFormatting, so the text is what the grid shows.
            List<string> texts = columns.Select(c => row.Cells[c.Index].FormattedValue?.ToString() ?? "").ToList();
            DrawRow(g, texts, font, area.Left, y, scale, rowHeight, format, false);
            y += rowHeight;
            nextRow++;
            printed++;
        }

        ImbeddedImages.DrawImbeddedImage(g, e.PageBounds.Width, e.PageBounds.Height, e.PageSettings.Margins);
        e.HasMorePages = nextRow < rows.Count;
    }

    private static float DrawLine(Graphics g, string text, Font lineFont, Rectangle area, float y)
    {
        if (string.IsNullOrEmpty(text))
        {
            return y;
        }
        using var center = new StringFormat { Alignment = StringAlignment.Center };
        g.DrawString(text, lineFont, Brushes.Black, new RectangleF(area.Left, y, area.Width, lineFont.GetHeight(g) + 2), center);
        return y + lineFont.GetHeight(g) + 4;
    }

    private void DrawRow(Graphics g, List<string> texts, Font rowFont, float x, float y, float scale,
        float height, StringFormat format, bool header)
    {
        for (int i = 0; i < columns.Count; i++)
        {
            var cell = new RectangleF(x, y, columns[i].Width * scale, height);
            if (header)
            {
                g.FillRectangle(Brushes.Gainsboro, cell);
            }
            g.DrawRectangle(Pens.Gray, cell.X, cell.Y, cell.Width, cell.Height);
            var inner = new RectangleF(cell.X + 3, cell.Y, cell.Width - 6, cell.Height);
            g.DrawString(texts[i], rowFont, Brushes.Black, inner, format);
            x += cell.Width;
        }
    }
}

/// <summary>An image drawn on every page, ImageX and ImageY pixels from the margins' top-left corner.</summary>
public sealed class ImbeddedImage
{
    // Sealed: Extensions.DrawImbeddedImage converts with Convert.ChangeType, which accepts only
    // the exact type.
    public Image theImage = null!;
    public int ImageX;
    public int ImageY;

    public Point upperleft(int pagewidth, int pageheight, Margins margins) =>
        new Point(margins.Left + ImageX, margins.Top + ImageY);
}
