/*
 * Run the CloudMade map provider against a local CloudMadeServer built over a fresh temporary
 * folder, with the provider's URL templates pointed at that server. MakeProvider sets
 * persistentDataPath, the key, the theme and the templates on an inactive object before activating
 * it. StepUntil steps frames with short sleeps so that downloads can finish between them. The
 * tests cover the tile placeholder, download and disk cache, a retry after a failed tile, route
 * points, the one provider instance that stays, and the clearing of cached tiles when the theme
 * changes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using CloudMade;
using UnityEngine;
using Xunit;

public class CloudMadeTests : EngineTest
{
    /// <summary>
    /// A new folder for each test instance, so files written by one test are never read by another.
    /// </summary>
    string m_Tiles = Path.Combine(Path.GetTempPath(), "tiles-" + Guid.NewGuid().ToString("N"));

    CloudMadeMapProvider MakeProvider(string url, string theme = "999")
    {
        // The tile cache lies inside the test's own folder, under "cache".
        Application.persistentDataPath = Path.Combine(m_Tiles, "cache");
        GameObject go = Make("cloudmade", null, false);
        CloudMadeMapProvider provider = go.AddComponent<CloudMadeMapProvider>();
        provider.m_CloudMadeAPIKey = "KEY";
        provider.m_ThemeID = theme;
        // For GetTile(4, 2, 3) on server "a", this becomes ".../a/KEY/999/64/3/4/2.png", the file
        // the first test writes, so the arguments read as x, y and zoom.
        provider.m_TileURL = url + "/{server}/{api_key}/{theme_id}/64/{zoom}/{x}/{y}.png";
        provider.m_RouteURL = url + "/{api_key}/api/0.3/{start_lon},{start_lat},{end_lon},{end_lat}/{trans_mode}/shortest.js";
        go.SetActive(true);
        return provider;
    }

    static void StepUntil(Func<bool> done)
    {
        // At most 500 frames of 0.02 seconds, with 5 ms sleeps between them; if done never holds,
        // the loop simply ends and the assertion after it fails.
        for (int i = 0; i < 500 && !done(); ++i) { Engine.Step(0.02f); Thread.Sleep(5); }
    }

    [Fact]
    public void TilesAreFetchedShownCachedAndReadFromTheCache()
    {
        Directory.CreateDirectory(Path.Combine(m_Tiles, "a/KEY/999/64/3/4"));
        File.WriteAllBytes(Path.Combine(m_Tiles, "a/KEY/999/64/3/4/2.png"), Png(33, 33));
        Texture2D shown = null;
        CloudMadeMapProvider provider;
        using (CloudMadeServer server = new CloudMadeServer(m_Tiles))
        {
            provider = MakeProvider(server.Url);
            provider.GetTile(4, 2, 3, t => shown = t);
            // The callback runs during GetTile with a 64-pixel texture, the size in the URL,
            // before any download.
            Assert.Equal(64, shown.width);
            StepUntil(() => shown.width == 33);
            Assert.Equal(33, shown.width);
            // The downloaded bytes are stored under the name zoom-x-y, here "3-4-2.png".
            Assert.Equal(Png(33, 33), File.ReadAllBytes(Application.persistentDataPath + "/3-4-2.png"));

            // No file exists for x -5, y 1, so the server answers 404 and the failure is logged;
            // this tile's request goes to server "c".
            provider.GetTile(-5, 1, 3, t => { });
            StepUntil(() => m_Log.Exists(l => l.StartsWith("Texture failed to load: 404")));
            Assert.Single(server.Requests.FindAll(p => p.EndsWith("/c/KEY/999/64/3/-5/1.png")));
            // 21 steps of half a second, 10.5 seconds in all, pass before the provider fetches the
            // failed tile again; the three requests are the first tile, the failure and its retry.
            Steps(21, 0.5f);
            StepUntil(() => server.Requests.Count == 3);
            Assert.Equal(2, server.Requests.FindAll(p => p.EndsWith("/3/-5/1.png")).Count);
        }
        Texture2D cached = null;
        // With the server gone, the tile comes from the disk cache at its downloaded width of 33.
        provider.GetTile(4, 2, 3, t => cached = t);
        Assert.Equal(33, cached.width);
    }

    [Fact]
    public void RoutesArriveAsLongitudeAndLatitudePoints()
    {
        List<Vector2> route = null;
        Action<List<Vector2>> heard = points => route = points;
        CloudMadeMapProvider.onRouteRecieved += heard;
        using (CloudMadeServer server = new CloudMadeServer(m_Tiles))
        {
            MakeProvider(server.Url);
            // Start and end are passed as (longitude, latitude).
            CloudMadeMapProvider.GetRoute(new Vector2(-0.1278f, 51.5074f), new Vector2(2.3522f, 48.8566f));
            StepUntil(() => route != null);
        }
        // The event is static, so the handler is removed to keep it out of other tests.
        CloudMadeMapProvider.onRouteRecieved -= heard;
        // The points come back with x as longitude and y as latitude, start first.
        Assert.Equal(2, route.Count);
        Assert.Equal(-0.1278f, route[0].x, 4);
        Assert.Equal(51.5074f, route[0].y, 4);
        Assert.Equal(48.8566f, route[1].y, 4);
    }

    [Fact]
    public void ThemeChangesClearTheCacheAndOneInstanceStays()
    {
        // No server runs in this test; it needs no download.
        CloudMadeMapProvider first = MakeProvider("http://127.0.0.1:1");
        File.WriteAllBytes(Application.persistentDataPath + "/3-4-2.png", Png(1, 1));
        File.WriteAllText(Application.persistentDataPath + "/notes.txt", "kept");
        Engine.Step(0.1f);
        CloudMadeMapProvider second = MakeProvider("http://127.0.0.1:1");
        Engine.Step(0.1f);
        // The second provider is destroyed and the first kept; Object's implicit bool is false for
        // a destroyed object.
        Assert.True(first && !second);
        // Keeping the same theme leaves the cached tile in place.
        Assert.True(File.Exists(Application.persistentDataPath + "/3-4-2.png"));

        UnityEngine.Object.Destroy(first);
        Engine.Step(0.1f);
        // A new theme deletes the cached tiles but leaves other files, and the tile URL followed
        // by the theme is saved under "fileCache".
        MakeProvider("http://127.0.0.1:1", "1000");
        Assert.False(File.Exists(Application.persistentDataPath + "/3-4-2.png"));
        Assert.True(File.Exists(Application.persistentDataPath + "/notes.txt"));
        Assert.Equal("http://127.0.0.1:1/{server}/{api_key}/{theme_id}/64/{zoom}/{x}/{y}.png1000", PlayerPrefs.GetString("fileCache"));

        Vector3 tile = first.MapToTilePos(-180, 0, 1);
        // At zoom 1, longitude -180 maps to tile x 0 and the equator to y 1.
        Near(new Vector3(0, 1, 0), tile);
        // Converting 13.4, 52.5 to a tile position at zoom 10 and back gives latitude 52.5 to
        // three decimals.
        Vector3 back = first.TileToMapPos(first.MapToTilePos(13.4f, 52.5f, 10).x, first.MapToTilePos(13.4f, 52.5f, 10).y, 10);
        Assert.Equal(52.5f, back.y, 3);
    }
}
