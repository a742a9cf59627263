/*
 * Starts the GPS service, polls every half second until a valid fix exists, then stores it as
 * (longitude, latitude) and reports it once through updateFunction. Until then GetLastLocation
 * returns the zero vector.
 */
using UnityEngine;
using System.Collections;

public class GPSLocationProvider : TileLayer.AbstractLocationProvider
{
  Vector2 locationVector;

  public override IEnumerator WaitForLocation(TileLayer.UpdateLocation updateFunction)
  {
    GPS.StartService();
    do
    {
      // waits until there is a location available
      yield return new WaitForSeconds(0.5f);
    } while (!GPS.HasValidLocation());

    // Retrieves the current location
    GPS.Location loc = GPS.CurrentLocation();
    
    locationVector = new Vector2(loc.longitude, loc.latitude);
    updateFunction(locationVector);
  }

  public override Vector2 GetLastLocation()
  {
    return locationVector;
  }
}
