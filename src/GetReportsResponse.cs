/*
 * Collects battle reports from a reply; reports is always a list, and it is empty when
 * battle_reports is missing.
 */
using System.Collections.Generic;
using DorvaDex.Data;

public class GetReportsResponse : GameServiceResponse
{
  public GetReportsResponse()
  {
    reports = new List<DataObject>();
  }

  public GetReportsResponse(JSONObject json)
    : base(json)
  {
    reports = new List<DataObject>();
    if (json.HasField("battle_reports"))
    {
      foreach (JSONObject report in json.GetField("battle_reports").list)
      {
        // Reports without a data field are dropped.
        if(report.HasField("data")){
          reports.Add(new ServiceReportData(report));
        }
      }
    }
  }

  public List<DataObject> reports
  { get; private set; }
}
