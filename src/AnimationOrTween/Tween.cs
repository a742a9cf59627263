using UnityEngine;
using System;

namespace AnimationOrTween
{
	/// <summary>
	/// Animator's play direction -- forward, reverse, or based on toggle state.
	/// </summary>

	public enum Direction
	{
		/// <summary>
		/// These values act as signs: -1 plays in reverse, 1 plays forward, and 0 picks from the
		/// toggle state.
		/// </summary>
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}

	/// <summary>
	/// When to disable the game object the animation is attached to.
	/// </summary>

	public enum DisableCondition
	{
		/// <summary>
		/// The signs match Direction, so the object is disabled when play finishes in the matching
		/// direction.
		/// </summary>
		DisableAfterReverse = -1,
		DoNotDisable = 0,
		DisableAfterForward = 1,
	}

	/// <summary>
	/// Action to take when Play is requested but the object is disabled.
	/// </summary>

	public enum EnableCondition
	{
		DoNothing = 0,
		EnableThenPlay = 1,
	}

	/// <summary>
	/// Conditions under which the tween with play.
	/// </summary>

	public enum Trigger
	{
		OnClick,
		OnHover,
		OnPress,
		OnHoverTrue,
		OnHoverFalse,
		OnPressTrue,
		OnPressFalse,
		OnActivate,
		OnActivateTrue,
		OnActivateFalse,
		OnDoubleClick,
		OnSelect,
		OnSelectTrue,
		OnSelectFalse,
	}
}
