/*
 * Data for one war bond store offer; the store popup shows it only when Hidden is zero or less.
 */
using System;
using DorvaDex.Data;

public class WarBondData : DataObject
{
    #region Properties

    public string ProductID { get; set; }
    public int WarBondAmount { get; set; }
    public string WarBondCost { get; set; }
    public string WarBondIcon { get; set; }
    public int Hidden { get; set; }
    public string Discount { get; set; }
    public string SpecialIcon { get; set; }
    public Int64 EndTime { get; set; }
    #endregion
}
