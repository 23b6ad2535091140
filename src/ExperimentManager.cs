/*
 * Stores experiment variables from server replies as strings keyed by name. A reply with
 * "variables" replaces them all, and the getters return a caller default for missing keys.
 */
using System.Collections.Generic;
using UnityEngine;

public class ExperimentManager : GameManager
{
	private Dictionary<string,string> variables;

	public ExperimentManager() {
		variables = new Dictionary<string, string>();
	}

	public override void Startup()
	{
		_status = TManagerStatus.Started;
	}
	public override void Shutdown()
	{
		_status = TManagerStatus.Shutdown;
	}

	public override void OnAPIResponse(DorvaDex.Data.JSONObject response)
    {
        if (response.HasField("variables"))
        {
			variables.Clear();
			DorvaDex.Data.JSONObject jsonVariables = response.GetField("variables");
			foreach (DorvaDex.Data.JSONObject variable in jsonVariables.list) {
				// Each key must be unique within the reply, because Dictionary.Add throws on a
				// repeated key.
				variables.Add(variable.Key, variable.ToString());
				Debug.Log("Experiment variable: "+variable.Key+"="+variable.ToString());
			}
        }
    }

    public string getVariableString(string key, string def=null) {
		if (variables.ContainsKey(key)){
			return variables[key];
		}
		return def;
    }
    /// <summary>
    /// For example, a value of "42" gives 42, and a missing or empty key gives def.
    /// </summary>
    public int getVariableInt(string key, int def=0) {
    	string val = getVariableString(key, null);
    	int ret = def;
		if (!string.IsNullOrEmpty(val)) {
			// A value that does not parse gives def, as an absent one does.
			if (!int.TryParse(val, out ret)) {
				ret = def;
			}
		}
		return ret;
    }

}
