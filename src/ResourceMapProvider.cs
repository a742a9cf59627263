/*
 * Reads map descriptions from StreamingAssets and serves their tile textures to Tile objects.
 * LoadMapData runs LoadAllMaps, which loads each entry of m_ResourceLocations in turn through
 * LoadMap, ReadMap and LoadDataFile, then gathers every map's points with BuildPointsList. Each
 * data file gives a tile offset, a size in tiles, section counts and point positions. ReadMap
 * turns these into a Map with pixel bounds and one SplinePath per section, and LoadTextureNames
 * records which image file covers each tile. GetTile later finds the map whose bounds hold a tile
 * and loads that file asynchronously.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;

public class ResourceMapProvider : Tile.AbstractMapProvider
{
	/// <summary>
	/// One loaded map: home and size are in tiles and bounds in pixels. sectionCounts splits points
	/// into consecutive runs, with one SplinePath for each run.
	/// </summary>
	public class Map
	{
		public string name;
		public Vector2[] points;
		public Vector2 home;
		public Vector2 size;
		public int width;
		public int height;
		public Dictionary<Vector2,Texture2D> mapTextures;
		public Dictionary<Vector2,string> mapTextureNames;
		public Rect bounds;
		public bool hidden;
		public List<int> sectionCounts;
		public List<SplinePath> paths;
		public int totalPreviousSections;
		
		/// <summary>
		/// Sums the counts of all earlier sections; with counts [3,4,2], section 2 starts at 3+4 =
		/// 7.
		/// </summary>
		public int SectionStartIndex(int section)
		{
			int index = 0;
			for(int s = 1; s <= section; ++s)
				index += sectionCounts[s-1];
			return index;
		}
		
		/// <summary>
		/// Last point index of a section, inclusive: with counts [3,4,2], section 2 ends at 7+2-1 =
		/// 8.
		/// </summary>
		public int SectionEndIndex(int section)
		{
			return SectionStartIndex(section) + sectionCounts[section] - 1;
		}
		
		/// <summary>
		/// Returns the first section whose start index lies beyond the point, or -1 if there is
		/// none; with counts [3,4,2], point 5 gives 2 and point 8 gives -1.
		/// </summary>
		public int SectionAtPoint(int point)
		{
			for(int section = 0; section < paths.Count; ++section)
				if(SectionStartIndex(section) > point)
					return section;
			return -1;
		}
	}
	
	public List<Map> maps = new List<Map>();
	
	/// <summary>
	/// Folder names under StreamingAssets/Maps; LoadAllMaps loads them in this order, and the int
	/// overloads index into this array.
	/// </summary>
	public string[] m_ResourceLocations;
	
	public float m_XClamp;
	public float m_YClamp;
	
	/// <summary>
	/// Stays null until BuildPointsList runs, so GetPointPosition and pointPositions need the maps
	/// loaded first.
	/// </summary>
	private List<Vector2> m_PointPositions;
	public List<Vector2> pointPositions {
		get { return m_PointPositions; }
	}
	
	public delegate Vector3 MapToWorldFunc(float x, float y, int zoom);
	public MapToWorldFunc mapToWorldFunc;
	
	public delegate Vector3 WorldToMapFunc(Vector3 worldPos);
	public WorldToMapFunc worldToMapFunc;

	/// <summary>
	/// Text of the last data file read. LoadDataFile resets it to null so that ReadMap, reading it
	/// right afterwards, sees a failed read as null.
	/// </summary>
	string m_DataFile = null;
	
	public int textureSize;
	
	private string DataFilePath(string resource)
	{
		string filePath = Application.streamingAssetsPath;
		filePath += "/Maps/";
		filePath += resource;
		filePath += "/data.txt";
		return filePath;
	}
	
	/// <summary>
	/// Polls the request once per frame until it is done; on error m_DataFile stays null.
	/// </summary>
	IEnumerator LoadDataFile(string resource)
	{	
		m_DataFile = null;
		
		string url = "file://" + DataFilePath(resource);
		WWW www = new WWW(url);
		
		while(!www.isDone) yield return null;
		
		if (www.error == null)
		{
			m_DataFile = www.text;
		}
	}
	
	Vector2[] LoadPoints(string[] lines)
	{
		List<Vector2> points = new List<Vector2>();
		
		int index = 5;
		for (int i = index; i < lines.Length; i++)
		{
			if(lines[i] != string.Empty)
			{
				string[] pos = lines[i].Split(',');
				
				float x = 0;
				float y = 0;
				
				// Numbers use a dot for decimals whatever the device's locale.
				if(pos.Length > 1 && float.TryParse(pos[0], NumberStyles.Float, CultureInfo.InvariantCulture, out x)
					&& float.TryParse(pos[1], NumberStyles.Float, CultureInfo.InvariantCulture, out y))
					points.Add( new Vector2(x, y) );
			}
		}
		return points.ToArray();
	}
	
	Vector2 LoadTileOffset(string[] lines)
	{
		int x = int.Parse(lines[0]);
		int y = int.Parse(lines[1]);
		return new Vector2(x, y);
	}
	
	Vector2 LoadTileSize(string[] lines)
	{
		int width = int.Parse(lines[2]);
		int height = int.Parse(lines[3]);
		return new Vector2(width, height);
	}
	
	List<int> LoadSections(string[] lines)
	{
		List<int> sections = new List<int>();
		
		string sectionCounts = lines[4];
		string[] counts = sectionCounts.Split(',');
		
		foreach(string countString in counts)
		{
			int count = 0;
			if(int.TryParse(countString, out count))
				sections.Add(count);
		}
		
		return sections;
	}
	
	/// <summary>
	/// Tiles are keyed by file name order, filled row by row from home to home plus the map's size.
	/// </summary>
	public IEnumerator LoadTextures(string resource, bool hidden, Map map)
	{
		
		map.mapTextures = new Dictionary<Vector2, Texture2D>();
		
		string path = Application.streamingAssetsPath;
		path += "/Maps/";
		path += resource;
		path += "/Tiles";
		path += hidden ? "Hidden/" : "/";
		
		string[] textureFiles = System.IO.Directory.GetFiles(path);
		// Ordinal order decides which file covers which tile, so "t10.png" sorts before "t2.png".
		System.Array.Sort(textureFiles, System.StringComparer.Ordinal);
		
		int x = Mathf.FloorToInt(map.home.x);
		int y = Mathf.FloorToInt(map.home.y);
		foreach(string file in textureFiles)
		{
			if(file.Contains(".meta"))
				continue;
			
			WWW www = new WWW("file://" + file);
			
			while(!www.isDone) yield return null;
			
			// The position advances only after a successful load, filling each row from home; with
			// home (3,5) and width 2, files go to (3,5), (4,5), (3,6) and so on.
			if (www.error == null)
			{
				map.mapTextures.Add(new Vector2(x, y), www.texture);
				
				++x;
				if(x >= map.home.x + map.width)
				{
					x = Mathf.FloorToInt(map.home.x);
					++y;
				}
				if(y >= map.home.y + map.height)
					break;
			}
		}
	}
	
	/// <summary>
	/// Walks the same ordered files as LoadTextures but stores only paths, so that GetTile can load
	/// each tile on demand; map.hidden picks the TilesHidden folder.
	/// </summary>
	public void LoadTextureNames(Map map)
	{
		map.mapTextureNames = new Dictionary<Vector2, string>();
		
		string path = Application.streamingAssetsPath;
		path += "/Maps/";
		path += map.name;
		path += "/Tiles";
		path += map.hidden ? "Hidden/" : "/";
		
		string[] textureFiles = System.IO.Directory.GetFiles(path);
		System.Array.Sort(textureFiles, System.StringComparer.Ordinal);
		
		int x = Mathf.FloorToInt(map.home.x);
		int y = Mathf.FloorToInt(map.home.y);
		foreach(string file in textureFiles)
		{
			if(file.Contains(".meta"))
				continue;
			
			map.mapTextureNames.Add(new Vector2(x, y), file);
			
			++x;
			if(x >= map.home.x + map.width)
			{
				x = Mathf.FloorToInt(map.home.x);
				++y;
			}
			if(y >= map.home.y + map.height)
				break;
		}
	}
	
	public IEnumerator LoadMap(int mapIndex, bool hidden)
	{
		yield return StartCoroutine( LoadMap(m_ResourceLocations[mapIndex], hidden) );
	}
	
	/// <summary>
	/// Reuses an already loaded map and only switches it from hidden to visible; a new map is read
	/// from its data file. Names are rebuilt only when either of these happened, so reloading a
	/// visible map or asking to hide one changes nothing.
	/// </summary>
	public IEnumerator LoadMap(string resource, bool hidden)
	{
		Map map = new Map();
		bool dirty = false;
		
		// Is this map already loaded?
		if(IsMapLoaded(resource))
		{
			map = GetMap(resource);
			
			// If it's visible now and hidden before
			if(!hidden && map.hidden)
			{
				map.hidden = false;
				dirty = true;
			}
		}
		
		// This is first time loading
		else
		{	
			// Read the data file and store the map data
			yield return StartCoroutine( ReadMap(resource, delegate(Map value) { map = value; }) );
	
			// Stops when ReadMap found no data file
			if(map.name == null)
				yield break;
			map.hidden = hidden;
			dirty = true;
		}
		
		// Store names to save memory when moving the map around
		if(dirty)
		{
			// Runs after map.hidden is updated, so a map just made visible takes its names from
			// the visible Tiles folder.
			LoadTextureNames(map);
			
			// Update the main map so it knows what points there are
			MapChanged( map.bounds );
		}
	}
	
	/// <summary>
	/// Calls result only when the data file was read; otherwise LoadMap keeps its empty Map, whose
	/// name is null.
	/// </summary>
	IEnumerator ReadMap(string mapName, System.Action<Map> result)
	{	
		// Read the data file
		yield return StartCoroutine( LoadDataFile(mapName) );

		// Extract the points
		if(m_DataFile != null)
		{
			// Each line is a point
			string[] lines = m_DataFile.Split('\n');
			
			Map map = new Map();
			
			map.name = mapName;
			
			// Find the width and height
			map.home = LoadTileOffset(lines);
			// Bounds follow in pixels: with textureSize 256, home (2,3) and size (4,2) give a rect
			// that starts at (512,768) and spans 1024 by 512.
			map.size = LoadTileSize(lines);
			
			map.width = Mathf.FloorToInt(map.size.x);
			map.height = Mathf.FloorToInt(map.size.y);

			// Remaining lines are x and y, add to the points list
			map.points = LoadPoints(lines);

			// The number of points per section
			map.sectionCounts = LoadSections(lines);
			
			// Find bounds of map
			map.bounds = new Rect(map.home.x * textureSize,
				map.home.y * textureSize,
				map.size.x * textureSize,
				map.size.y * textureSize);
			
			// Create route splines
			BuildPaths(map);
			
			
			// Check if this is a section of a larger map
			if(maps.Count > 0)
			{
				Map prevMap = maps.Last();
				// Sections are numbered across maps in load order: if the previous map had 0
				// earlier sections and 3 of its own, this map gets 3.
				map.totalPreviousSections = prevMap.totalPreviousSections + prevMap.sectionCounts.Count();
			}
			
			// Add map to list
			maps.Add(map);

			result(map);
		}
		else
		{
			Debug.LogError("No datafile provided");
		}
	}
	
	public Map GetMap(string mapName)
	{
		return maps.FirstOrDefault( m => m.name == mapName );
	}
	
	// Write the map's configuration into the given file
	void SaveMap(Map map, System.IO.StreamWriter file)
	{
		// Writes the layout that ReadMap reads: home x, home y, size in tiles, the section counts,
		// then one point per line.
		file.WriteLine(map.home.x);
		file.WriteLine(map.home.y);
		file.WriteLine(map.bounds.width / textureSize);
		file.WriteLine(map.bounds.height / textureSize);
		
		string sections = string.Empty;
		for(int s = 0; s < map.sectionCounts.Count; ++s)
		{
			sections += map.sectionCounts[s];
			if(s < map.sectionCounts.Count - 1)
				sections += ",";
		}
		file.WriteLine(sections);
		
		// Save waypoints in data file
		foreach(SplinePath path in map.paths)
		{
			foreach(Vector3 point in path.m_ControlPoints)
			{
				// Control points hold the data file's pixel positions, written as they were read.
				file.WriteLine(point.x.ToString(CultureInfo.InvariantCulture) + "," + point.y.ToString(CultureInfo.InvariantCulture));
			}
		}
	}
	
	// Create splines for waypointz
	void BuildPaths(Map map)
	{
		// Points are consumed in order, one run per section count: counts [3,4] give paths made of
		// points 0 to 2 and 3 to 6.
		map.paths = new List<SplinePath>();
		
		if(map.points == null)
			return;
		
		int index = 0;
		foreach(int count in map.sectionCounts)
		{
			SplinePath path = new SplinePath();
			
			for(int end = index + count; index < end; ++index)
			{
				path.m_ControlPoints.Add(map.points[index]);
			}

			map.paths.Add(path);
		}
	}
	
	/// <summary>
	/// When several maps share the name, the last one is removed. With none, a fresh Map is removed
	/// from nothing and MapChanged receives its zero Rect.
	/// </summary>
	public void UnloadMap(string resource)
	{
		Map unusedMap = new Map();
		foreach(Map map in maps)
			if(map.name == resource)
				unusedMap = map;
		
		maps.Remove(unusedMap);
		
		// Only textures loaded through LoadTextures are released; LoadMap keeps just file names.
		if(unusedMap.mapTextures != null)
			foreach(Texture2D texture in unusedMap.mapTextures.Values)
				Resources.UnloadAsset(texture);
		
		MapChanged(unusedMap.bounds);
	}
	
	public bool IsMapLoaded(int mapIndex)
	{
		return IsMapLoaded(m_ResourceLocations[mapIndex]);
	}
	
	public bool IsMapLoaded(string resource)
	{
		foreach(Map map in maps)
			if(map.name == resource)
				return true;
		
		return false;
	}
	
	/// <summary>
	/// Loads every map as a coroutine and builds the point list once they are all loaded.
	/// </summary>
	public override void LoadMapData ()
	{
		StartCoroutine(LoadAllMaps());
	}
	
	/// <summary>
	/// Each map finishes before the next starts, which keeps the maps list in m_ResourceLocations
	/// order.
	/// </summary>
	IEnumerator LoadAllMaps()
	{
		foreach(string resource in m_ResourceLocations)
		{
			yield return StartCoroutine( LoadMap(resource, false) );
		}
		
		BuildPointsList();
	}
	
	/// <summary>
	/// The callback runs only when the file loads without error; the request is disposed either
	/// way.
	/// </summary>
	IEnumerator LoadTexture(string file, Tile.UpdateTexture updateFunction)
	{	
		WWW www = new WWW("file://" + file);

		while (!www.isDone)
			yield return null;
		
		if (www.error == null)
		{
			updateFunction(www.texture);
		}
		www.Dispose();
	}
	
	/// <summary>
	/// Each tile becomes its top-left pixel: with textureSize 256, tile (3,1) tests pixel (768,256)
	/// against the maps' bounds.
	/// </summary>
	public override void GetTile (int x, int y, int z, Tile.UpdateTexture updateFunction)
	{
		// Find the map this belongs to
		Vector2 mapPos = new Vector2(x * textureSize, y * textureSize);
		Vector2 tilePos = new Vector2(x, y);
		
		// Search through all the maps
		foreach(Map map in maps)
		{
			// Only the first map holding the position is searched; if it has no file for the tile,
			// the callback is never called.
			if(map.bounds.Contains(mapPos))
			{
				// Get the path of the texture
				string tilePath;
				if(map.mapTextureNames.TryGetValue(tilePos, out tilePath))
					StartCoroutine( LoadTexture(tilePath, updateFunction) );
				return;
			}
		}
	}
	
	/// <summary>
	/// Converts pixels to tile indices with y flipped: with textureSize 256, (600,-300) gives tile
	/// (2,1).
	/// </summary>
	public override Vector3 MapToTilePos (float lon, float lat, int zoom)
	{
		Vector3 result = Vector3.zero;
		
		result.x = Mathf.Floor(lon / textureSize);
		result.y = Mathf.Floor(-lat / textureSize);
		
		return result;
	}
	
	/// <summary>
	/// Returns the pixel centre of a tile with y negated: with textureSize 256, tile (2,1) gives
	/// (640,-384).
	/// </summary>
	public override Vector3 TileToMapPos (float tile_x, float tile_y, int zoom)
	{
		Vector3 result = Vector3.zero;
		
		result.x = (tile_x + 0.5f) * textureSize;
		result.y = -1.0f * (tile_y + 0.5f) * textureSize;
		
		return result;
	}
	
	public override bool IsOnMap(Vector3 original)
	{
		Vector3 map_pos = original * textureSize;
		bool retVal = false;
		foreach (Map map in maps)
		{
			if(map.bounds.Contains(map_pos))
				retVal = true;
		}
		
		return retVal;
	}
	
	/// <summary>
	/// Takes pixel coordinates, unlike IsOnMap, and returns the index of the first map containing
	/// them, or -1.
	/// </summary>
	public int GetMapForPosition(Vector3 mapPos)
	{
		for (int i = 0; i < maps.Count; i++)
		{
			if (maps[i].bounds.Contains(mapPos))
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// A position already on a map is returned unchanged. Otherwise the nearest point on any map's
	/// border is returned, in tile units.
	/// </summary>
	public override Vector3 Clamp (Vector3 original)
	{
		
		Vector3 map_pos = original * textureSize;
		bool needs_clamping = !IsOnMap(original);
		if (!needs_clamping)
		{
			return original;
		}
		Vector3 closestPos = new Vector3(0,0,0);
		float closestDistance = float.MaxValue;
		foreach (Map map in maps)
		{
			int closest = 1;
			float distance = float.MaxValue;
			
			Vector3[] corners = {
				new Vector2(map.bounds.x, map.bounds.y),
				new Vector2(map.bounds.x + map.bounds.width, map.bounds.y),
				new Vector2(map.bounds.x + map.bounds.width, map.bounds.y + map.bounds.height),
				new Vector2(map.bounds.x, map.bounds.y + map.bounds.height),
				new Vector2(map.bounds.x, map.bounds.y)
				};
			
			for (int i = 1; i < corners.Length; ++i)
			{
				Vector3 left = corners[i-1];
				Vector3 right = corners[i];
				// The edge whose nearest point is closest is picked, then the point is projected
				// onto it and clamped to the edge's ends.
				float tempLength = ZenbeRen.DistanceToLineSegment(map_pos, left, right);
				
				if (tempLength < distance)
				{
					distance = tempLength;
					closest = i;
				}
				
			}
			
			Vector3 point = ZenbeRen.ClosestPointOnLineSegment(map_pos, corners[closest - 1], corners[closest]);
			
			if(distance < closestDistance)
			{
				closestPos = point;
				closestDistance = distance;
			}
		}
		return closestPos / textureSize;
	}
	
	/// <summary>
	/// Concatenates the points of all maps in list order, so a global index counts through the
	/// earlier maps' points first.
	/// </summary>
	public void BuildPointsList()
	{
		m_PointPositions = new List<Vector2>();
		foreach (Map map in maps)
		{
			foreach(Vector2 point in map.points)
				m_PointPositions.Add(point);
		}
	}
	
	public Dictionary<string, Vector2[]> GetAllPoints()
	{
		Dictionary<string, Vector2[]> allPoints = new Dictionary<string, Vector2[]>();
		foreach (Map map in maps)
		{
			allPoints.Add(map.name, map.points);
		}
		return allPoints;
	}
	
	/// <summary>
	/// An index past the end gives Vector3.zero; a negative index throws.
	/// </summary>
	public Vector3 GetPointPosition(int index)
	{
		if (index >= m_PointPositions.Count)
		{
			return Vector3.zero;
		}
		return m_PointPositions[index];
	}
	
	// Total bounds of every map
	public override Rect GetTileBounds ()
	{
		// With no maps, the minimums stay at float.MaxValue and the maximums at float.MinValue, so
		// the returned Rect is inverted.
		float xmin = float.MaxValue,
			  ymin = float.MaxValue,
			  xmax = float.MinValue,
			  ymax = float.MinValue;
		
		foreach(Map map in maps)
		{
			xmin = System.Math.Min( map.bounds.xMin / textureSize, xmin );
			xmax = System.Math.Max( map.bounds.xMax / textureSize, xmax );
			
			ymin = System.Math.Min( map.bounds.yMin / textureSize, ymin );
			ymax = System.Math.Max( map.bounds.yMax / textureSize, ymax );
		}
		
		return new Rect(xmin, ymin, xmax - xmin, ymax - ymin);
	}
	
	/// <summary>
	/// Negates y, matching the negative y that TileToMapPos produces, then returns the name of the
	/// first map whose bounds contain the point, or null.
	/// </summary>
	public string GetPointMap(Vector2 point)
	{
		point.y *= -1;
		
		foreach(Map map in maps)
		{
			if(map.bounds.Contains(point))
				return map.name;
		}
		
		return null;
	}
	
	public override int GetTileSize ()
	{
		return textureSize;
	}
}
