using UnityEngine;

public class MenuState : State
{
	public UIGridCollection m_Buttons;
	public int m_Columns = 1;
	public UIButtonGoToState m_BackButton;

	public virtual void Awake()
	{
		if (m_Buttons == null)
		{
			m_Buttons = GetComponentInChildren<UIGridCollection>();
		}
	}

	protected void UpdateBackButton()
	{
		if (m_BackButton != null)
		{
			// The back button only shows when it has a state to go back to.
			m_BackButton.gameObject.SetActive(m_BackButton.m_State != null);
		}
	}
}
