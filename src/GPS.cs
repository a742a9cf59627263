using UnityEngine;

public class GPS : MonoBehaviour {

	[System.Serializable]
	public struct Location {
		public float latitude;
		public float longitude;

		public Location(float lat, float lng) {
			latitude = lat;
			longitude = lng;
		}

		public override string ToString() {
			return string.Format("Location: {0} N {1} E",latitude,longitude);
		}

		public bool Equals(Location other) {
			// Compares exact floats; nearby fixes are not equal.
			return Equals(other.latitude, other.longitude);
		}

		public bool Equals(float lat, float lon) {
			return latitude.Equals(lat) && longitude.Equals(lon);
		}
	}

	// Use this for initialization
	void Start () {
	
	}

	// this function MUST be called before you can get updates on the location manager
	public static void StartService() {
		Input.location.Start();
	}

	void OnDisable() {
	}

	// the GPS needs a few seconds to start up and will return null locations
	// until it does so
	public static bool HasValidLocation() {
		return Input.location.status == LocationServiceStatus.Running;
	}

	public static Location CurrentLocation() {
		if(HasValidLocation()) {
			return new Location(Input.location.lastData.latitude, Input.location.lastData.longitude);
		}

		// can't return null... return 0 filled location
		return new Location();
	}

	// returns the distance in kilometers
	public static float Distance(Location locationA, Location locationB) {
		// Haversine distance on a sphere with the equatorial radius.
		float R = 6378.1370f; // radius in kilometers

        float dLat = (locationB.latitude - locationA.latitude) * Mathf.Deg2Rad;  
        float dLon = (locationB.longitude - locationA.longitude) * Mathf.Deg2Rad;  
        float a = Mathf.Sin(dLat/2) * Mathf.Sin(dLat/2) +  
                        Mathf.Cos(locationA.latitude * Mathf.Deg2Rad) * Mathf.Cos(locationB.latitude * Mathf.Deg2Rad) *  
                        Mathf.Sin(dLon/2) * Mathf.Sin(dLon/2);   
        // c is the central angle in radians.
        float c = 2 * Mathf.Atan2(Mathf.Sqrt(a), Mathf.Sqrt(1-a));   
        float d = R * c;

		return d;
	}

	public static float Distance(Location locationTo) {
		return Distance(CurrentLocation(), locationTo);
	}

	public static Location RandomLocation(float radius) {
		// get random value between -1 and 1
		Location randLocation = CurrentLocation();

		// do a circular interpolation, so a square should be representing
		// the worst case scenario in that it's not the highest likelihood
		// location
		Vector2 randValue = radius * Random.insideUnitCircle;
		// radius is in degrees, not kilometres, and is added straight to latitude and longitude.
		randLocation.latitude += randValue.x;
		randLocation.longitude += randValue.y;

		return randLocation;
	}
}
