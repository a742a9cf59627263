/*
 * Serves textures from a fixed array laid out row by row, m_width tiles per row, and calls the
 * callback synchronously. Map and tile coordinates are the same, the bounds are empty and tiles
 * are 128 pixels.
 */
using UnityEngine;
// This map provider supports some simple edge types.
public class StaticMapProvider : Tile.AbstractMapProvider
{
	public UnityEngine.Texture2D[] map;
	
	public int m_width = 10;
	public int m_height = 10;
	
	public enum EdgeType
	{
		NONE = 0,
		REPEAT,
		WRAP
	};
	public EdgeType x_edgeType;
	public EdgeType y_edgeType;
	
	public override void GetTile (int x, int y, int z, Tile.UpdateTexture updateFunction)
	{
		// REPEAT and WRAP both wrap the index: with m_width 10, x = -1 gives ((-1 % 10) + 10) % 10
		// = 9. Out-of-range cells get no callback.
		if(x_edgeType == EdgeType.REPEAT || x_edgeType == EdgeType.WRAP)
			x = ((x % m_width) + m_width) % m_width;
		
		if(y_edgeType == EdgeType.REPEAT || y_edgeType == EdgeType.WRAP)
			y = ((y % m_height) + m_height) % m_height;
		
		if(x < 0 || y < 0 || x >= m_width || y >= m_height || x + y * m_width >= map.Length)
			return;
		
		updateFunction(map[x + y * m_width]);
	}
	
	public override Vector3 MapToTilePos (float lon, float lat, int zoom)
	{
		Vector3 result = Vector3.zero;
		result.x = lon;
		result.y = lat;
		return result;
	}
	public override Vector3 TileToMapPos (float tile_x, float tile_y, int zoom)
	{
		Vector3 result = Vector3.zero;
		result.x = tile_x;
		result.y = tile_y;
		return result;
	}
	
	public override Rect GetTileBounds ()
	{
		return new Rect(0,0,0,0);
	}
	
	public override int GetTileSize ()
	{
		return 128;
	}
}
