/*
 * Holds the cells of one table row. ContainsCellValue reports whether any cell's text equals the
 * value exactly, comparing ordinally and case-sensitively, and CellData must be set first.
 */
using System.Collections.Generic;

public class TableRowData
{
    //  ACCESSORS
    //

    public List<TableCellData> CellData { get; set; }

    public bool ContainsCellValue(string value)
    {
        foreach (TableCellData cellData in CellData)
        {
            if (cellData.CellValue == value)
            {
                return true;
            }
        }

        return false;
    }
}
