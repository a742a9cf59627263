/*
 * Toggles the flash torch on click; the flag ends up true only when switching the torch on
 * succeeded.
 */
using UnityEngine;
using Vuforia;

public class UIButtonTorch : UIButtonClickable
{
	private bool m_TorchActive = false;

	protected override void OnClick ()
	{
		m_TorchActive = !m_TorchActive;
		m_TorchActive &= CameraDevice.Instance.SetFlashTorchMode(m_TorchActive);

		base.OnClick();
	}
}
