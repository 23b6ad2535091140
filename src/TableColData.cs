/*
 * Component holding one column's name, width and character limit.
 */
using UnityEngine;

public class TableColData : MonoBehaviour
{
    public string ColumnName { get; set; }

    public float ColumnWidth { get; set; }

    public int MaxChars { get; set; }
}
