/*
 * Drives one table row made of a background sprite and an array of text columns. SetVisuals
 * supplies the visuals. Refresh hides every column, then shows and fills one column per cell in
 * order. ResizeWith lays the columns out left to right from per-column widths, and subclasses
 * change the icon offset through AdjustForIcon.
 */
using UnityEngine;
using System.Collections.Generic;
using Tyrant.Utils;

public class TableRow
{
    protected tk2dSlicedSprite _background;
    protected tk2dTextMesh[] _columns;
    //
    //  ACCESSORS
    //
    public tk2dTextMesh[] Columns
    {
        get
        {
            return _columns;
        }
    }

    private void ToggleColumns(bool active)
    {
        for (int i = 0; i < _columns.Length; i++)
        {
            _columns[i].gameObject.SetActive(active);
        }
    }

    //	
    //	SETUP
    //
    public virtual void SetVisuals(tk2dSlicedSprite background, tk2dTextMesh[] columns)
    {
        _background = background;
        _columns = columns;
    }

    //
    //  DATA
    //
    public virtual void Refresh(List<TableCellData> data, string bgSpriteName, Color color)
    {
        // All columns start hidden so a row with fewer cells than before keeps no stale text at
        // the end.
        ToggleColumns(false);

        //  if no bg sprite name was passed in, set the sprite to transparent, so it's
        //  basically invisible
        if (string.IsNullOrEmpty(bgSpriteName))
        {
            _background.color = new Color(1, 1, 1, 0);
        }
        else
        {
            Managers.Sprite.SwapSprite(_background, TSprite.UI, bgSpriteName);
            _background.color = color;
        }

        var i = 0;
        foreach (TableCellData cellData in data)
        {
            // Cells beyond the available columns are dropped.
            if (i >= _columns.Length)
            {
                break;
            }

            _columns[i].gameObject.SetActive(true);
            _columns[i].maxChars = cellData.MaxChars;

            var number = 0;
            // Whole numbers get group separators from the current culture, for example "1234567"
            // shows as 1,234,567. Any other value, including decimals and numbers outside int
            // range, is shown as given.
            if (int.TryParse(cellData.CellValue, out number))
            {
                _columns[i].text = number.ToString("#,##0");
            }
            else
            {
                _columns[i].text = cellData.CellValue;
            }

            i++;
        }
    }

    public virtual void Hide()
    {
        _background.gameObject.SetActive(false);
    }

    public virtual void Show()
    {
        _background.gameObject.SetActive(true);
    }

    public virtual void ResizeWith(List<float> maxWidthPerColumn, int columnSpacing)
    {
        if (_columns.Length == 0 || maxWidthPerColumn.Count == 0)
        {
            return;
        }

        // The first column is pinned at x = 5 and keeps its y and z.
        _columns[0].transform.localPosition = ScreenUtil.ToWholeVector(new Vector3(5, _columns[0].transform.localPosition.y, _columns[0].transform.localPosition.z));

        // Each next column starts at the previous column's x plus its width plus the spacing. With
        // widths [100, 80] and spacing 10, column 1 lands at 5 + 100 + 10 = 115, plus any icon
        // offset.
        var xPos = _columns[0].transform.localPosition.x + maxWidthPerColumn[0] + columnSpacing;
        var yPos = _columns[0].transform.localPosition.y;

        for (var i = 1; i < _columns.Length; i++)
        {
            // Columns with no width entry keep their current positions.
            if (i >= maxWidthPerColumn.Count)
            {
                break;
            }

            xPos += AdjustForIcon(_columns[i]);

            Vector3 pos = _columns[i].transform.localPosition;

            _columns[i].transform.localPosition = ScreenUtil.ToWholeVector(new Vector3(xPos, yPos, pos.z));
            // Measured from the stored position, so any change ToWholeVector makes carries into
            // the next column.
            xPos = _columns[i].transform.localPosition.x + maxWidthPerColumn[i] + columnSpacing;
        }
    }

    protected virtual float AdjustForIcon(tk2dTextMesh text)
    {
        var sprite = text.GetComponentInChildren<tk2dSprite>();
        if (sprite != null)
        {
            // This is twice the width of the first tk2dSprite found on the text's object or below
            // it, and it shifts the column right by that much.
            return sprite.GetBounds().size.x * 2;
        }

        return 0;
    }
}
