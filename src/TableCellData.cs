/*
 * Holds the data for one table cell: the text to show, its column's name, icon and sort fields,
 * and sizing values. ToString lists every property except Icon.
 */
using UnityEngine;

public class TableCellData
{
    public string BoardID{ get; set; }

    public bool Sortable{ get; set; }

    public bool ActiveSort{ get; set; }

    public string RankType{ get; set; }

    public string ColumnName{ get; set; }

    public string CellValue{ get; set; }

    public string Icon{ get; set; }
    
    public float Width{ get; set; }
    
    public int MaxChars { get; set; }


    public override string ToString(){
        return string.Format("[TableCellData: BoardID={0}, Sortable={1}, ActiveSort={2}, RankType={3}, ColumnName={4}, CellValue={5}, Width={6}, MaxChars={7}]", BoardID, Sortable, ActiveSort, RankType, ColumnName, CellValue, Width, MaxChars);
    }

    
    

}
