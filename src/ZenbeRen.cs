using UnityEngine;

public class ZenbeRen {

	public static float SignedAngle (Vector3 dirA, Vector3 dirB) {
		// cross with the vector looking "forward"
		Vector3 right = Vector3.Cross(Vector3.up, dirA);
		// dot it with the direction so we get a - or +
		float worldSign = Vector3.Dot(dirB, right) >= 0 ? 1f : -1f;
		// The sign comes from which side of dirA, around world up, dirB lies; the vertical part is
		// ignored.
		return worldSign * Vector3.Angle(dirA, dirB);
	}
		
	/// wraps the angle -1f * 360f - 1f * 360f;
	public static float Angle360 (float angle)
	{
		// Maps angles from -360 to 360 into 0 to 360, for example -90 gives 270. Values below -360
		// stay negative.
		return (360 + angle) % 360f;
	}

	// this will return the distance anywhere between 0 to infinity
	public static float HorizontalDistance(Vector3 positionA, Vector3 positionB) {
		// get the direction between them
		Vector3 diff = positionB - positionA;
		// ignore the height
		diff.y = 0;

		// get the magnitude, aka distance
		return diff.magnitude;
	}
	
	// returns the distance between a point and any point on a line segment defined by its 2 endpoints
	public static float DistanceToLineSegment(Vector3 point, Vector3 lineStart, Vector3 lineEnd) {
		Vector3 l = lineEnd - lineStart;
		Vector3 d = point - lineStart;
		float distSqare = l.sqrMagnitude;

		// A zero-length segment divides by zero here.
		float t = Vector3.Dot(l,d) / distSqare;

		// we're off to the side
		if(t <= 0) {
			return d.magnitude;
		}
		// off to the other side
		if(t >= 1) {
			return (point - lineEnd).magnitude;
		}
	
		// the actual closest point
		Vector3 p = lineStart + l * t;

		return (point-p).magnitude;
	}

	public static Vector3 ClosestPointOnLineSegment(Vector3 point, Vector3 lineStart, Vector3 lineEnd) {
		Vector3 l = lineEnd - lineStart;
		Vector3 d = point - lineStart;
		float distSqare = l.sqrMagnitude;
		
		float t = Vector3.Dot(l,d) / distSqare;
		
		// the actual closest point
		Vector3 p = lineStart + l * Mathf.Clamp (t, 0, 1);

		return p;
	}

	/// linearly maps the fromRange to the toRange.
	public static float MapToRange (float val, float fromRangeMin, float fromRangeMax, 
	                         float toRangeMin, float toRangeMax) {
		// Equal fromRange bounds divide by zero. The output is clamped, so values outside
		// fromRange map to the nearest end.
		float normalizedVal = (val - fromRangeMin) / (fromRangeMax - fromRangeMin);
		// we want to clamp this between 0 and 1
		normalizedVal = Mathf.Clamp(normalizedVal, 0f, 1f);
		return toRangeMin + (normalizedVal * (toRangeMax - toRangeMin));
	}

	/// not really a bell curve but close
	public static float BellCurve (float x) {
		float e = 2.71828f;
		// Maps x = 0.5 to the peak of 1; x = 0 and x = 1 both give e^-e², about 0.0006.
		float y1 = (-1f*e) + x * 2f * e;
		return Mathf.Pow(e, -1f * (y1 * y1));
	}

	/// hyperbolic sine
	public static float Sinh (float x) {
		return 0.5f * (Mathf.Exp(x) - Mathf.Exp(-x));
	}

	/// hyperbolic cosine
	public static float Cosh (float x) {
		return 0.5f * (Mathf.Exp(x) + Mathf.Exp(-x));
	}

	/// CatmullRom interpolation functions using 4 coordinates. The curve always goes through value2 and value3.
	public static float CatmullRom (float value1, float value2, float value3, float value4, float amount) {
		float amountSquared = amount * amount;
		float amountCube = amountSquared * amount;
		// amount runs from 0 to 1, giving value2 at 0 and value3 at 1.
		return 0.5f * (2.0f * value2 + (value3 - value1) * amount + 
			(2.0f * value1 - 5.0f * value2 + 4.0f * value3 - value4) * amountSquared + 
			(3.0f * value2 - value1 - 3.0f * value3 + value4) * amountCube);
    }
}
