using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Tile : MonoBehaviour {
    public int x;
    public int y;
    public int zoom;
    public Color tint;

    public AbstractMapProvider mapProvider;

    protected Material defaultMat;
    protected Material tileMat;
    protected Texture2D texture;

	public string tileName {
		// Unique per zoom and position, e.g. "3-10-4".
		get { return zoom + "-" + x + "-" + y; }
	}

	public Vector3 tilePos {
		get { return new Vector3(x, y, 0); }	
	}

    public Mesh mesh {
        get { return GetComponent<MeshFilter>().mesh; }
    }

	// Use this for initialization
	void Start () {
	    Show( x, y, zoom );
	}

    // Strangly, getting a list of neighbours on the current zoom level
    public IList<Vector3> Neighbors () {
        IList<Vector3> neighbors = new List<Vector3>();
        neighbors.Add(new Vector3(x-1,y,0));
        neighbors.Add(new Vector3(x+1,y,0));
        neighbors.Add(new Vector3(x,y-1,0));
        neighbors.Add(new Vector3(x,y+1,0));
        return neighbors;
    }
	
    public virtual void Hide () {
        renderer.enabled = false;
    }

    public virtual void Show (int _x, int _y, int z) {
        x = _x;
        y = _y;
        zoom = z;
        
        // The placeholder texture doubles as the flag that materials were set up.
        if (texture == null) {
            Init();
        }
		
        // Shows the default material until the provider answers; a tile the provider has no
        // texture for keeps it.
        renderer.material = defaultMat;

		// The callback may fire now or later from a coroutine, so the tile may be re-shown before
		// it arrives.
		mapProvider.GetTile (x, y, zoom, ForShownCell(GotTexture));

        renderer.enabled = true;
        
    }

    public virtual bool HasBeenShown () {
        return renderer.enabled;
    }

	public delegate void UpdateTexture(Texture2D texture);

	// Hands a texture on only while the tile still shows the cell it was asked for; one that
	// arrives after the tile was re-shown elsewhere is dropped.
	protected UpdateTexture ForShownCell(UpdateTexture gotTexture) {
		string shown = tileName;
		return delegate(Texture2D tex) { if (tileName == shown) gotTexture(tex); };
	}

	private void GotTexture(Texture2D texture) {

		// Assign new texture
        tileMat.mainTexture = texture;
        renderer.material = tileMat;
	}

    private void Init () {

        // Stores the renderer's starting material to show while tiles load.
        defaultMat = renderer.material;
        texture = new Texture2D(128, 128);
        // The shader is looked up by name and must be included in the build.
        tileMat = new Material(Shader.Find("Unlit/Masked Colored"));

        // All map tiles start with transparent quad, color is set in mesh
        tileMat.color = tint;
        tileMat.mainTexture = texture;
    }
    
    public abstract class AbstractMapProvider : MonoBehaviour
    {
    	// Get a texture for x y coordinate and zoom level
    	public abstract void GetTile(int x, int y, int z, UpdateTexture updateFunction);
    	
    	// Convert map coordinates to tile x/y and back
    	public abstract Vector3 MapToTilePos(float lon, float lat, int zoom);
    	public abstract Vector3 TileToMapPos(float tile_x, float tile_y, int zoom);
    	
    	// Bounds of all maps
    	public abstract Rect GetTileBounds();
    	
    	public abstract int GetTileSize();
    	
    	/// <summary>
    	/// Raised with the bounds of a map added or removed so views can refresh that area.
    	/// </summary>
    	public event System.Action<Rect> onMapChanged;
    	
    	public virtual void LoadMapData()
    	{
    	
    	}
    	
    	public virtual bool IsOnMap(Vector3 original)
    	{
    		return true;
    	}
    	
    	public virtual Vector3 Clamp(Vector3 original)
    	{
    		return original;
    	}
    	
    	public void MapChanged(Rect bounds)
    	{
    		if(onMapChanged != null)
    			onMapChanged(bounds);
    	}
    }
}
