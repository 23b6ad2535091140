/*
 * Lays out a paged text table on a tk2d frame. Start builds a pool of RowsPerPage row slots and an
 * optional header, once. Refresh, called after _dataSource is filled, sizes the columns from their
 * longest text, goes back to page 1, fills the pool, fits the frame and shows the arrow buttons
 * that apply. Paging never creates rows: each arrow only changes _pageIndex and refills the same
 * slots.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Tyrant/UI/Table")]
public class Table : MonoBehaviour
{
    //assigned at edit time
    public tk2dSlicedSprite FrameSlot;
    
    public tk2dButton UpArrowButton;
    public tk2dButton DownArrowButton;
    public tk2dButton TopArrowButton;
    public tk2dButton BottomArrowButton;
    public SpinningGears WaitingGears;

    public tk2dTextMesh HeaderTextTemplate;
    public tk2dTextMesh DetailTextTemplate;
    public string HeaderBgSpriteName;
    public string RowBgSpriteName;
    public string RowSelectedBgSpriteName;
    public tk2dSlicedSprite BgTemplate;
    public tk2dSlicedSprite HeaderIcon;

    public TableSortButton SortButtonTemplate;

    public bool ShowVerticalGridLines = false;


    //are passed at edit time
    public int ColumnSpacing = 20;
    public int RowSpacing = 10;
    public int RowHeight = 30;
    public int HeaderHeight = 50;


    public int RowsPerPage = 15;
    public int MaxPages = 1000;
    public int MaxCols = 5;

    public Color HeaderColor = Color.black;
    public Color RowColor = Color.black;    
    public Color RowAltColor = Color.gray;
    public Color RowSelectedColor = Color.white;
    public bool FitToRows = true;
    public int VerticalGridLineSpacing = 2;
    
    public bool AllowSorting = true;
    public Color VerticalGridLineColor = Color.gray;
    public bool ShowHeader = true;


    /// <summary>
    /// Page numbers start at 1; page n covers data rows RowsPerPage*(n-1) up to RowsPerPage*n - 1.
    /// </summary>
    protected int _pageIndex = 1;
    
    //set at runtime
    protected TableHeader _header;
    protected TableRow[] _rows;
    protected List<TableRowData> _dataSource;
    /// <summary>
    /// The widest text seen in each column, in mesh units. Entries are added or raised but never
    /// removed, so widths only grow across refreshes.
    /// </summary>
    protected List<float> _maxWidthPerColumn;

    public int TotalPages
    {
        get
        {
            // Example: 35 rows at 15 per page give 2 full pages, and the remainder of 5 adds a
            // third.
            int pages = Mathf.FloorToInt(_dataSource.Count / RowsPerPage);
            if (pages > 0)
            {
                pages += (_dataSource.Count % RowsPerPage) > 0 ? 1 : 0;
                
            }
            return pages;
        }
    }

    protected float TableWidth
    {
        get { return FrameSlot.dimensions.x; }
    }

    protected float TableHeight
    {
        get { return FrameSlot.dimensions.y; }
    }

    protected virtual void Awake()
    {
        _dataSource = new List<TableRowData>();
        _maxWidthPerColumn = new List<float>();

    }

    /// <summary>
    /// The arrows stay hidden until the first Refresh decides which ones apply.
    /// </summary>
    protected virtual void Start()
    {
        HidePageButtons();
        CreateRowSlots();
    }

    protected virtual void Update()
    {
    }

    protected virtual void OnDestroy()
    {

    }


    //buttons

    protected virtual void HidePageButtons()
    {
        if (UpArrowButton != null)
        {
            UpArrowButton.gameObject.SetActive(false);
        }

        if (DownArrowButton != null)
        {
            DownArrowButton.gameObject.SetActive(false);
        }

        if (TopArrowButton != null)
        {
            TopArrowButton.gameObject.SetActive(false);
        }

        if (BottomArrowButton != null)
        {
            BottomArrowButton.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Up and Top show only after page 1; Down and Bottom show only before the last page.
    /// </summary>
    protected virtual void RefreshPageButtons()
    {
        if (UpArrowButton != null)
        {
            UpArrowButton.gameObject.SetActive(_pageIndex > 1);
        }

        if (DownArrowButton != null)
        {
            DownArrowButton.gameObject.SetActive(_pageIndex < TotalPages);
        }

        if (TopArrowButton != null)
        {
            TopArrowButton.gameObject.SetActive(_pageIndex > 1);
        }

        if (BottomArrowButton != null)
        {
            BottomArrowButton.gameObject.SetActive(_pageIndex < TotalPages);
        }
    }

    public virtual void UpArrowTapped()
    {
        // Kept within 1..TotalPages, then the buttons and rows are refreshed for the new page.
        _pageIndex = Mathf.Clamp(_pageIndex - 1, 1, TotalPages);
        RefreshPageButtons();
        DisplayDataForPage(_pageIndex);
    }

    public virtual void DownArrowTapped()
    {
        _pageIndex = Mathf.Clamp(_pageIndex + 1, 1, TotalPages);
        RefreshPageButtons();
        DisplayDataForPage(_pageIndex);
    }

    public virtual void TopArrowTapped()
    {
        _pageIndex = 1;
        RefreshPageButtons();
        DisplayDataForPage(_pageIndex);
    }

    public virtual void BottomArrowTapped()
    {
        _pageIndex = TotalPages;
        RefreshPageButtons();
        DisplayDataForPage(_pageIndex);
    }



    protected virtual void CreateRowSlots()
    {
        float start = Time.realtimeSinceStartup;
        
        // The pool holds exactly RowsPerPage rows of MaxCols text cells; DisplayDataForPage relies
        // on RowsPerPage not changing afterwards.
        _pageIndex = 1;
        if (ShowHeader)
        {
            _header = CreateHeader();
        }


        _rows = new TableRow[RowsPerPage];
        for (int i = 0; i < RowsPerPage; ++i)
        {
            _rows[i] = CreateRow(i);
        }

        
        float end = Time.realtimeSinceStartup;
        Debug.LogWarning("creating row slots took: " + (end - start) + " secs");
    }

    protected virtual TableHeader CreateHeader()
    {
        var row = new TableHeader();

        
        var image = (tk2dSlicedSprite)GameObject.Instantiate(BgTemplate);
        // The background is 2 units narrower than the frame and placed at x 1, which leaves a
        // one-unit margin on each side.
        image.dimensions = new Vector2(TableWidth - 2, HeaderHeight);

        image.transform.parent = FrameSlot.transform;
        image.transform.localPosition = Tyrant.Utils.ScreenUtil.ToWholeVector(new Vector3(1, 0, -1));
        tk2dTextMesh[] columns = new tk2dTextMesh[MaxCols];
        TableSortButton[] buttons = new TableSortButton[MaxCols];

        var textHeight = HeaderTextTemplate.GetMeshDimensionsForString("X").y;

        int ix = 0;
        for (int i = 0; i < MaxCols; ++i)
        {
            var column = (tk2dTextMesh)GameObject.Instantiate(DetailTextTemplate);
            column.transform.parent = image.transform;

            // HeaderHeight/2 uses integer division. Example: HeaderHeight 50 and a text height of
            // 20 give middle 35, so each text cell sits 35 units below the header's top.
            var middle = (HeaderHeight / 2) + (textHeight / 2);
            column.transform.localPosition = Tyrant.Utils.ScreenUtil.ToWholeVector(new Vector3(0, -middle, -1));

            //create table sort button
            if ((AllowSorting) && (SortButtonTemplate != null))
            {
                // The sort button is parented to its column's text and sits just to its left.
                TableSortButton button = (TableSortButton)GameObject.Instantiate(SortButtonTemplate);

                button.transform.parent = column.transform;
                button.transform.localPosition = Tyrant.Utils.ScreenUtil.ToWholeVector(new Vector3(-button.Width - 5, button.Height / 4, -1));
                button.Deselect();
                buttons[ix] = button;
            }
            
            columns[ix] = column;
            ++ix;

        }
        row.SetVisuals(image, columns, buttons);
        row.Hide();

        return row;
    }

    protected virtual TableRow CreateRow(int index)
    {
        var row = new TableRow();


        //Calculate header height
        //Temporarily set from here.
        if (!ShowHeader)
        {
            // Without a header, HeaderHeight is forced to 1 so rows start one unit below the
            // frame's top; ResizeToRows then uses this value too.
            HeaderHeight = 1;
        }


        // Example: HeaderHeight 50 and RowHeight 30 put row 0 at y -50 and row 2 at y -110.
        var image = (tk2dSlicedSprite)GameObject.Instantiate(BgTemplate);
        image.dimensions = new Vector2(TableWidth - 2, RowHeight);
        image.transform.parent = FrameSlot.transform;
        // The rows step down by RowHeight, so a full page fills the height ResizeToRows gives the frame.
        image.transform.localPosition = Tyrant.Utils.ScreenUtil.ToWholeVector(new Vector3(1, -HeaderHeight + index * -RowHeight, -1));

        tk2dTextMesh[] columns = new tk2dTextMesh[MaxCols];

        var textHeight = DetailTextTemplate.GetMeshDimensionsForString("X").y;
        int ix = 0;
        for (int i = 0; i < MaxCols; ++i)
        {
            var column = (tk2dTextMesh)GameObject.Instantiate(DetailTextTemplate);
            column.transform.parent = image.transform;

            var middle = (RowHeight / 2) + (textHeight / 2);
            column.transform.localPosition = Tyrant.Utils.ScreenUtil.ToWholeVector(new Vector3(0, -middle, -1));

            // Each cell gets an icon sprite; RefreshColumnDecorator shows or hides it.
            CreateColumnDecorator(ix, index, column, middle);

            columns[ix] = column;
            ++ix;
        }

        row.SetVisuals(image, columns);
        row.Hide();

        return row;
    }

    protected virtual void CreateColumnDecorator(int colIndex, int rowIndex, tk2dTextMesh col, float rowMiddle)
    {

        var image = (tk2dSlicedSprite)GameObject.Instantiate(HeaderIcon);

        image.transform.parent = col.transform;
        // Placed left of the text by the icon's own width plus 12 units.
        image.transform.localPosition = new Vector3(-image.GetBounds().size.x - 12, -rowMiddle - 14, -1);

        RefreshColumnDecorator(colIndex, rowIndex, col);
    }

    protected virtual void RefreshColumnDecorator(int colIndex, int rowIndex, tk2dTextMesh col)
    {
        // Cells built without an icon return here.
        var image = col.GetComponentInChildren<tk2dSlicedSprite>();

        if (image == null)
        {
            return;
        }

        if (_dataSource.Count <= 0)
        {
            return;
        }

        // The icon comes from the first data row for each column, so a column shows the same icon
        // in every row; an empty name hides it.
        var icon = _dataSource[0].CellData[colIndex].Icon;
        if (icon.Length > 0)
        {
            Managers.Sprite.SwapSprite(image, TSprite.UI, icon);
            image.gameObject.SetActive(true);
        }
        else
        {
            image.gameObject.SetActive(false);
        }
    }

    protected virtual void CreateVerticalGridLines()
    {
        if (!ShowVerticalGridLines)
        {
            return;
        }

        // Each line sits in the middle of a gap. Example: ColumnSpacing 20 and widths 100 and 80
        // put lines at x 130 and 230; ColumnSpacing/2 uses integer division.
        float x = ColumnSpacing;
        foreach (var width in _maxWidthPerColumn)
        {
            var line = (tk2dSlicedSprite)GameObject.Instantiate(BgTemplate);
            Managers.Sprite.SwapSprite(line, TSprite.UI, "white_1px");
            line.color = VerticalGridLineColor;
            line.dimensions = new Vector2(1, FrameSlot.dimensions.y);
            line.borderLeft = 0;
            line.borderRight = 0;
            line.borderTop = 0;
            line.borderBottom = 0;

            

            line.transform.parent = FrameSlot.transform;

            line.Build();

            x = x + width + ColumnSpacing;
            line.transform.localPosition = Tyrant.Utils.ScreenUtil.ToWholeVector(new Vector3(x - ColumnSpacing / 2, -1, -2));

        }
    }

    protected virtual void ResizeToRows()
    {
        // Example: HeaderHeight 50, RowHeight 30 and 15 rows per page give a frame 500 tall; the
        // width is unchanged.
        FrameSlot.dimensions = new Vector2(TableWidth, HeaderHeight + (RowHeight * RowsPerPage));
    }

    protected virtual void DetermineColumnWidths()
    {
        //assumption_ fixed width font, character is approx this long
        DetailTextTemplate.text = "X";
        // Widths are estimated as a character count times the width of one "X". Example: longest
        // text of 8 characters with an "X" 10 units wide gives a width of 80.
        float charWidth = DetailTextTemplate.GetMeshDimensionsForString("X").x;


        foreach (TableRowData row in _dataSource)
        {
            //go through each row of data and determine how wide each 
            //column needs to be to handle the largest value
            List<float> currentDataSet = GetCharsPerColumn(row.CellData, DetailTextTemplate);

            int colIndex = 0;
            foreach (var width in currentDataSet)
            {
                var w = width * charWidth;

                if (_maxWidthPerColumn.Count <= colIndex)
                {
                    _maxWidthPerColumn.Add(w);
                }
                else if (_maxWidthPerColumn[colIndex] < w)
                {
                    _maxWidthPerColumn[colIndex] = w;
                }
                ++colIndex;
            }
        }
    }

    protected virtual List<float> GetCharsPerColumn(List<TableCellData> cellData, tk2dTextMesh textMesh)
    {
        var cols = new List<float>();


        foreach (var data in cellData)
        {
            float header,
            cell,
            longest;

            // The header name counts only when the header is shown; the longer of the name and the
            // value is this row's character count for the column.
            header = ShowHeader ? data.ColumnName.Length : 0f;
            cell = data.CellValue.Length;

            longest = (header > cell ? header : cell);

            cols.Add(longest);
        }

        return cols;
    }

    protected virtual void DisplayDataForPage(int pageNum)
    {
        if (_dataSource == null)
        {
            return;
        }

        if (_dataSource.Count == 0)
        {
            return;
        }

        int row = 0;
        // The pool slot advances with the data index, and slots past the end of the data are
        // hidden. With empty data the method returns early, so the rows keep what they last
        // showed.
        int rowIndex = RowsPerPage * (pageNum - 1); //this assumes rpp doesnt change
        for (int i = rowIndex; i < RowsPerPage * pageNum; ++i)
        {
            //this should never happen, but its just a sanity check
            if (row >= _rows.Length)
            {
                break;
            }

            if (i < _dataSource.Count)
            {
                string rowSprite = RowBgSpriteName;
                Color rowColor = RowColor;

                // Odd slots use the alternate colour; a row containing the player's name overrides
                // it with the selected colour and sprite.
                if (row % 2 != 0)
                {
                    rowColor = RowAltColor;
                }

                if (_dataSource[i].ContainsCellValue(Managers.Player.PlayerName))
                {
                    rowColor = RowSelectedColor;
                    rowSprite = RowSelectedBgSpriteName;
                }

                _rows[row].Refresh(_dataSource[i].CellData, rowSprite, rowColor);

                _rows[row].Show();

                // Decorators are refreshed only for columns that have a measured width and exist
                // in the row.
                for (int c = 0; c < _maxWidthPerColumn.Count; ++c)
                {
                    if (c < _rows[row].Columns.Length)
                    {
                        RefreshColumnDecorator(c, i, _rows[row].Columns[c]);
                    }
                }
            }
            else
            {
                //dont have enough data to fill the row
                _rows[row].Hide();
            }


            ++row;
        }

        if (ShowHeader)
        {
            // The header is built from the first data row's column names, each used as both name
            // and value, with the sort fields copied across.
            var data = new List<TableCellData>();
            foreach (var cell in _dataSource[0].CellData)
            {
                var headerCell = new TableCellData();
                headerCell.ColumnName = cell.ColumnName;
                headerCell.CellValue = cell.ColumnName;
                headerCell.Sortable = cell.Sortable;
                headerCell.BoardID = cell.BoardID;
                headerCell.ActiveSort = cell.ActiveSort;
                headerCell.RankType = cell.RankType;
                headerCell.MaxChars = cell.ColumnName.Length;

                data.Add(headerCell);
            }

            _header.Refresh(data, HeaderBgSpriteName, HeaderColor);
            _header.Show();
        }
    }

    protected virtual void ResizeColumns()
    {
        float start = Time.realtimeSinceStartup;
        DetermineColumnWidths();

        // Every pool row, shown or hidden, gets the same widths so the columns line up with the
        // header.
        for (int i = 0; i < _rows.Length; ++i)
        {
            _rows[i].ResizeWith(_maxWidthPerColumn, ColumnSpacing);
        }

        if (ShowHeader)
        {
            _header.ResizeWith(_maxWidthPerColumn, ColumnSpacing);
        }

        float end = Time.realtimeSinceStartup;
        Debug.LogWarning("resize columns took: " + (end - start) + " secs");
    }


    public virtual void Refresh()
    {
        float start = Time.realtimeSinceStartup;
        // Order matters: widths are measured before rows are filled, and the frame is resized
        // before the grid lines read its height.
        ResizeColumns();

        //Bug#1213 - Crash upon returning from spyUI
        //ran into a case where page was out of sync with availability
        _pageIndex = 1;
        DisplayDataForPage(1);

        if (FitToRows)
        {
            ResizeToRows();
        }

        CreateVerticalGridLines();

        RefreshPageButtons();

        float end = Time.realtimeSinceStartup;
        Debug.LogWarning("refresh took: " + (end - start) + " secs");
    }

}
