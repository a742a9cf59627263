/*
 * GoToOutro switches the inherited state machine to state ID 3.
 */
using UnityEngine;

public class ShipUI : ARStateMachine {
	
	void GoToOutro() {
		SetState(3);
	}
}
