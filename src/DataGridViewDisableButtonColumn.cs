namespace AgileTimeTrackingCore;

/// <summary>A button column whose cells can be disabled.</summary>
public class DataGridViewDisableButtonColumn : DataGridViewButtonColumn
{
    public DataGridViewDisableButtonColumn() => CellTemplate = new DataGridViewDisableButtonCell();
}

/// <summary>A button cell that is drawn greyed out while not Enabled.</summary>
public class DataGridViewDisableButtonCell : DataGridViewButtonCell
{
    public bool Enabled { get; set; } = true;

    public override object Clone()
    {
        var cell = (DataGridViewDisableButtonCell)base.Clone();
        cell.Enabled = Enabled;
        return cell;
    }

    protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex,
        DataGridViewElementStates elementState, object value, object formattedValue, string errorText,
        DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
    {
        if (Enabled)
        {
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, elementState, value, formattedValue, errorText,
                cellStyle, advancedBorderStyle, paintParts);
            return;
        }

        if ((paintParts & DataGridViewPaintParts.Background) != 0)
            using (var brush = new SolidBrush(cellStyle.BackColor))
                graphics.FillRectangle(brush, cellBounds);
        if ((paintParts & DataGridViewPaintParts.Border) != 0)
            PaintBorder(graphics, clipBounds, cellBounds, cellStyle, advancedBorderStyle);

        var buttonArea = Rectangle.Inflate(cellBounds, -2, -2);
        ButtonRenderer.DrawButton(graphics, buttonArea, System.Windows.Forms.VisualStyles.PushButtonState.Disabled);
    }
}
