using UnityEngine;

public class NGUITile : Tile {
	private bool renderingEnabled = true;
	protected bool showing {
		get {
			return renderingEnabled;
		}
		set {
			renderingEnabled = value;
			
			// Turns the whole object off as well as the texture, so Hide also stops its scripts.
			gameObject.active = value;
			GetComponent<UITexture>().enabled = value;
		}
	}
	
	public override void Hide() {
		showing = false;
	}
	
	public override void Show(int _x, int _y, int z) {
		
		x = _x;
		y = _y;
		zoom = z;
		// Clears the last cell's picture in case the provider has none for this one; the replaced
		// texture is destroyed as in GotTexture.
		Texture oldTexture = GetComponent<UITexture>().mainTexture;
		GetComponent<UITexture>().mainTexture = null;
		mapProvider.GetTile(x, y, zoom, ForShownCell(GotTexture));
		if(oldTexture != null && oldTexture != GetComponent<UITexture>().mainTexture)
			Destroy(oldTexture);
		
		showing = true;
	}
	
	public override bool HasBeenShown() {
		return showing;
	}
	
	/// <summary>
	/// Replaced textures are destroyed, so a texture passed here must not be shared with other
	/// tiles.
	/// </summary>
	private void GotTexture(Texture2D texture) {
		// Remember old texture
		Texture oldTexture = gameObject.GetComponent<UITexture>().mainTexture;
		
		// Assign new texture
		gameObject.GetComponent<UITexture>().mainTexture = texture;
		
		// Delete old texture
		if(oldTexture != null && oldTexture != texture)
			Destroy(oldTexture);
		
		gameObject.GetComponent<UITexture>().mainTexture.wrapMode = TextureWrapMode.Clamp;
	}
	
	void Init() {
	}
}
