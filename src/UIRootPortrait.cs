using UnityEngine;

/// <summary>
/// Similar to UIRoot, but contents will be scaled to screen width.
/// </summary>

[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/RootPortrait")]
public class UIRootPortrait : MonoBehaviour
{
	/// <summary>
	/// Whether the current screen is on potrait mode
	/// </summary>

	static public bool isPotrait { get { return Screen.height >= Screen.width; } }

	Transform mTrans;
	
	public int manualWidth = 512;

	void Start ()
	{
		mTrans = transform;
	}

	void Update ()
	{
		float ratio =(float)Screen.width /Screen.height;
		if(ratio > 1f)
			ratio = 1f;
		// A 1080x1920 screen with manualWidth 512 gives 2 * 0.5625 / 512, about 0.0022.
		float scale = 2f *ratio / manualWidth;
		Vector3 ls = mTrans.localScale;
    // Assigns only on change, so the transform isn't rewritten every frame.
    if (!Mathf.Approximately(ls.x, scale) || !Mathf.Approximately(ls.y, scale) || !Mathf.Approximately(ls.z, scale))
    {
      mTrans.localScale = new Vector3(scale, scale, scale);
    }
	}
}
