/*
 * Keeps a grid of map tiles around an orthographic camera and positions map elements in map space,
 * which is the local space of m_TileRoot. Init runs lazily, from Start or from the first read of
 * tileScale or mapElements. Start then disables the component until the location provider reports
 * a position, and that report scrolls the camera there. Scrolling, zooming and dragging call
 * RefreshMap, which turns the camera's view into a range of tiles. When that range changes, Flush
 * moves tiles outside it into a hidden pool and creates tiles for positions that are not yet
 * covered.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class TileLayer : MonoBehaviour
{
	public int m_maxZoom = 16;
	public int m_minZoom = 9;
	public int m_startZoom = 12;
	
	public Tile m_TemplateTile;
	public GameObject m_TileRoot;
	
	IList<IMapElement> m_MapElements;
	public AbstractLocationProvider m_locationProvider;
	
	public UIMapPin	m_MapPin;
	public GameObject m_PinRoot;

	public bool m_PreloadMap = false;

	public Tile.AbstractMapProvider m_MapProvider;
	/// <summary>
	/// Init falls back to this provider when no provider is set on the instance.
	/// </summary>
	public static Tile.AbstractMapProvider m_StaticMapProvider;
	
	public Camera m_Camera;
	public CameraControl m_CameraControl;
	
	/// <summary>
	/// m_Tiles holds the tiles on show; m_HiddenTiles is the pool that CreateTile takes from before
	/// it instantiates a new tile.
	/// </summary>
	IList<Tile> m_Tiles = new List<Tile>();
	IList<Tile> m_HiddenTiles = new List<Tile>();
	
	/// <summary>
	/// Init replaces this with the provider's tile size, and GetScale divides by it.
	/// </summary>
	float m_InitialTileSize = 128;

	bool initialized = false;
	
	int m_Zoom;
	public int zoom
	{ get { return m_Zoom; } }
	
	float m_TileScale = 0f;
	float tileScale
	{ get{ if(!initialized) 
			{ Init ();			
			}
			return m_TileScale;}
	  // The setter does not call Init, so Init can assign tileScale without recursing.
	  set{ m_TileScale = value;} 
	}

	Bounds m_CamBounds;
	/// <summary>
	/// These hold the last tile range that was covered, including a one-tile margin. RefreshMap
	/// compares against them to decide whether Flush should run.
	/// </summary>
	Vector3 m_CamMinTile = Vector3.zero;
	Vector3 m_CamMaxTile = Vector3.zero;

	IList<TileLayer.IMapElement> mapElements
	{ get{ if(!initialized) 
			{
				Init ();			
			}
		return m_MapElements;
		}
	  set{ m_MapElements = value;} 
	}

	void Init ()
	{
		if(m_MapProvider == null)
		{
			m_MapProvider = TileLayer.m_StaticMapProvider;
		}

		// A map provider must be available at this point, either on the instance or through the
		// static fallback.
		m_InitialTileSize = m_MapProvider.GetTileSize ();
		tileScale = m_InitialTileSize;

		m_MapElements = new List<IMapElement> ();

		m_Zoom = m_startZoom;

		m_CamBounds =  new Bounds(m_Camera.transform.position, Vector3.one);
		
		initialized = true;
	}
	
	void Start ()
	{
		if(!initialized)
		{
			Init ();
		}

		m_CameraControl.getBoundsFunc = GetWorldBounds;

		// The component stays disabled until UpdateGPSLocation receives the first location and
		// enables it again.
		enabled = false;
		StartCoroutine(m_locationProvider.WaitForLocation (UpdateGPSLocation));

		if(m_PreloadMap)
		{
			m_MapProvider.LoadMapData ();
		}

		// Any change to the map data re-shows every active tile. OnDestroy removes this handler.
		m_MapProvider.onMapChanged += MapChanged;
	}

	void OnDestroy()
	{
		m_MapProvider.onMapChanged -= MapChanged;

		m_CameraControl.getBoundsFunc = null;

		StopAllCoroutines ();
	}

	void RefreshMap()
	{
		if(!initialized)
		{
			return;
		}

		float camHeight = m_Camera.orthographicSize;

		Vector3 position = m_Camera.transform.position;		
		
		m_CamBounds.center = position;
		// The half-height is orthographicSize and the half-width scales it by the screen aspect;
		// size 5 on a 1920x1080 screen gives extents of about (8.89, 5, 1).
		m_CamBounds.extents = new Vector3(camHeight * UnityEngine.Screen.width / UnityEngine.Screen.height, camHeight, 1);
		
		FZDebug.DrawBounds (m_CamBounds.min, m_CamBounds.max);

		// The camera corners are converted into tile-root local space, which is map space, before
		// they become tile coordinates.
		Vector3 camMinLocal = m_TileRoot.transform.InverseTransformPoint (m_CamBounds.min);
		Vector3 camMaxLocal = m_TileRoot.transform.InverseTransformPoint (m_CamBounds.max);
		
		Vector3 camMinTile = m_MapProvider.MapToTilePos (camMinLocal.x, camMinLocal.y, m_Zoom);
		Vector3 camMaxTile = m_MapProvider.MapToTilePos (camMaxLocal.x, camMaxLocal.y, m_Zoom);
		
		// The y values are ordered so that the min corner holds the smaller tile row whichever way
		// the provider's rows run; x is taken as already ordered.
		Vector3 tempVec = camMinTile;
		camMinTile.y = Mathf.Min(camMinTile.y, camMaxTile.y);
		camMaxTile.y = Mathf.Max(camMaxTile.y, tempVec.y);
		
		//add one extra tile around the camera
		camMinTile.x --;
		camMinTile.y --;
		camMaxTile.x ++;
		camMaxTile.y ++;
		
		// Tiles are compared as truncated integers, so a pan from tile x 3.2 to 3.9 leaves the
		// range unchanged and skips Flush.
		if(!(IsSameTile (m_CamMinTile, camMinTile) && IsSameTile (m_CamMaxTile, camMaxTile)))
		{		

			m_CamMinTile = camMinTile;
			m_CamMaxTile = camMaxTile;
			
			Flush ();
		}
	}
	
	void UpdateMapItems()
	{
		foreach(IMapElement element in mapElements)
		{
			element.UpdateMap (this);
		}
	}

	bool IsSameTile(Vector3 tileA, Vector3 tileB)
	{
		return (int)(tileA.x) == (int)tileB.x && (int)(tileA.y) == (int)tileB.y; 
	}
	
	public float GetScale()
	{
		// Init sets tileScale to the provider's tile size, so for any nonzero size this gives 1.
		return tileScale / m_InitialTileSize;
	}

	public Vector3 TileToMapPos(float tile_x, float tile_y, int zoom)
	{
		return m_MapProvider.TileToMapPos (tile_x, tile_y, m_Zoom);
	}
	
	public Vector3 MapToTilePos(float lon, float lat)
	{
		return m_MapProvider.MapToTilePos (lon, lat, m_Zoom);
	}

	public Vector3 MapToWorldPos(float lon, float lat, int zoom)
	{
		Vector3 mapSpacePos = new Vector3(lon, lat, 0.0f);
		return m_TileRoot.transform.TransformPoint (mapSpacePos);
	}
	
	public Vector3 WorldToMapPos(Vector3 worldPos)
	{
		return m_TileRoot.transform.InverseTransformPoint (worldPos);
	}
	
	public float Scale(float distance, float latitude)
	{
		// metersPerPixel shrinks with cos(latitude) and halves with each zoom level. At zoom 12
		// and latitude 0 it is about 0.0382, so a distance of 1 gives about 26.2, and with
		// tileScale 256 the final result is the same.
		float metersPerPixel = 156.54303f * Mathf.Cos(Mathf.Deg2Rad * latitude) / Mathf.Pow(2, zoom);
		return (distance / metersPerPixel) * (tileScale / 256);
	}

	public void AddMapElement(IMapElement item)
	{		
		// There is no duplicate check, so an element added twice is updated twice on each Refresh.
		mapElements.Add (item);
		
		item.UpdateMap (this);
	}

	public void RemoveMapElement(IMapElement item)
	{
		// Removing an element that is not present does nothing; List.Remove takes out only the
		// first occurrence.
		if(mapElements.Contains (item))
		{
			mapElements.Remove (item);
		}
	}

	/// <summary>
	/// This repositions map elements only and leaves the tiles untouched.
	/// </summary>
	public void Refresh()
	{
		UpdateMapItems();
	}
	
	public void OnZoom(float scale)
	{			
		RefreshMap();
	}
	
	public void OnDrag()
	{		
		RefreshMap();
	}

	/// <summary>
	/// Builds the region the camera centre may occupy. The provider's tile rectangle is converted
	/// to world space, then each side is pulled in by the camera's half-width or half-height so the
	/// view stays on the map.
	/// </summary>
	public Bounds GetWorldBounds()
	{
		Rect mapRect = m_MapProvider.GetTileBounds ();

		Vector3 min = new Vector3(mapRect.xMin, mapRect.yMax-1, 0);
		Vector3 max = new Vector3(mapRect.xMax-1, mapRect.yMin-1, 0);

		min = m_MapProvider.TileToMapPos (min.x, min.y, m_Zoom);
		max = m_MapProvider.TileToMapPos (max.x, max.y, m_Zoom);

		min = m_TileRoot.transform.TransformPoint(min);
		max = m_TileRoot.transform.TransformPoint(max);

		float camHeight = m_Camera.orthographicSize;
		float xEdge = camHeight * UnityEngine.Screen.width / UnityEngine.Screen.height;
		float yEdge = camHeight;
		min.x += xEdge;
		max.x -= xEdge;
		min.y += yEdge;
		max.y -= yEdge;

		Bounds b = new Bounds();
		b.SetMinMax (min, max);

		return b;
	}

	/// <summary>
	/// A pooled hidden tile is reused when one exists. Otherwise a copy of m_TemplateTile is made,
	/// parented under m_TileRoot (or this transform) and given the map provider. Either way the
	/// tile is placed at its map position, scaled, and shown.
	/// </summary>
	Tile CreateTile(int x, int y, int zoom)
	{
		Tile tile;
		if(m_HiddenTiles.Count() > 0)
		{
			tile = m_HiddenTiles.First();
			m_HiddenTiles.Remove (tile);
		}
		else
		{
			tile = Instantiate(m_TemplateTile) as Tile;
			if(tile)
			{
				tile.transform.parent = m_TileRoot != null ? m_TileRoot.transform : this.transform;

				tile.gameObject.name = tile.tileName;
				tile.mapProvider = m_MapProvider;
			}
		}

		if(tile)
		{
			tile.transform.localPosition = TileToMapPos(x, y, zoom);
			tile.transform.localScale = new Vector3(tileScale, tileScale, 1);
			
			tile.Show (x, y, zoom);
			
			return tile;
		}

		Debug.LogError ("Could not create a tile.");
		return null;
	}
	
	void HideAllActiveTiles()
	{
		foreach(Tile tile in m_Tiles)
		{
			tile.Hide ();
			m_HiddenTiles.Add (tile);
		}

		m_Tiles.Clear ();
	}
	
	/// <summary>
	/// Tiles outside the current range are hidden and added to the pool. The active list is then
	/// rebuilt from tiles whose HasBeenShown is true, and every grid cell that is still uncovered
	/// gets a new tile.
	/// </summary>
	void Flush ()
	{		
		foreach(Tile tile in m_Tiles)
		{
			if(tile.tilePos.x < m_CamMinTile.x
				|| tile.tilePos.x > m_CamMaxTile.x
				|| tile.tilePos.y < m_CamMinTile.y
				|| tile.tilePos.y > m_CamMaxTile.y)
			{
				tile.Hide ();
				m_HiddenTiles.Add (tile);
			}
		}

		m_Tiles = (from tile in m_Tiles where tile.HasBeenShown() select tile).ToList();
		
		IEqualityComparer<Vector3> comparer = new Vector3iComp();
		// This query is lazy, so each Contains below re-reads m_Tiles and sees the tiles added
		// earlier in the loop.
		IEnumerable<Vector3> tilePos = from tile in m_Tiles select tile.tilePos;

		Vector3 newTilePos = new Vector3(m_CamMinTile.x, m_CamMinTile.y, 0);
		// Both ranges are inclusive: x from 3 to 6 with y from 10 to 12 visits 4 × 3 = 12 cells.
		for(float x = m_CamMinTile.x; x <= m_CamMaxTile.x; x++)
		{
			for(float y = m_CamMinTile.y; y <= m_CamMaxTile.y; y++)
			{
				newTilePos.x = x;
				newTilePos.y = y;
				
				if(tilePos.Contains (newTilePos, comparer) == false)
				{
					Tile newTile = CreateTile((int)newTilePos.x, (int)newTilePos.y, m_Zoom);
					m_Tiles.Add (newTile);
				}
			}
		}
	}

	/// <summary>
	/// WaitForLocation receives this as its callback. It re-enables the component and scrolls
	/// without snapping; the Vector2 becomes a map position with z set to 0.
	/// </summary>
	void UpdateGPSLocation(Vector2 location)
	{
		enabled = true;
		ScrollTo (location, false);
	}

	public void ScrollTo(Vector3 mapPosition, bool snap = false)
	{
		Vector3 worldPosition = MapToWorldPos (mapPosition.x, mapPosition.y, zoom);
		
		ScrollToWorld(worldPosition, snap);
	}

	public void ScrollToWorld(Vector3 worldPosition, bool snap = false)
	{
		// The camera is moved first so that RefreshMap reads its new position.
		m_CameraControl.ScrollTo (worldPosition, snap);		
		RefreshMap();
	}

	public void MapChanged(Rect area)
	{
		ReloadAllTiles();
	}

	/// <summary>
	/// Each active tile is re-shown at its own coordinates and zoom, without any change to the tile
	/// set.
	/// </summary>
	void ReloadAllTiles()
	{
		foreach(Tile tile in m_Tiles)
		{
			tile.Show (tile.x, tile.y, tile.zoom);
		}
	}


	/// <summary>
	/// Draws the outline of one tile and a marker at its centre. The half-size offset treats the
	/// tile position as the tile's centre.
	/// </summary>
	void DebugDrawTile(float tileX, float tileY, Color color)
	{
		Vector3 tilePos = TileToMapPos (tileX, tileY, zoom);
		Vector3 half = new Vector3(tileScale/2, tileScale/2, 0);
		
		Vector3 p1 = tilePos - half;
		Vector3 p2 = tilePos + half;
		
		p1 = MapToWorldPos(p1.x, p1.y, zoom);
		p2 = MapToWorldPos(p2.x, p2.y, zoom);
		
		FZDebug.DrawBounds (p1, p2);
		FZDebug.DrawMarker (MapToWorldPos (tilePos.x, tilePos.y, zoom), color, 0.1f);
	}

	/// <summary>
	/// Equality and hashing both use truncated components, so the hash stays consistent: (3.7, 5.2,
	/// 0) equals (3.1, 5.9, 0), and both hash to 3^5^0 = 6.
	/// </summary>
	private class Vector3iComp : IEqualityComparer<Vector3>
	{
		public bool Equals(Vector3 v1, Vector3 v2) {
			return (int)v1.x == (int)v2.x && (int)v1.y == (int)v2.y && (int)v1.z == (int)v2.z; 
		}
		
		public int GetHashCode(Vector3 v) {
			return (int)v.x ^ (int)v.y ^ (int)v.z;
		}
	}

	/// <summary>
	/// AddMapElement and Refresh call UpdateMap so an element can reposition itself against the
	/// layer.
	/// </summary>
	public interface IMapElement
	{
		void UpdateMap(TileLayer layer);
	}

	public delegate void UpdateLocation (Vector2 location);

	/// <summary>
	/// Start runs WaitForLocation as a coroutine, passing UpdateGPSLocation as the function to call
	/// with a location.
	/// </summary>
	public abstract class AbstractLocationProvider : MonoBehaviour
	{
		public abstract Vector2 GetLastLocation ();
		public abstract IEnumerator WaitForLocation(UpdateLocation updateFunction);
	}
}
