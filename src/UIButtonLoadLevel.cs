/*
 * Runs the base click handling, then loads the named scene asynchronously, or reloads the current
 * scene when no name is set.
 */
using UnityEngine;

public class UIButtonLoadLevel : UIButtonClickable
{
	public string m_LevelName;

	protected override void OnClick ()
	{
		base.OnClick ();

		string level = m_LevelName;
		if(string.IsNullOrEmpty(level))
		{
			// current level
			level = Application.loadedLevelName;
		}

		Application.LoadLevelAsync(level);
	}
}
