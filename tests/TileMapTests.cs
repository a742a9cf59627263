/*
 * Drives the tile map layer and its camera control through scripted frames. BuildCamera makes an
 * orthographic camera with a CameraControl, and BuildLayer adds a TileLayer that shares that
 * camera and control and gets a map provider, a location provider and a template tile. BuildCamera
 * has to run first, because BuildLayer copies m_Camera and m_Control into the layer. Input is
 * faked by writing to Input and UICamera and then advancing Engine.Step. Assertions read the
 * camera transform and the tiles under m_Layer's tile root, which Shown collects.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TileMapTests : EngineTest
{
    Camera m_Camera;
    CameraControl m_Control;
    /// <summary>
    /// Set by BuildLayer and read by Shown and the assertions, so it holds the layer of the current
    /// test only.
    /// </summary>
    TileLayer m_Layer;

    void BuildCamera(float size)
    {
        GameObject cam = Make("camera");
        // The MainCamera tag is how Unity's Camera.main finds this camera.
        cam.tag = "MainCamera";
        cam.transform.position = new Vector3(0, 0, -10);
        m_Camera = cam.AddComponent<Camera>();
        m_Camera.orthographic = true;
        m_Camera.orthographicSize = size;
        m_Control = cam.AddComponent<CameraControl>();
        m_Control.m_Camera = m_Camera;
    }

    // The layer, its provider and its location provider, built inactive and then started.
    T BuildLayer<T>(Tile.AbstractMapProvider provider, TileLayer.AbstractLocationProvider location, float rootScale) where T : Tile
    {
        // The layer object starts inactive, so every field below is assigned before its components
        // wake up when SetActive(true) is called.
        GameObject go = Make("layer", null, false);
        m_Layer = go.AddComponent<TileLayer>();
        m_Layer.m_Camera = m_Camera;
        m_Layer.m_CameraControl = m_Control;
        m_Layer.m_TileRoot = Make("tiles", go);
        m_Layer.m_TileRoot.transform.localScale = Vector3.one * rootScale;
        // The template sits under an inactive parent, so it never runs as a scene tile itself.
        GameObject template = Make("tile", Make("prefabs", null, false));
        T tile = template.AddComponent<T>();
        m_Layer.m_TemplateTile = tile;
        m_Layer.m_MapProvider = provider;
        m_Layer.m_locationProvider = location;
        // The camera control reports to the layer's game object.
        m_Control.m_NotifyObject = go;
        go.SetActive(true);
        return tile;
    }

    /// <summary>
    /// Passing true also collects inactive tiles, and the filter then keeps only those the layer
    /// has actually shown.
    /// </summary>
    Tile[] Shown() { return m_Layer.m_TileRoot.GetComponentsInChildren<Tile>(true).Where(t => t.HasBeenShown()).ToArray(); }

    /// <summary>
    /// The press only counts when currentTouch.pressed is the control's object, as the bounds case
    /// in the camera test shows by setting it to null.
    /// </summary>
    void Press() { UICamera.currentTouch = new UICamera.MouseOrTouch { pressed = m_Control.gameObject }; m_Control.SendMessage("OnPress", true); }

    /// <summary>
    /// Holds Fire1 for the whole drag, with one frame of 0.1 s per x value at a fixed y of 300.
    /// </summary>
    void MoveMouse(params float[] xs)
    {
        Input.SetButton("Fire1", true);
        foreach (float x in xs) { Input.mousePosition = new Vector3(x, 300, 0); Engine.Step(0.1f); }
        Input.SetButton("Fire1", false);
    }

    [Fact]
    public void MapViewShowsTilesAroundTheLocationAndReusesThemOnAPan()
    {
        BuildCamera(5);
        NewStreamingAssets();
        WriteMap("city", 0, 0, 8, 6, "1", "0,0", 1);
        ResourceMapProvider maps = Make("maps").AddComponent<ResourceMapProvider>();
        maps.textureSize = 256;
        maps.m_ResourceLocations = new[] { "city" };
        StaticLocationProvider location = Make("location").AddComponent<StaticLocationProvider>();
        // With a tile root scale of 4/256, the location (1024, −512) is expected to put the camera
        // at 1024 × 4/256 = 16 and −512 × 4/256 = −8.
        location.m_location = new Vector2(1024, -512);
        BuildLayer<Tile>(maps, location, 4f / 256).gameObject.AddComponent<MeshRenderer>();
        m_Layer.m_PreloadMap = true;
        m_Layer.m_TemplateTile.gameObject.AddComponent<MeshFilter>();

        // After one frame the layer is still disabled, and it is expected to enable itself within
        // the next 4 s while the preloaded map comes in.
        Engine.Step(0.1f);
        Assert.False(m_Layer.enabled);
        Steps(40, 0.1f);
        Assert.True(m_Layer.enabled);
        Near(new Vector3(16, -8, 0), m_Camera.transform.position);
        Tile[] shown = Shown();
        // 48 tiles form an 8 × 6 block: x from 0 to 7 and y from −1 to 4.
        Assert.Equal(48, shown.Length);
        Assert.Equal(new[] { 0, 7, -1, 4 }, new[] { shown.Min(t => t.x), shown.Max(t => t.x), shown.Min(t => t.y), shown.Max(t => t.y) });
        Tile tile = shown.First(t => t.x == 3 && t.y == 2);
        Near(maps.TileToMapPos(3, 2, 0), tile.transform.localPosition);
        // Each tile is scaled to the provider's 256 texture size.
        Assert.Equal(new Vector3(256, 256, 1), tile.transform.localScale);
        Assert.Equal(1 + 2 * 8 + 3, tile.renderer.material.mainTexture.width);

        GameObject pin = Make("pin");
        pin.transform.position = new Vector3(16, -8, 0);
        UIMapPin mapPin = pin.AddComponent<UIMapPin>();
        // A zLevel of 1 is expected to come back as a z of −1 after Refresh.
        mapPin.zLevel = 1;
        mapPin.Init(m_Layer);
        m_Layer.AddMapElement(mapPin);

        Press();
        // Mouse deltas of −144, −144 and 0 pixels are expected to carry the camera from x 16 to x
        // 20.
        MoveMouse(800, 656, 512, 512);
        Steps(40, 0.1f);
        Assert.Equal(20, m_Camera.transform.position.x, 3);
        shown = Shown();
        Assert.Equal(new[] { 1, 8 }, new[] { shown.Min(t => t.x), shown.Max(t => t.x) });
        // The child count stays at 48, so panning moves the tile column from 0..7 to 1..8 by
        // reusing tiles rather than adding new ones.
        Assert.Equal(48, m_Layer.m_TileRoot.transform.childCount);

        pin.transform.position = Vector3.zero;
        // Refresh is expected to put the pin back at its map position, which overrides the zero
        // position set just above.
        m_Layer.Refresh();
        Near(new Vector3(16, -8, -1), pin.transform.position);

        // Unloading the map is expected to clear the material on a tile that showed it.
        maps.UnloadMap("city");
        Assert.Null(tile.renderer.material);
    }

    // One frame with fingers down at these x positions, all in the phase given.
    static void Fingers(TouchPhase phase, params float[] xs)
    {
        // Each x value becomes one touch at y 300.
        Input.touches = System.Array.ConvertAll(xs, x => new Touch { phase = phase, position = new Vector2(x, 300) });
        Engine.Step(0.1f);
        // The touches are cleared after the frame, so the following frames see no fingers, which
        // is how lifting is modelled.
        Input.touches = new Touch[0];
    }

    [Fact]
    public void CameraControlDragsFlingsZoomsAndKeepsToItsBounds()
    {
        BuildCamera(5);
        // The first step lets the control initialise before the press.
        Engine.Step(0.1f);
        Press();
        Fingers(TouchPhase.Began, 800);
        Fingers(TouchPhase.Moved, 656);
        // Released after a moving frame, the drag flings on. The fling is expected to settle
        // between 2.5 and 6 and then hold still.
        Steps(30, 0.1f);
        float flung = m_Camera.transform.position.x;
        Assert.InRange(flung, 2.5f, 6f);
        Steps(10, 0.1f);
        Assert.Equal(flung, m_Camera.transform.position.x, 2);

        Fingers(TouchPhase.Began, 800);
        Fingers(TouchPhase.Moved, 656);
        // A stationary frame before the lift removes the fling, so the 144-pixel drag moves the
        // camera exactly 2 units at size 5.
        Fingers(TouchPhase.Stationary, 656);
        Steps(30, 0.1f);
        Assert.Equal(flung + 2, m_Camera.transform.position.x, 2);

        Fingers(TouchPhase.Began, 600, 700);
        // Spreading two fingers from 100 to 200 pixels apart is expected to zoom in, shrinking
        // orthographicSize.
        Fingers(TouchPhase.Moved, 550, 750);
        Steps(20, 0.1f);
        Assert.True(m_Camera.orthographicSize < 5);
        float x = m_Camera.transform.position.x;
        // Lifting one finger of a pinch while the other keeps moving is expected to leave x
        // unchanged, so it does not turn into a drag.
        Input.touches = new[] { new Touch { phase = TouchPhase.Ended, position = new Vector2(550, 300) }, new Touch { phase = TouchPhase.Moved, position = new Vector2(750, 300) } };
        Engine.Step(0.1f);
        Fingers(TouchPhase.Moved, 750);
        Steps(20, 0.1f);
        Assert.Equal(x, m_Camera.transform.position.x, 3);

        m_Control.SendMessage("OnScroll", -10f);
        Steps(30, 0.1f);
        // Large scroll amounts are expected to stop at a size of 10 outward and 2.5 inward.
        Assert.Equal(10, m_Camera.orthographicSize, 3);
        m_Control.SendMessage("OnScroll", 10f);
        Steps(30, 0.1f);
        Assert.Equal(2.5f, m_Camera.orthographicSize, 3);

        m_Control.getBoundsFunc = () => new Bounds(Vector3.zero, new Vector3(2, 2, 40));
        // Passing true jumps straight to (50, 50). Over the next 4 s the camera is then expected
        // to be pulled back to the corner of the 2 × 2 bounds at (1, 1).
        m_Control.ScrollTo(new Vector3(50, 50, -10), true);
        Near(new Vector3(50, 50, -10), m_Camera.transform.position);
        Steps(40, 0.1f);
        Near(new Vector3(1, 1, -10), m_Camera.transform.position);

        m_Control.getBoundsFunc = null;
        UICamera.currentTouch.pressed = null;
        // With pressed null, the following drag is expected to be ignored.
        m_Control.SendMessage("OnPress", true);
        MoveMouse(800, 656, 656);
        Steps(5, 0.1f);
        Near(new Vector3(1, 1, -10), m_Camera.transform.position);
        Press();
        MoveMouse(800, 656, 656);
        Steps(30, 0.1f);
        // At size 2.5 the same 144-pixel drag moves 1 unit instead of 2, so the drag distance
        // scales with orthographicSize.
        Assert.Equal(2, m_Camera.transform.position.x, 2);
    }

    [Fact]
    public void StaticMapEdgesAndNGUITilesFromAGPSLocation()
    {
        BuildCamera(1);
        StaticMapProvider provider = Make("static").AddComponent<StaticMapProvider>();
        // The textures have widths 1 to 6, so each map entry is distinct and Assert.Same can tell
        // them apart.
        provider.map = Enumerable.Range(0, 6).Select(i => new Texture2D(i + 1, 1)).ToArray();
        provider.m_width = 3; provider.m_height = 2;
        provider.x_edgeType = StaticMapProvider.EdgeType.REPEAT;
        provider.y_edgeType = StaticMapProvider.EdgeType.WRAP;
        Texture2D got = null;
        // With a 3 × 2 map, x −1 lands on column 2 and y 3 lands on row 1, which is index 2 + 1 ×
        // 3.
        provider.GetTile(-1, 3, 0, t => got = t);
        Assert.Same(provider.map[2 + 1 * 3], got);
        provider.x_edgeType = StaticMapProvider.EdgeType.NONE;
        got = null;
        // With NONE, x 3 is past the width of 3, so the callback is never given a texture.
        provider.GetTile(3, 0, 0, t => got = t);
        Assert.Null(got);
        provider.x_edgeType = StaticMapProvider.EdgeType.REPEAT;
        provider.y_edgeType = StaticMapProvider.EdgeType.NONE;

        BuildLayer<NGUITile>(provider, Make("gps").AddComponent<GPSLocationProvider>(), 1).gameObject.AddComponent<UITexture>();
        Steps(5, 0.1f);
        Assert.False(m_Layer.enabled);
        // The GPS location provider has asked the location service to start, and the layer waits
        // until the status is Running.
        Assert.Equal(LocationServiceStatus.Initializing, Input.location.status);
        Input.location.status = LocationServiceStatus.Running;
        Input.location.lastData = new LocationInfo { latitude = 1, longitude = 2 };
        Steps(10, 0.1f);
        Assert.True(m_Layer.enabled);
        // The camera is expected at (longitude, latitude), which is (2, 1).
        Assert.InRange(Vector2.Distance(new Vector2(2, 1), m_Camera.transform.position), 0, 0.01f);
        // Under REPEAT, x 4 maps to column 1, and y 0 is row 0, which gives map index 1.
        Assert.Same(provider.map[1], Shown().First(t => t.x == 4 && t.y == 0).GetComponent<UITexture>().mainTexture);

        int count = m_Layer.m_TileRoot.transform.childCount;
        m_Camera.orthographicSize = 0.2f;
        m_Layer.ScrollToWorld(new Vector3(-30, 0, 0), true);
        Steps(3, 0.1f);
        Assert.Equal(-30, m_Camera.transform.position.x);
        // Because y now uses NONE, tiles below row 0 get no texture.
        Assert.All(Shown().Where(t => t.y < 0), t => Assert.Null(t.GetComponent<UITexture>().mainTexture));
        // Far-off tiles are recycled: the child count is unchanged and some NGUITiles are left
        // inactive.
        Assert.Equal(count, m_Layer.m_TileRoot.transform.childCount);
        Assert.True(Shown().All(t => t.x < -25));
        Assert.Contains(m_Layer.m_TileRoot.GetComponentsInChildren<NGUITile>(true), t => !t.gameObject.activeSelf);
    }
}
