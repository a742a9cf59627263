/*
 * Interpolates 3D points with one cubic Spline per axis over a shared parameter list; setting
 * parameter refits all three splines so they stay aligned.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

public class SplineVector {
	private List<Spline> m_Splines;

	public SplineVector(IList<float> domain, IList<Vector3> points) {
		m_Splines = new List<Spline>();

		for(int i = 0; i < 3; ++i) {
			// ToList runs the selector now, while i still holds this axis.
			Spline s = new Spline(domain, points.Select (delegate(Vector3 p) { return p[i]; }).ToList());
			m_Splines.Add(s);
		}
	}

	public IList<float> parameter {
		get { return m_Splines[0].parameter; }

		set {
			foreach(Spline s in m_Splines) {
				s.parameter = value;
			}
		}
	}

	public Vector3 Evaluate(float param) {
		return new Vector3(m_Splines[0].Evaluate(param), m_Splines[1].Evaluate(param), m_Splines[2].Evaluate(param));
	}
	
    public float ArcLength() {
		int resolution = 100;
		float length, t, delta;
		float[] dy = new float[3];

		var param = m_Splines[0].parameter;

		// Forward differences take 100 steps per point; for example, parameter 0 to 4 with 5
		// points gives a delta of 0.008 and 500 steps.
		delta = (param[param.Count-1] - param[0]) / (resolution * param.Count);
		length = 0f;
		t = param[0];
		
		for (int i = 0; i < resolution * param.Count; i++) {
			float dist = 0;
			for(int x = 0; x < 3; ++x) {
				dy[x] = (m_Splines[x].Evaluate(t + delta) - m_Splines[x].Evaluate(t)) / delta;
				dist = dist + dy[x] * dy[x];
			}
			length += Mathf.Sqrt(dist) * delta;
			t = param[0] + (i + 1) * delta;
		}
		
		return length;
    }
}
