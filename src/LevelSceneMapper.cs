/*
 * On Start, with m_UnlockAll set, turns every Locked level in App.instance.levels to Unlocked and
 * leaves Rewarded ones alone; Load starts loading a level's scene asynchronously.
 */
using UnityEngine;

namespace Levels
{
	public class LevelSceneMapper : MonoBehaviour
	{
		public bool m_UnlockAll;

		void Start()
		{
			if (m_UnlockAll)
			{
				foreach (Level level in App.instance.levels)
				{
					if (level.progress == Progress.Locked)
					{
						level.progress = Progress.Unlocked;
					}
				}
			}
		}

		public void Load(Level level)
		{
			Application.LoadLevelAsync(level.scene);
		}
	}
}
