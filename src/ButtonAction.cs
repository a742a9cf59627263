public class ButtonAction : UIButtonClickable
{
	public delegate void Action();

	public Action action;

	protected override void OnClick()
	{
		base.OnClick();
		if (action != null)
		{
			action();
		}
	}
}
