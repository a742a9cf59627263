/*
 * Loads two maps from the streaming assets folder, plus a name with no folder, and checks tile
 * lookup, point lists, bounds and coordinate changes. BuildMaps writes north and south with
 * distinct tile widths and hands three locations to a ResourceMapProvider whose tiles are 256
 * units. onMapChanged records each changed bounds in m_Changes. TileWidth asks for a tile and
 * steps once, so the callback has run before it reads the width.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ResourceMapTests : EngineTest
{
    ResourceMapProvider m_Provider;
    List<Rect> m_Changes = new List<Rect>();

    void BuildMaps()
    {
        NewStreamingAssets();
        // North's point text holds a blank line, a CR-only line and a one-value line; these are
        // expected to be skipped, which leaves three points in two sections of 2 and 1.
        WriteMap("north", 0, 0, 2, 2, "2,1", "10,-10\n\r\n20,-20\n40\n30,-30\n", 1);
        // The 700.5 must parse with a dot even though the test culture writes decimals with a
        // comma.
        WriteMap("south", 2, 1, 2, 2, "2", "600,-300\n700.5,-400", 11);
        m_Provider = Make("maps").AddComponent<ResourceMapProvider>();
        m_Provider.textureSize = 256;
        m_Provider.m_ResourceLocations = new[] { "north", "missing", "south" };
        m_Provider.onMapChanged += m_Changes.Add;
    }

    int TileWidth(int x, int y)
    {
        int width = 0;
        // For a tile that no map covers the callback does not set the width, so it stays 0.
        m_Provider.GetTile(x, y, 0, texture => width = texture.width);
        Engine.Step(0.1f);
        return width;
    }

    [Fact]
    public void LoadedMapsServeTheirTilesAndPoints()
    {
        BuildMaps();
        m_Provider.LoadMapData();
        Steps(10, 0.1f);

        Assert.Contains("No datafile provided", m_Log);
        Assert.Equal(2, m_Provider.maps.Count);
        ResourceMapProvider.Map south = m_Provider.GetMap("south");
        // South's home (2, 1) times 256 gives (512, 256), and 2 by 2 tiles give 512 by 512.
        Assert.Equal(new Rect(512, 256, 512, 512), south.bounds);
        Assert.Equal(2, south.totalPreviousSections);
        Assert.Equal(new[] { m_Provider.maps[0].bounds, south.bounds }, m_Changes);
        // Tiles are numbered x first within each map, and the .meta file does not shift them. For
        // example, north's tile (1, 0) is its second file, width 1 + 1.
        Assert.Equal(new[] { 1, 2, 3, 4 }, new[] { TileWidth(0, 0), TileWidth(1, 0), TileWidth(0, 1), TileWidth(1, 1) });
        Assert.Equal(new[] { 11, 12, 13, 14 }, new[] { TileWidth(2, 1), TileWidth(3, 1), TileWidth(2, 2), TileWidth(3, 2) });
        Assert.Equal(0, TileWidth(5, 5));

        Assert.Equal(5, m_Provider.pointPositions.Count);
        // Point indexes run across the maps in load order: north has indexes 0 to 2 and south 3
        // and 4, so index 5 gives zero.
        Assert.Equal(new Vector3(700.5f, -400, 0), m_Provider.GetPointPosition(4));
        Assert.Equal(Vector3.zero, m_Provider.GetPointPosition(5));
        Assert.Equal(new[] { "north", "south" }, m_Provider.GetAllPoints().Keys);
        // North covers tiles x 0 to 2 and y 0 to 2, and south x 2 to 4 and y 1 to 3; their union
        // is 4 by 3.
        Assert.Equal(new Rect(0, 0, 4, 3), m_Provider.GetTileBounds());
        Assert.Equal(2, m_Provider.maps[0].paths.Count);
        // The second section starts at north's third point, (30, -30).
        Assert.Equal(new Vector3(30, -30, 0), m_Provider.maps[0].paths[1].m_ControlPoints[0]);
    }

    [Fact]
    public void PositionsClampToTheNearestMapEdge()
    {
        BuildMaps();
        m_Provider.LoadMapData();
        Steps(10, 0.1f);

        Assert.True(m_Provider.IsOnMap(new Vector3(0.5f, 0.5f, 0)));
        // (2.5, 0.5) lies inside the tile bounds but under neither map.
        Assert.False(m_Provider.IsOnMap(new Vector3(2.5f, 0.5f, 0)));
        Assert.Equal(new Vector3(0.5f, 0.5f, 0), m_Provider.Clamp(new Vector3(0.5f, 0.5f, 0)));
        Assert.Equal(new Vector3(0, 0.5f, 0), m_Provider.Clamp(new Vector3(-1, 0.5f, 0)));
        Assert.Equal(new Vector3(4, 3, 0), m_Provider.Clamp(new Vector3(5, 5, 0)));
        Assert.Equal(1, m_Provider.GetMapForPosition(new Vector3(600, 300, 0)));
        Assert.Equal(-1, m_Provider.GetMapForPosition(new Vector3(-1, 0, 0)));
        Assert.Equal("north", m_Provider.GetPointMap(new Vector2(100, -100)));
        Assert.Null(m_Provider.GetPointMap(new Vector2(100, 100)));
        // 300 / 256 rounds down to tile 1, and y changes sign. The other way, tile 1 gives (1 +
        // 0.5) × 256 = 384.
        Assert.Equal(new Vector3(1, 1, 0), m_Provider.MapToTilePos(300, -300, 0));
        Assert.Equal(new Vector3(384, -384, 0), m_Provider.TileToMapPos(1, 1, 0));
    }

    [Fact]
    public void SectionsCountTheirPoints()
    {
        BuildMaps();
        m_Provider.LoadMapData();
        Steps(10, 0.1f);
        ResourceMapProvider.Map north = m_Provider.maps[0];
        Assert.Equal(2, north.SectionStartIndex(1));
        Assert.Equal(1, north.SectionEndIndex(0));
        Assert.Equal(2, north.SectionEndIndex(1));
        Assert.Equal(1, north.SectionAtPoint(0));
        Assert.Equal(-1, north.SectionAtPoint(2));

        // Unloading south fires onMapChanged with south's bounds, and the points stay until the
        // list is rebuilt from north alone.
        m_Provider.UnloadMap("south");
        Assert.Single(m_Provider.maps);
        Assert.Equal(new Rect(512, 256, 512, 512), m_Changes[2]);
        m_Provider.BuildPointsList();
        Assert.Equal(3, m_Provider.pointPositions.Count);
    }

    [Fact]
    public void HiddenMapsReadTheirHiddenTilesUntilShown()
    {
        BuildMaps();
        // The rewrite uses the hidden tiles folder with widths from 21, so the width shows which
        // folder a load read.
        WriteMap("north", 0, 0, 2, 2, "2,1", "10,-10\n20,-20\n30,-30\n", 21, "TilesHidden");
        m_Provider.StartCoroutine(m_Provider.LoadMap(0, true));
        Steps(3, 0.1f);
        Assert.True(m_Provider.IsMapLoaded(0));
        Assert.Equal(21, TileWidth(0, 0));
        // Loading north again as not hidden goes back to the plain tiles, width 1.
        m_Provider.StartCoroutine(m_Provider.LoadMap("north", false));
        Assert.Equal(1, TileWidth(0, 0));
    }
}
