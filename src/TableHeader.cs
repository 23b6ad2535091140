/*
 * Extends a table row with one sort button per column. Refresh fills the text cells through
 * TableRow, then copies each cell's board id, rank type and active flag onto the button at the
 * same index, and shows only the buttons of sortable columns. SetVisuals must run first so both
 * arrays are set.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class TableHeader : TableRow
{
    protected TableSortButton[] _sortButtons;

    public TableHeader()
    {

    }
    //	
    //	SETUP
    //
    public void SetVisuals(tk2dSlicedSprite background, tk2dTextMesh[] columns, TableSortButton[] sortButtons)
    {
        base.SetVisuals(background, columns);
        _sortButtons = sortButtons;
    }

    //
    //  DATA
    //
    public override void Refresh(List<TableCellData> data, string bgSpriteName, Color color)
    {
        base.Refresh(data, bgSpriteName, color);

        var i = 0;
        foreach (TableCellData cellData in data)
        {
            // Cells beyond the buttons are ignored, and buttons beyond the cells keep their
            // previous state.
            if (i >= _sortButtons.Length)
            {
                break;
            }

            _sortButtons[i].BoardID = cellData.BoardID;
            _sortButtons[i].SortField = cellData.RankType;
            if (cellData.ActiveSort)
            {
                _sortButtons[i].Select();
            }
            else
            {
                _sortButtons[i].Deselect();
            }

            _sortButtons[i].gameObject.SetActive(cellData.Sortable);

            i++;
        }
    }

    /// <summary>
    /// Returns 0 so header columns are placed from widths alone, even when a child sprite exists.
    /// </summary>
    protected override float AdjustForIcon(tk2dTextMesh text)
    {
        return 0;
    }
}
