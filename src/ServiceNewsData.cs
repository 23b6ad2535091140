/*
 * Holds one news entry: id, date, title, picture and body text. Each value is 0 or an empty string
 * when its key is missing.
 */
using DorvaDex.Data;

public class ServiceNewsData : ServiceData
{
	public ServiceNewsData()
	{
	}
	
	public ServiceNewsData(JSONObject json)
	{
		Map(json);
	}
	
	public int		ID					{ get; set; }
	
	/// <summary>
	/// Kept as the raw string from the server, with no date parsing.
	/// </summary>
	public string	Date				{ get; set; }
	
	public string	Title				{ get; set; }
	
	public string	Picture				{ get; set; }
	
	public string	Text				{ get; set; }
	
	public override void Map(JSONObject json)
	{
		base.Map(json);
		
		ID = json.ToJSONInt("id", 0);
		
		Date = json.ToJSONString("date", string.Empty);
		
		Title = json.ToJSONString("title", string.Empty);
		
		Picture = json.ToJSONString("picture", string.Empty);
		
		Text = json.ToJSONString("text", string.Empty);
	}
	
	/// <summary>
	/// The text omits ID and shows only the four string fields.
	/// </summary>
	public override string ToString ()
	{
		return string.Format ("[NewsUpdate: Date={0}, Title={1}, Picture={2}, Text={3}]", Date, Title, Picture, Text);
	}

}
