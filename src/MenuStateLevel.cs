/*
 * Builds a menu page with one button per level of area m_Area, taken from App.instance.levels,
 * leaving out levels whose displayName is "!". Locked levels get disabled buttons and rewarded
 * ones a reward icon. A button loads its level, first showing m_LoadDisplay when one is set.
 * Unless the scene's LevelSceneMapper unlocks everything, an Unlock button marks every locked
 * level in the area unlocked and rebuilds the page through Begin.
 */
using UnityEngine;
using System.Linq;
using Levels;

public class MenuStateLevel : MenuState
{
  public string m_Area;
  public float m_ButtonWidthScale;
  public GameObject m_LoadDisplay;

	// Use this for initialization
	public override void Awake ()
	{
    base.Awake();
	}

  void Start()
  {
    if (m_LoadDisplay)
    {
      // Hidden at start and shown only when a level button is pressed.
      m_LoadDisplay.SetActiveRecursively(false);
    }
  }

  public override void Begin(int prevState)
  {
    var scenes = (from l in App.instance.levels where l.area == m_Area && l.displayName != "!" select l);
    // One extra row is always added: 6 levels in 3 columns gives 3 rows.
    var rows = (scenes.Count() / m_Columns) + 1;
    m_Buttons.Reset(rows, m_Columns, m_ButtonWidthScale);
    foreach (var level in scenes)
    {
      bool unlocked = (level.progress != Progress.Locked);
      // A per-iteration copy, so each button's closure loads its own level.
      var lvl_ = level;
      ButtonAction.Action action;
      if (m_LoadDisplay)
      {
        action = DisplayLoadBefore(() =>
        {
          App.instance.level.Load(lvl_);
        });
      }
      else
      {
        action = () => App.instance.level.Load(lvl_);
      }
      m_Buttons.AddNextButton(level.displayName, action, unlocked);
      
      if (level.progress == Progress.Rewarded)
      {
        m_Buttons.AddNextRewardIcon();
      }
    }
    UpdateBackButton();
    if (!transform.root.gameObject.GetComponentInChildren<LevelSceneMapper>().m_UnlockAll)
    {
      m_Buttons.AddUnlockButton("Unlock", () => Unlock());
    }
  }

  void Unlock()
  {
    foreach (var level in from l in App.instance.levels where l.area == m_Area && l.progress == Progress.Locked select l)
    {
      level.progress = Progress.Unlocked;
    }
    Begin(ID);
  }

	private ButtonAction.Action DisplayLoadBefore(System.Action action)
	{
    return () =>
    {
      m_LoadDisplay.SetActiveRecursively(true);
      action();
    };
	}

}
