/*
 * Reports the location set in m_location; WaitForLocation yields once and then passes it to
 * updateFunction.
 */
using UnityEngine;
using System.Collections;

public class StaticLocationProvider : TileLayer.AbstractLocationProvider
{
  public Vector2 m_location;
  
  public override IEnumerator WaitForLocation(TileLayer.UpdateLocation updateFunction)
  {
    yield return new WaitForSeconds(0);
    updateFunction(m_location);
  }

  public override Vector2 GetLastLocation()
  {
    return m_location;
  }
}
