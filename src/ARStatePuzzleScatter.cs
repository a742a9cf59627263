/*
 * On entry, saves each puzzle piece's current position and rotation as its home, then pushes and
 * spins it in a random diagonal direction in the XY plane; three seconds later the state moves on
 * to the next state.
 */
using UnityEngine;

public class ARStatePuzzleScatter : ARState
{
	public PuzzlePiece[] m_PuzzlePieces;

	public float m_ScatterMagnitude = 300;
	public float m_SpinMagnitude = 600;

	private float m_Timer;

	public override void Begin (int prevState)
	{
		base.Begin (prevState);

		foreach(PuzzlePiece p in m_PuzzlePieces)
		{
			m_Timer = 3;
			p.SaveCurrentPosition();
			// Each axis gets a size from 0.5 to 1 and a random sign, so the direction always stays
			// diagonal and never lies along an axis.
			float randomNumberX = Random.Range(0.5f, 1.0f);
			randomNumberX *= Random.Range(0,2) == 0 ? 1 : -1;
			float randomNumberY = Random.Range(0.5f, 1.0f);
			randomNumberY *= Random.Range(0,2) == 0 ? 1 : -1;
			float randomNumberZ = 0;
			Vector3 dir = new Vector3(randomNumberX,randomNumberY,randomNumberZ);
			dir.Normalize();
			p.rigidbody.AddRelativeForce(dir * m_ScatterMagnitude);
			// Besides the force, the piece is also shifted 0.2 units along the same direction at
			// once.
			p.transform.position += dir * 0.2f;
			p.rigidbody.AddRelativeTorque(new Vector3(0,0,Random.Range(-m_SpinMagnitude, m_SpinMagnitude)));
		}
	}

	public override int UpdateState ()
	{
		m_Timer -= Time.deltaTime;
		if(m_Timer <= 0)
		{
			return m_NextState.ID;
		}

		return base.UpdateState ();
	}
}
