public class ButtonAction : UIButtonClickable
{
	public delegate void Action();

	public Action action;
	bool m_Clickable = true;

	public override void SetClickable(bool clickable)
	{
		m_Clickable = clickable;
		base.SetClickable(clickable);
	}

	// The collection enables the collider when it shows the button; a locked button stays locked.
	void OnShow()
	{
		SetClickable(m_Clickable);
	}

	protected override void OnClick()
	{
		base.OnClick();
		if (action != null)
		{
			action();
		}
	}
}
