/*
 * Samples a Catmull-Rom curve through m_ControlPoints, reusing the end points as the missing
 * neighbours of the first and last segments.
 */
using UnityEngine;
using System.Collections.Generic;

public class SplinePath {
	public List<Vector3> m_ControlPoints;
	
	public SplinePath() {
		m_ControlPoints = new List<Vector3>();
	}

	public List<Vector3> GetPositions(int slices = 10) {
		List<Vector3> ret = new List<Vector3>();
		
		ret.Add (m_ControlPoints[0]);
		
		for(int i = 0, k = m_ControlPoints.Count - 1; i < k; ++i) {
			//Calculate previous, current, next sement control points.
			var p1 = i == 0 ? i : i - 1;
			var p2 = i;
			var p3 = i == k ? i : i + 1;
			var p4 = p3 == k ? p3 : p3 + 1;
			
			// Each segment yields slices+1 samples, ending at t=1 on its end point; for example, 3
			// points with slices 10 give 1+2*11=23 positions.
			for(int j = slices + 1, s = 1; s <= j; ++s) {
				var t = (float)s / (float)j;
				var pos = Vector3.zero;
				
				for(int x = 0; x < 3; ++x)
				{
					pos[x] = ZenbeRen.CatmullRom(m_ControlPoints[p1][x],m_ControlPoints[p2][x],m_ControlPoints[p3][x],m_ControlPoints[p4][x],t);
				}
					
				ret.Add(pos);
			}
		}

		return ret;
	}
}
