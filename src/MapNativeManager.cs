/*
 * The base class's GPS calls return true without doing anything; platform subclasses override
 * them. Location and UpdateLocation both parse a JSON string into lo. Location also closes the
 * LoadingPanel, while UpdateLocation only replaces the stored value.
 */
using UnityEngine;

public class MapNativeManager : MonoBehaviour {
    public Location lo;

    public virtual void OnInit()
    {
      
    }

    public virtual bool OpenGPS()
    {
        return true;
    }

    public virtual bool StopGPS()
    {
        return true;
    }

    public void Location(string location)
    {
        UnityEngine.Debug.LogError("MapManager Location" + location);
        // JsonUtility builds a new Location; fields absent from the JSON, such as zoom, keep their
        // default of zero.
        lo = JsonUtility.FromJson<Location>(location);
        // Requires a LoadingPanel instance to exist.
        SingletonUI<LoadingPanel>.Instance.Close();
    }

    public void UpdateLocation(string location) {
        UnityEngine.Debug.LogError("MapManager UpdateLocation" + location);
        lo = JsonUtility.FromJson<Location>(location);
    }
}

[System.Serializable]
public class Location
{
    public float longitude;
    public float latitude;
    public int zoom;

    public Location()
    {

    }

    public Location(float longitude, float latitude,int zoom)
    {
        this.longitude = longitude;
        this.latitude = latitude;
        this.zoom = zoom;
    }
}
