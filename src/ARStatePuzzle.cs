/*
 * Each frame, moves the state machine to the next state once every puzzle piece reports it has
 * been placed; an empty piece list finishes at once.
 */
using UnityEngine;

public class ARStatePuzzle : ARState
{
	public PuzzlePiece[] m_PuzzlePieces;

	private void Update()
	{
		bool finished = true;
		foreach(PuzzlePiece p in m_PuzzlePieces)
		{
			if (!p.hasBeenPlaced())
			{
				finished = false;
				break;
			}
		}

		if (finished)
		{
			stateMachine.SetState(m_NextState.ID);
		}
	}
}
