using UnityEngine;

public static class FZDebug {
	
	public static void DrawMarker(Vector3 pos, Color col, float size = 2f) {
		Debug.DrawLine(pos + size * Vector3.up, pos - size * Vector3.up, col);
		Debug.DrawLine(pos + size * Vector3.right, pos - size * Vector3.right, col);
		Debug.DrawLine(pos + size * Vector3.forward, pos - size * Vector3.forward, col);
	}

	public static void DrawRect(Vector3 p1, Vector3 p2) {
		// given a rectangle defined by 2 points p1 and p2
		// draw a rect
		
		// using p1 and p2 create p3
		Vector3 vec = p2 - p1;
		// Only the x and z spans are used, so the rectangle lies flat at p1's height.
		Vector3 p3 = new Vector3(0, 0, vec.z);
		Vector3 p4 = new Vector3(vec.x, 0, 0);

		Debug.DrawLine(p1, p1+p3);
		Debug.DrawLine(p1 + p3, p1 + p3 + p4);
		Debug.DrawLine(p1, p1+p4);
		Debug.DrawLine(p1 + p4, p1 + p3 + p4);
	}

	// DrawBounds will take 2 points defining the edges of a cube
	// and draw the cube
	public static void DrawBounds(Vector3 min, Vector3 max) {
		// given min and max, find all the corners
		Vector3 vec = max - min;
		// Edge vectors along each axis, used to build all eight corners from min.
		Vector3 p0_1 = new Vector3(vec.x, 0, 0);
		Vector3 p0_2 = new Vector3(0, vec.y, 0);
		Vector3 p0_3 = new Vector3(0, 0, vec.z);

		// p0 == min
		Vector3 p0 = min;
		Vector3 p1 = p0 + p0_3;
		Vector3 p2 = p1 + p0_1;
		Vector3 p3 = p2 - p0_3;

		Vector3 p4 = p0 + p0_2;
		Vector3 p5 = p4 + p0_3;
		Vector3 p6 = p5 + p0_1;
		Vector3 p7 = p6 - p0_3;
		// yes, there are many better ways of doing this

		// we have all p0-p7 all of a sudden
		DrawQuad (p0, p1, p2, p3);
		// The p0..p3 face is at min.y and the p4..p7 face is at max.y; the other four calls draw
		// the sides.
		DrawQuad (p4, p5, p6, p7);
		DrawQuad (p0, p4, p7, p3);
		DrawQuad (p1, p5, p4, p0);
		DrawQuad (p2, p6, p5, p1);
		DrawQuad (p3, p7, p6, p2);
	}

	// this will draw a quad that passes through 4 points
	// use DrawRect if the points are ordered
	// this function will accept points in non-ordered
	// heights and will still form a box.
	public static void DrawQuad(Vector3 p1, Vector3 p2, Vector3 p3, Vector3 p4) {
		// draw p1 to p2
		Debug.DrawLine(p1, p2);
		// p2 to p3
		Debug.DrawLine(p2, p3);
		// p3 to p4
		Debug.DrawLine(p3, p4);
		//p4 to p1
		Debug.DrawLine(p4, p1);
	}
}
