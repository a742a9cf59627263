/*
 * Keeps this object at its starting height right under its parent, with no rotation, and fades its
 * material as the parent rises above where it started.
 */
using UnityEngine;

public class FakeShadow : MonoBehaviour {
	private float floorHeight;
	private float startHeight;

	public float alphaHeightScale = 0.3f;

	void Start()
	{
		floorHeight = transform.position.y;
		startHeight = transform.parent.position.y;
	}

	void Update()
	{
		if(alphaHeightScale > 0f)
		{
			float heightDiff = transform.parent.position.y - startHeight;
			// With the default scale 0.3, a parent 2 units up gives 0.6, so alpha becomes 0.4; the
			// clamp keeps alpha at 0.1 or more.
			float newAlpha = Mathf.Clamp(heightDiff * alphaHeightScale, 0f, 0.9f);
			Color col = renderer.material.color;
			col.a = 1f-newAlpha;
			renderer.material.color = col;
		}
	}

	// Update is called once per frame
	void LateUpdate() {
		Vector3 newPos = transform.parent.position;
		newPos.y = floorHeight;
		transform.position = newPos;

		transform.rotation = Quaternion.identity;
	}
}
