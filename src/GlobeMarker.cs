/*
 * Places a battle marker on a sphere of Radius around its parent's origin from latitude and
 * longitude. It tints the ring for hunting battles and broadcasts itself as the selected map
 * target.
 */
using UnityEngine;

public class GlobeMarker : MonoBehaviour
{
	public ParticleSystem ring;


    public float lat;
    public float lon;
    public float Radius = 400;
    public string name
    {
        get; private set;
    }
    public int location_id
    {
        get; private set;
    }
    public TCombatType battleType
    {
        get; private set;
    }
    public string battle_id
    {
        get; private set;
    }

    #region Methods
    // Country info setup
    public void setInfo(string name, int location_id, TCombatType battleType, string battle_id, float lat, float lon)
    {
        this.name = name;
        this.location_id = location_id;
        this.battleType = battleType;
        this.battle_id = battle_id;

        // Longitude is negated before conversion, so a positive longitude gives a negative z.
        lat = lat * Mathf.Deg2Rad;
        lon = -lon * Mathf.Deg2Rad;

        // a 3d function wolfram figured out for me :)
        Vector3 pos = new Vector3(Radius * Mathf.Cos(lat) * Mathf.Cos(lon), Radius * Mathf.Sin(lat), Radius * Mathf.Cos(lat) * Mathf.Sin(lon));

        // For example, lat 0 and lon 0 give (400, 0, 0) with the default Radius, and lat 90 gives
        // about (0, 400, 0).
        transform.localPosition = pos;
        gameObject.SetActive(true);

        switch (battleType)
        {
			case TCombatType.Hunting:
				ring.startColor = new Color(255 / 255f, 43 / 255f, 0, 1);

                break;
        }

        // The stored lat and lon are in radians, not the degrees passed in.
        this.lat = lat;
        this.lon = lon;
    }

    // MapCameraController uses this for a look adjust when a target warband is open
    public float getDistance(Vector3 point)
    {
        return Vector3.Distance(point, transform.position);
    }

    public void highlightMission()
    {
        Messenger<GlobeMarker>.Broadcast("MAP_TARGET_SELECTED", this);
    }
    #endregion
}
