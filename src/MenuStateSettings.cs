/*
 * Fills a three-row page with one disabled, action-less button per name in settings, then the back
 * button. RefreshAfter wraps an action so the page is rebuilt after it runs.
 */
using UnityEngine;
using System.Collections.Generic;

public class MenuStateSettings : MenuState
{
  [System.Serializable]
  public enum Setting
  {
    Vibration,
    Audio
  }

  public List<string> settings;

	// Use this for initialization
	public override void Awake ()
	{
    base.Awake();
	}

  public override void Begin(int prevState)
  {
    int rows = 3;
    m_Buttons.Reset(rows, m_Columns, 0.9f);
    foreach (string setting in settings)
    {
      m_Buttons.AddNextButton(setting, null, false);
    }
    UpdateBackButton();
  }

  ButtonAction.Action RefreshAfter(ButtonAction.Action action)
  {
    return () =>
    {
      action();
      Begin(ID);
    };
  }
}
