/*
 * Serves 64-pixel map tiles and routes from templated web-service URLs, and converts between
 * longitude/latitude and tile coordinates with the Web Mercator formulas. The first instance is
 * kept across scene loads in m_Instance. The static route and tile methods read its URL templates
 * and key and run coroutines on it, so Awake must have run before they are called. GetTile hands
 * back a texture at once, filled either from a cached PNG in persistentDataPath or later by a
 * download coroutine that also writes the cache. Route responses are parsed with regexes and
 * published through onRouteRecieved.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.ComponentModel;
using System.Globalization;
using System.Text.RegularExpressions;


public class CloudMadeMapProvider : Tile.AbstractMapProvider
{

  public string m_CloudMadeAPIKey = "YOUR_CLOUDMADE_API_KEY";
  /// <summary>
  /// Part of the tile cache key, so changing it clears the stored tiles on the next Awake.
  /// </summary>
  public string m_ThemeID = "999";
  //tile server URL example:
  //  http://a.tile.cloudmade.com/[API-KEY]/[style-number]/[tile-size]/[zoom-level]/[x-coordinates]/[y-coordinates].png
  public string m_TileURL = "http://{server}.tile.cloudmade.com/{api_key}/{theme_id}/64/{zoom}/{x}/{y}.png";
  /// <summary>
  /// Tiles are spread across these host prefixes by their coordinates.
  /// </summary>
  static string[] m_Servers = {"a", "b", "c"};

  //route server URL example:
  //  http://navigation.cloudmade.com/[API-KEY]/api/0.3/[start lon],[start lat],[end lon], [end lat]/car/shortest.js?offRoutes=false
  public string m_RouteURL = "http://navigation.cloudmade.com/{api_key}/api/0.3/{start_lon},{start_lat},{end_lon},{end_lat}/{trans_mode}/shortest.js?offRoutes=false";
  /// <summary>
  /// Starts with an empty handler so it can be raised with no subscribers; points arrive as
  /// (longitude, latitude).
  /// </summary>
  public static event Action<List<Vector2>> onRouteRecieved = (a) => { };

  static CloudMadeMapProvider m_Instance;

  /// <summary>
  /// Start and destination use x for longitude and y for latitude; the result comes back later
  /// through onRouteRecieved.
  /// </summary>
  public static void GetRoute(Vector2 start, Vector2 destination, string mode = "car")
  {
    // The anonymous object's property names match the template's placeholders, and
    // invariant-culture formatting keeps a dot as the decimal separator whatever the device
    // locale.
    string url = m_Instance.m_RouteURL.FormatWith(ToDict(new
    {
      api_key = m_Instance.m_CloudMadeAPIKey,
      start_lon = start.x.ToString(CultureInfo.InvariantCulture),
      start_lat = start.y.ToString(CultureInfo.InvariantCulture),
      end_lon = destination.x.ToString(CultureInfo.InvariantCulture),
      end_lat = destination.y.ToString(CultureInfo.InvariantCulture),
      trans_mode = mode
    }));
    m_Instance.StartCoroutine(StartRouteRequest(url));
  }

  public override void GetTile(int x, int y, int z, Tile.UpdateTexture updateFunction)
  {
    // The same texture object is returned immediately and filled in place once the download
    // finishes.
    Texture2D tex = new Texture2D(64, 64);
    string filename = TileFileName(x, y, z);
    
    //check to see if this file already exists locally
    if (File.Exists(filename))
    {
      byte[] bytes = File.ReadAllBytes(filename);
      tex.LoadImage(bytes);
    }
    else
    {
      //read the bytes of the texture from the server
      string url = m_Instance.m_TileURL.FormatWith(ToDict(new
      {
        api_key = m_Instance.m_CloudMadeAPIKey,
        server = m_Servers[((x + y) % 3 + 3) % 3],
        zoom = z,
        x = x,
        y = y,
        theme_id = m_Instance.m_ThemeID
      }));
      m_Instance.StartCoroutine(GetTileFromServer(url, filename, tex));
    }
    updateFunction(tex);
  }

  public override Vector3 MapToTilePos(float lon, float lat, int zoom)
  {
    Vector3 position = Vector3.zero;
    // Longitude -180..180 maps onto 0..2^zoom, so longitude 0 at zoom 2 gives x = 2.
    position.x = (lon + 180) / 360 * (1<<zoom);
    // Latitude 0 lands at half of 2^zoom, and y grows southward.
    position.y = (1 - Mathf.Log(Mathf.Tan(lat * Mathf.PI / 180) + 1 / Mathf.Cos(lat * Mathf.PI / 180)) / Mathf.PI) / 2 * (1<<zoom);
    return position;
  }

  public override Vector3 TileToMapPos(float tile_x, float tile_y, int zoom)
  {
    Vector3 position = Vector3.zero;
    // n is the Mercator y in radians, and latitude is atan(sinh(n)), the inverse of MapToTilePos.
    float n = Mathf.PI - ((2.0f * Mathf.PI * tile_y) / Mathf.Pow(2.0f, zoom));
    position.x = ((tile_x / Mathf.Pow(2.0f, zoom) * 360.0f) - 180.0f);
    position.y = 180.0f / Mathf.PI * Mathf.Atan(ZenbeRen.Sinh(n));
    return position;
  }

  void Awake()
  {
    // Later instances are destroyed so the statics keep pointing at the first one.
    if (m_Instance == null)
    {
      m_Instance = this;
      DontDestroyOnLoad(this);
    }
    else
    {
      Destroy(this);
    }
    TryClearTileCache();
  }
  
  static IEnumerator GetTileFromServer(string url, string filename, Texture2D tex)
  {
    // On failure this waits 10 seconds and starts a fresh coroutine with the same arguments,
    // repeating for as long as requests fail.
    WWW www = new WWW(url);
    yield return www;
    if (www.error == null)
    {
      www.LoadImageIntoTexture(tex);
      SaveTexture(filename, tex);
    }
    else
    {
      Debug.LogError("Texture failed to load: " + www.error + "\nRetrying in 10s");
      yield return new WaitForSeconds(10);//retry later
      m_Instance.StartCoroutine(GetTileFromServer(url, filename, tex));
    }
  }

  static IEnumerator StartRouteRequest(string url)
  {
    WWW www = new WWW(url);
    yield return www;
    if (www.error == null)
    {
      List<Vector2> result = new List<Vector2>();
      // Picks out bracketed pairs of decimals such as [1.5,-2.25]; numbers written without a
      // decimal point do not match.
      Regex reTwoFloats = new Regex( @"\[[\-0-9]+\.[\-0-9]+,[\-0-9]+\.[\-0-9]+\]" );
      Regex reFloat = new Regex( @"[\-0-9]+\.[\-0-9]+" );
      
      MatchCollection lineMatches = reTwoFloats.Matches(www.text);
      foreach (Match m in lineMatches)
      {
        List<float> floats = new List<float>();
        MatchCollection floatMatches = reFloat.Matches(m.Value);
        foreach (Match f in floatMatches)
        {
          floats.Add((float)Convert.ToDouble(f.Value, CultureInfo.InvariantCulture));
        }
        // The pair is swapped so the second number becomes x, matching the (longitude, latitude)
        // convention.
        Vector2 point = new Vector2(floats[1], floats[0]);
        result.Add(point);
      }
      onRouteRecieved(result);
    }
    else
    {
      Debug.LogError("Route requist failed: " + www.error);
    }
    yield return null;
  }
  
  static void SaveTexture(string filename, Texture2D tex)
  {
    byte[] pngData = tex.EncodeToPNG();
    // FileMode.Create overwrites any tile already saved under this name.
    FileStream file = File.Open(filename, FileMode.Create);
    BinaryWriter writer = new BinaryWriter(file);
    writer.Write(pngData);
    file.Close();
  }

  //used to identify tiles
  public static string TileFileName(int x, int y, int z)
  {
    // Zoom 3, x 4, y 2 gives "3-4-2.png"; the name does not include the theme or URL.
    return Application.persistentDataPath + "/" + z + "-" + x + "-" + y + ".png";
  }

  //deletes all stores tiles is the theme is changed
  void TryClearTileCache()
  {
    // Because file names omit the theme, any change to the URL template or theme deletes every PNG
    // in the folder; errors on single files are swallowed so the rest still go.
    if (!PlayerPrefs.HasKey("fileCache") || PlayerPrefs.GetString("fileCache") != fileCache)
    {
      DirectoryInfo dir = new DirectoryInfo(Application.persistentDataPath);
			FileInfo[] fileNames = dir.GetFiles("*.png").Where(p => p.Extension == ".png").ToArray();
			foreach(FileInfo file in fileNames)
			{
        try
        {
          file.Attributes = FileAttributes.Normal;
          File.Delete(file.FullName);
        }
        catch
        {
        }
			}
      PlayerPrefs.SetString("fileCache", fileCache);
      PlayerPrefs.Save();
    }
  }

  string fileCache
  {
    get
    {
      return m_TileURL + m_ThemeID;
    }
  }

  static Dictionary<string, string> ToDict(object obj)
  {
    // A null object yields null rather than an empty dictionary.
    Dictionary<string, string> dict = null;
    if (obj != null)
    {
      dict = new Dictionary<string, string>();
      foreach (PropertyDescriptor descriptor in TypeDescriptor.GetProperties(obj))
      {
        dict.Add(descriptor.Name, descriptor.GetValue(obj).ToString());
      }
    }
    return dict;
  }

  public override Rect GetTileBounds()
  {
    return new Rect(0,0,0,0);
  }
  public override int GetTileSize()
  {
    // Matches the 64-pixel textures and the size in the tile URL.
    return 64;
  }
}
