/*
 * A map element that reads its map-space position from its world position in Init. Whenever the
 * layer updates it, it moves back to that position with z lowered by zLevel.
 */
using UnityEngine;

public class UIMapPin : MonoBehaviour, TileLayer.IMapElement
{
	public float longitude;
	public float latitude;

	public float zLevel;

	public bool setup;

	public Vector3 scale;

	public void Init(TileLayer layer)
	{
		Vector3 mapPos = layer.WorldToMapPos(transform.position);
		longitude 	= mapPos.x;
		latitude 	= mapPos.y;

		scale = transform.localScale;

		setup = true;
	}

	public void UpdateMap(TileLayer layer)
	{	
		// longitude and latitude keep their serialized values until Init has run.
		Vector3 curPos = layer.MapToWorldPos(longitude, latitude, 1);

		curPos.z -= zLevel;

		transform.position = curPos;
	}
}
